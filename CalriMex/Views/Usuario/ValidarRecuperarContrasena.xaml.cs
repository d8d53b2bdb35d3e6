/*
 * Runs the screen where a user types a password-recovery code. On creation it binds a view model,
 * shows a masked copy of the session email and the support number from session parameters, and
 * starts a countdown. Confirming checks the code through the view model and opens the
 * change-password page, or shows the session error message. Asking for a new code restarts the
 * countdown, and the button comes back on when the countdown ends. A loading popup is pushed
 * before each view-model call and popped on both outcomes.
 */
using System;
using System.Net.Mail;
using Rg.Plugins.Popup.Services;
using CalriMex.Helpers;
using CalriMex.Infrastructure;
using CalriMex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Usuario
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidarRecuperarContrasena : ContentPage
    {
        private readonly ValidarRecuperarContrasenaViewModel vm;

        public ValidarRecuperarContrasena()
        {
            // The view model is kept in a field so both button handlers call the same instance
            // that the page binds to.
            this.BindingContext = vm = new ValidarRecuperarContrasenaViewModel();
            InitializeComponent();
            CargarEtiquetas();
            CuentaRegresiva();
        }

        private async void BtnConfirm_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(SecurityCode.Text))
            {
                await DisplayAlert("Atención", Mensajes.TokenRequerido, "Ok");
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new LoadingPopUp());

                if (vm.ValidarCodigo())
                {
                    await PopupNavigation.Instance.PopAsync();
                    await Navigation.PushAsync(new CambiarContrasena());
                }
                else
                {
                    await PopupNavigation.Instance.PopAsync();
                    await DisplayAlert("Atención", SesionHelper.GetObject("ErrorMsg", string.Empty), "Ok");
                }
            }
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Login());
        }

        private async void BtnNewcode_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopUp());

            if (await vm.RenovarCodigo())
            {
                // The button stays disabled until the restarted countdown reaches zero.
                BtnNewcode.IsEnabled = false;
                CuentaRegresiva();

                await PopupNavigation.Instance.PopAsync();
                await DisplayAlert("Atención", Mensajes.TokenRenovado, "Ok");
            }
            else
            {
                BtnNewcode.IsEnabled = true;

                await PopupNavigation.Instance.PopAsync();
                await DisplayAlert("Atención", SesionHelper.GetObject("ErrorMsg", string.Empty), "Ok");
            }
        }

        private void CargarEtiquetas()
        {
            string correo = SesionHelper.GetObject("CorreoValidar", string.Empty);
            MailAddress mailAddress = new MailAddress(correo);
            string host = "@" + mailAddress.Host;
            string guinos = string.Empty;

            for (int longitudHost = mailAddress.Host.Length + 2, i = 0; i < correo.Length - longitudHost; i++)
            {
                guinos += "*";
            }

            LblEmail.Text = correo.Substring(0, 2) + guinos + host;
            ParamTelf.Text = SesionHelper.GetObject<Parametros>("Parametros").NumeroSoporte;
        }

        private void CuentaRegresiva()
        {
            // The starting value is the session's minute setting times SegundosXMinutos.
            int MaxSeconds = (SesionHelper.GetObject<Parametros>("Parametros").MinutosTokenRecuperarContraseñaMovil * Constantes.SegundosXMinutos);
            int Cuenta = MaxSeconds;
            int SecondsElapsed = 0;

            ContadorRegresivo.Text = Cuenta.ToString();
            // The callback runs each second, and returning false stops it. Each call starts its
            // own timer with its own counters.
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {
                if (SecondsElapsed < MaxSeconds)
                {
                    Cuenta -= 1;
                    ContadorRegresivo.Text = Cuenta.ToString();
                    SecondsElapsed++;
                    return true;
                }
                else
                {
                    BtnNewcode.IsEnabled = true;
                    return false;
                }
            });
        }
    }
}
