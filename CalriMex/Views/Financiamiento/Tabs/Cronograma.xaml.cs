/*
 * Shows a payment schedule page bound to a CronogramaViewModel and exports it as a PDF when a
 * button is tapped. The tap handler picks a permission path by Android version and wraps the view
 * model's PDF generation in a loading popup. It then tells the user that the file, named from the
 * session, is in downloads.
 */
using Android.OS;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using CalriMex.Helpers;
using CalriMex.ViewModels;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Android.App.DownloadManager;


namespace CalriMex.Views.Financiamiento.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cronograma : ContentPage
    {
        private readonly CronogramaViewModel vm;
        public Cronograma()
        {
            // The same instance is kept in vm so the click handler generates the PDF from the data
            // the page is bound to.
            BindingContext = vm = new CronogramaViewModel();
            
            Task.Delay(TimeSpan.FromSeconds(10));
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            var sdk = Build.VERSION.SdkInt;
            // From Android 13 (Tiramisu) on, no storage-write request is made; older versions must
            // grant it first.
            if(sdk >= BuildVersionCodes.Tiramisu)
            {
                List<string> eventosPendientes = new List<string>();
                // The loading popup is pushed before the awaited generation and popped after it,
                // so it covers the whole export.
                await PopupNavigation.Instance.PushAsync(new LoadingPopUp(), true);
                await vm.GenerarPDF();
                await PopupNavigation.Instance.PopAsync(true);
                await DisplayAlert("Atención", "Su cronograma de pagos " + SesionHelper.GetObject("FileName",string.Empty) +" se encuentra en su carpeta de descargas", "Ok");
            } else if (await Permissions.RequestAsync<Permissions.StorageWrite>() == PermissionStatus.Granted)
            {
                await PopupNavigation.Instance.PushAsync(new LoadingPopUp(), true);
                await vm.GenerarPDF();
                await PopupNavigation.Instance.PopAsync(true);
                await DisplayAlert("Atención", "Su cronograma de pagos " + SesionHelper.GetObject("FileName", string.Empty) + " se encuentra en su carpeta de descargas", "Ok");
            }
            else
            {
                // Reached only on devices older than Android 13 that refuse the request.
                await DisplayAlert("Permiso Denegado", Mensajes.PermisosDenegados, "Ok");
            }
            
            
        }
    }
}
