/*
 * Login screen that checks the email and password entries locally, then asks the view model to
 * sign in and reacts to the integer code it returns. The same view model instance serves as
 * binding context and performs the login call. The local checks run in order (empty fields, email
 * format, network), so the view model is called only when all three pass. A loading popup covers
 * the call and is removed on every result branch. Results lead to an alert, the unknown-device
 * page or the financing list.
 */
using Rg.Plugins.Popup.Services;
using CalriMex.CustomControls;
using CalriMex.Helpers;
using CalriMex.Models;
using CalriMex.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Usuario
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        private readonly LoginViewModel loginViewModel;

        public Login()
        {
            // Set before InitializeComponent so XAML bindings created there already find the view
            // model as their context.
            BindingContext = loginViewModel = new LoginViewModel();

            InitializeComponent();
        }

        private async void GoToRegistro(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Registro.ValidarCliente());
        }

        private async void GoToRecuperarContrasena(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new RecuperarContrasena());
        }

        private async void IniciarSesion(object sender, EventArgs e)
        {
            //Si no se ingresa correo o contraseña
            if (string.IsNullOrWhiteSpace(Email.Text) || string.IsNullOrWhiteSpace(Password.Text))
            {
                // An entry holding only spaces counts as empty here.
                await this.DisplayAlert("Debe completar los campos requeridos", Helpers.Mensajes.EmailContraseñaRequeridos, "Ok");
            }
            //Si el correo no cumple con el formato requerido
            else if (!Constantes.EmailFormat.IsMatch(Email.Text))
            {
                await this.DisplayAlert("Atención", Helpers.Mensajes.FormatoEmailInvalido, "Ok");
            }
            //Si no hay conexión a internet
            else if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                await this.DisplayAlert("Atención", Helpers.Mensajes.SinConexion, "Ok");
            }
            else
            {
                // Pushed once per attempt; each branch below pops it exactly once.
                await PopupNavigation.Instance.PushAsync(new LoadingPopUp(), true);
                //Se valida el inicio de sesión
                int res = await loginViewModel.LoginUsuario();
                ////Si el usuario no fue reconocido
                if (res == Constantes.UsuarioNoEcontrado)
                {
                    // The popup is removed before the alert is shown, as in the other error
                    // branches.
                    await PopupNavigation.Instance.PopAsync(true);
                    await this.DisplayAlert("Credenciales incorrectas", Helpers.Mensajes.EmailContraseñaInvalidos, "Ok");
                }
                //Si la cuenta está inactiva
                else if (res == Constantes.UsuarioInactivo)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    await this.DisplayAlert("Atención", Helpers.Mensajes.CuentaInactiva, "Ok");
                }
                //Si el dispositivo no es reconocido
                else if (res == Constantes.UsuarioDispositivoNoEncontrado)
                {
                    // Here the new page is pushed first and the popup popped afterwards, as in the
                    // success branch.
                    await Navigation.PushAsync(new DispositivoDesconocido());
                    await PopupNavigation.Instance.PopAsync(true);

                }
                //Si el usuario está bloqueado
                else if(res == Constantes.UsuarioBloqueado)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    await this.DisplayAlert("Atención", Mensajes.UsuarioBloqueado, "Ok");
                }
                //Si el inicio de sesión es correcto
                else
                {
                    // Any code other than the three handled above falls into this success branch.
                    await Navigation.PushAsync(new Financiamiento.MisFinanciamientos());
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button does not
            // leave this page.
            return true;
        }
    }

}
