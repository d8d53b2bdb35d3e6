/*
 * Code-behind for a statement-of-account page. It creates an EstadoCuentaViewModel as its binding
 * context and forwards picker changes and a button tap to it. Each view-model call is wrapped
 * between pushing and popping a loading popup. The year picker controls the month picker. The PDF
 * button checks the Android version or storage permission before generating the file.
 */
using System;
using System.Linq;
using System.Resources;
using Android;
using Android.OS;
using Rg.Plugins.Popup.Services;
using CalriMex.Helpers;
using CalriMex.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Financiamiento.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstadoCuenta : ContentPage
    {
        readonly EstadoCuentaViewModel vm;
        public EstadoCuenta()
        {
            // The view model is assigned before InitializeComponent, so XAML bindings resolve
            // against it when the page loads.
            BindingContext = vm = new EstadoCuentaViewModel();
            InitializeComponent();
        }

        async void AnioPicker_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            var picker = sender as Picker;

            // Index 0 counts as no year, so only index 1 or above enables the month picker. Any
            // other value, including -1, disables it and clears its selection.
            if (picker.SelectedIndex > 0)
                TipoMesPicker.IsEnabled = true;
            else
            {
                TipoMesPicker.IsEnabled = false;
                // Changing the month index here can raise TipoMesPicker_SelectedIndexChanged,
                // which then calls SeleccionoMes.
                TipoMesPicker.SelectedIndex = -1;
            }
            await PopupNavigation.Instance.PushAsync(new LoadingPopUp());
            vm.SeleccionoAnio();
            await PopupNavigation.Instance.PopAsync();
        }

        async void TipoMesPicker_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopUp());
            vm.SeleccionoMes();
            await PopupNavigation.Instance.PopAsync();
        }

        async void ImageButton_Clicked(System.Object sender, System.EventArgs e)
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            // On API level 33 and above, no storage permission is requested and the PDF is
            // generated directly.
            if ((int)Build.VERSION.SdkInt >= 33)
            {
                await PopupNavigation.Instance.PushAsync(new LoadingPopUp());
                await vm.GenerarPDF();
                await PopupNavigation.Instance.PopAsync();
                // The file name comes from the session, with an empty-string fallback if the key
                // is absent.
                await DisplayAlert("Atención", String.Concat("Su estado de cuenta ", SesionHelper.GetObject("FileName", string.Empty), " se encuentra en su carpeta de descargas"), "Ok");

            }
            else if(await Permissions.RequestAsync<Permissions.StorageWrite>()== PermissionStatus.Granted)
            {
                await PopupNavigation.Instance.PushAsync(new LoadingPopUp());
                await vm.GenerarPDF();
                await PopupNavigation.Instance.PopAsync();
                await DisplayAlert("Atención", String.Concat("Su estado de cuenta ", SesionHelper.GetObject("FileName", string.Empty), " se encuentra en su carpeta de descargas"), "Ok");
            }
            else
            {
                await DisplayAlert("Permiso Denegado", Mensajes.PermisosDenegados, "Ok");
            }
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // An index below 1 (0 or -1) shows the choose-a-year alert, which is not awaited.
            if (TipoAnioPicker.SelectedIndex < 1)
                DisplayAlert("Atención", Mensajes.SeleccioneAnio, "Ok");
        }
    }
}
