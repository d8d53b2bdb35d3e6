/*
 * Requests a password-recovery code for the email typed on the page. The email is checked for
 * content, then for format, before the view model is asked to send the request. On success the
 * page moves on to the validation page; otherwise an alert is shown.
 */
using Rg.Plugins.Popup.Services;

using CalriMex.Helpers;

using System;

using Xamarin.Forms;

using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Usuario

{

    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class RecuperarContrasena : ContentPage

    {

        private ViewModels.RecuperarContrasenaViewModel vm;

        public RecuperarContrasena()

        {

            // The view model is assigned before InitializeComponent and also kept in a field, so
            // the confirm handler calls SolicitarClave on this same instance.
            this.BindingContext = vm = new ViewModels.RecuperarContrasenaViewModel();

            InitializeComponent();

        }

        void BtnCancel_Clicked(object sender, EventArgs e)

        {

            this.Navigation.PushAsync(new Login());

        }

        private async void BtnConfirm_Clicked(object sender, EventArgs e)

        {

            // The blank check comes before the format check, so empty or whitespace input gets the
            // "email required" message rather than the invalid-format one.
            if (!String.IsNullOrWhiteSpace(Email.Text))

            {

                if (Constantes.EmailFormat.IsMatch(Email.Text))

                {

                    // Both outcomes below pop this loading popup before navigating or alerting.
                    await PopupNavigation.Instance.PushAsync(new LoadingPopUp(), true);

                    if (await vm.SolicitarClave())

                    {

                        await PopupNavigation.Instance.PopAsync();

                        await Navigation.PushAsync(new ValidarRecuperarContrasena());

                    }

                    else

                    {

                        await PopupNavigation.Instance.PopAsync();

                        // The error text is read from the session under "ErrorMsg", with
                        // String.Empty passed as the second argument.
                        await DisplayAlert("Atención", SesionHelper.GetObject("ErrorMsg", String.Empty), "Ok");

                    }

                }

                else

                {

                    await DisplayAlert("Atención", Mensajes.FormatoEmailInvalido, "Ok");

                }

            }

            else

            {

                await DisplayAlert("Atención", Mensajes.EmailRequerido, "Ok");

            }

        }

    }

}
