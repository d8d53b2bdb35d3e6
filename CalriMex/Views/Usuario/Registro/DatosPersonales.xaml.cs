/*
 * Drives the personal-data registration page, bound to a DatosPersonalesViewModel. When the
 * register button fires, it checks network access, then validates the email, phone and password
 * entries in order, and stops with an alert at the first failure. Only when every check passes
 * does it show a loading popup and await the view model's registration. On success it confirms and
 * opens Login; otherwise it shows a stored error message.
 */
using System;
using CalriMex.ViewModels;
using CalriMex.Helpers;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace CalriMex.Views.Usuario.Registro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatosPersonales : ContentPage
    {
        private readonly DatosPersonalesViewModel vm;

        public DatosPersonales()
        {
            // One instance serves as both the binding context and vm, so Registrarse runs on the
            // same object the page binds to.
            BindingContext = vm = new DatosPersonalesViewModel();

            InitializeComponent();
        }

        private void Cancelar(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Login());
        }

        async void Registrarse(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (string.IsNullOrWhiteSpace(Email.Text) || string.IsNullOrWhiteSpace(ConfirmPassword.Text) ||
                    string.IsNullOrWhiteSpace(Password.Text) || string.IsNullOrWhiteSpace(Phone.Text))
                {
                    await DisplayAlert("Atención", Mensajes.CamposRequeridos, "Ok");
                    return;
                }

                if (!Constantes.EmailFormat.IsMatch(Email.Text))
                {
                    await DisplayAlert("Atención", Mensajes.FormatoEmailInvalido, "Ok");
                    return;
                }

                // This checks only the length: "12345678" (8 characters) is rejected, while 9 or
                // more characters pass.
                if (Phone.Text.Length < 9)
                {
                    await DisplayAlert("Atención", Mensajes.FormatoTelfInvalido, "Ok");
                    return;
                }

                // Both entries must match PasswordFormat and be longer than 8 characters, so an
                // 8-character password fails and 9 characters is the minimum.
                if (!Constantes.PasswordFormat.IsMatch(Password.Text) || !Constantes.PasswordFormat.IsMatch(ConfirmPassword.Text)
                    || Password.Text.Length <= 8 || ConfirmPassword.Text.Length <= 8)
                {
                    await DisplayAlert("Atención", Mensajes.FormatoContraseña, "Ok");
                    return;
                }

                if (!Password.Text.Equals(ConfirmPassword.Text))
                {
                    await DisplayAlert("Atención", Mensajes.ContraseñasCoinciden, "Ok");
                    return;
                }
                await PopupNavigation.Instance.PushAsync(new LoadingPopUp());
                // The popup is popped in both branches before any alert, so the loading overlay is
                // gone when the dialog appears.
                if (await vm.Registrarse())
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    await DisplayAlert("Registro Exitoso", Mensajes.RegistroCorrecto + Email.Text, "Ok");

                    await Navigation.PushAsync(new Login());
                }
                else
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    // The failure text is read from session storage under "ErrorMsg"; if it is
                    // absent, the alert shows an empty string.
                    var err = SesionHelper.GetObject("ErrorMsg", string.Empty);

                    await DisplayAlert("Atención", err, "Ok");
                }
            }
            else
            {
                await DisplayAlert("Atención", Mensajes.SinConexion, "Ok");
            }
        }

        void GoToTerminos(object sender, EventArgs e)
        {
            Navigation.PushAsync(new TerminosCondiciones());
        }
    }
}
