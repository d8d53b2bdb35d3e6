/*
 * Page where the user types and confirms a new password. It checks both entries on the device,
 * then asks the view model to make the change while a loading popup is shown. On success it goes
 * to the login page; on failure it shows an error message read from the session.
 */
using Rg.Plugins.Popup.Services;
using CalriMex.Helpers;
using CalriMex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Usuario
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CambiarContrasena : ContentPage
    {
        private readonly CambiarContrasenaViewModel vm;
        public CambiarContrasena()
        {
            // The same instance serves as binding context and is later asked to perform the
            // change.
            BindingContext = vm = new CambiarContrasenaViewModel();
            InitializeComponent();
        }

        private void BtnCancel_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new Login());
        }

        private async void BtnConfirm_Clicked(object sender, System.EventArgs e)
        {
            // Checks run in order: empty fields, then format and length, then equality. Length > 8
            // means 9 characters at minimum, so an 8-character password fails.
            if (string.IsNullOrWhiteSpace(NewPass.Text)
                || string.IsNullOrWhiteSpace(ConfirmNewPass.Text))
            {
                await DisplayAlert("Atención", Mensajes.CamposRequeridos, "Ok");
            }
            else if (Constantes.PasswordFormat.IsMatch(NewPass.Text) && Constantes.PasswordFormat.IsMatch(ConfirmNewPass.Text)
                && NewPass.Text.Length > 8 && ConfirmNewPass.Text.Length > 8)
            {
                if (!NewPass.Text.Equals(ConfirmNewPass.Text))
                {
                    await DisplayAlert("Atención", Mensajes.ContraseñasCoinciden, "Ok");
                }
                else
                {
                    // The popup is removed on both outcomes before any alert appears.
                    await PopupNavigation.Instance.PushAsync(new LoadingPopUp(), true);
                    bool result = await vm.CambiarContrasena();
                    if (result)
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                        await DisplayAlert("Registro Exitoso", Mensajes.CambioExitoso, "Ok");
                        await Navigation.PushAsync(new Login());
                        return;
                    }
                    await PopupNavigation.Instance.PopAsync(true);
                    // The text shown is what the session holds under "ErrorMsg", or empty when
                    // nothing is stored.
                    await DisplayAlert("Atención", SesionHelper.GetObject("ErrorMsg", string.Empty), "Ok");
                }
            }
            else
            {
                await DisplayAlert("Atención", Mensajes.FormatoContraseña, "Ok");
            }
        }
    }
}
