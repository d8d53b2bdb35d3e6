/*
 * Page for a sign-in from an unrecognized device. It shows a masked copy of the session's stored
 * email and the support phone, lets the user confirm a security code or request a new one, and
 * runs a countdown that re-enables the new-code button. Both actions push a loading popup, await
 * the view model, pop the popup and then alert, taking failure text from the session's "ErrorMsg"
 * entry.
 */
using System;
using System.Net.Mail;
using Rg.Plugins.Popup.Services;
using CalriMex.CustomControls;
using CalriMex.Helpers;
using CalriMex.Infrastructure;
using CalriMex.ViewModels;
using CalriMex.Views.Financiamiento;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Usuario
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DispositivoDesconocido : ContentPage
    {
        readonly DispositivoDesconocidoViewModel vm;
        public DispositivoDesconocido()
        {
            // The view model is set as binding context before InitializeComponent so the XAML
            // bindings resolve against it.
            BindingContext = vm = new DispositivoDesconocidoViewModel();
            InitializeComponent();
            CargarEtiquetas();
            CuentaRegresiva();
        }
        async void BtnConfirm_Clicked(object sender, EventArgs e)
        {
            // Validation comes before the loading popup, so an empty code returns without any
            // popup to pop.
            if (String.IsNullOrWhiteSpace(SecurityCode.Text))
            {
                await DisplayAlert("Atención", Mensajes.TokenRequerido, "Ok");
                return;
            }

            await PopupNavigation.Instance.PushAsync(new LoadingPopUp());

            if (await vm.Registrar())
            {
                await PopupNavigation.Instance.PopAsync();
                await DisplayAlert("Atención", Mensajes.RegistroCorrectoDispositivo, "Ok");
                // On success the financing list is pushed on top of this page, not put in its
                // place.
                await Navigation.PushAsync(new MisFinanciamientos());
            }
            else
            {
                await PopupNavigation.Instance.PopAsync();
                await DisplayAlert("Atención", SesionHelper.GetObject("ErrorMsg", string.Empty), "Ok");
            }
        }

        void BtnCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Login());
        }

        async void BtnNewcode_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopUp());

            // Only a successful renewal disables the button and starts a fresh countdown, which
            // re-enables it when it ends; a failure leaves it enabled.
            if (await vm.RenovarCodigo())
            {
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
        void CargarEtiquetas()
        {
            var CorreoValidar = SesionHelper.GetObject("CorreoValidar", string.Empty);
            // MailAddress throws if the stored value is empty or not a valid address, which would
            // fail page construction.
            MailAddress mailUser = new MailAddress(CorreoValidar);

            var dominio = "@" + mailUser.Host;
            var correoSeguro = string.Empty;
            // The asterisk count is the full address length minus the host length minus two.
            for (int i = 0, j = mailUser.Host.Length + 2; i < CorreoValidar.Length - j; i++)
            {
                correoSeguro += "*";
            }

            // The first two characters stay visible, then the asterisks, then "@" and the host.
            LblEmail.Text = CorreoValidar.Substring(0, 2) + correoSeguro + dominio;


            var parametros = SesionHelper.GetObject<Parametros>("Parametros");

            ParamTelf.Text = parametros.NumeroSoporte;
        }
        void CuentaRegresiva()
        {
            var parametros = SesionHelper.GetObject<Parametros>("Parametros");
            var MaxSeconds = parametros.MinutosTokenNuevoDisposito * Constantes.SegundosXMinutos;

            var Cuenta = MaxSeconds;
            var SecondsElapsed = 0;
            ContadorRegresivo.Text = Cuenta.ToString();
            // Each call starts its own timer with its own counters, ticking once per second for
            // MaxSeconds ticks.
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {
                if (SecondsElapsed < MaxSeconds)
                {
                    Cuenta--;
                    ContadorRegresivo.Text = Cuenta.ToString();
                    SecondsElapsed++;

                    return true; // True = Repeat again, False = Stop the timer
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
