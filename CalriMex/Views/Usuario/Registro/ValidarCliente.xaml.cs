/*
 * A registration page that collects a document type, a document number and a code that must start
 * with "TCHN", and checks their lengths before asking the view model whether the client exists.
 * The page and the view model share state through the binding context. On success the page opens
 * the personal data page. On failure it shows the message stored under "ErrorMsg" by the session
 * helper.
 */
using Rg.Plugins.Popup.Services;
using CalriMex.Helpers;
using CalriMex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Usuario.Registro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidarCliente : ContentPage
    {
        readonly ValidarClienteViewModel vm;
        public ValidarCliente()
        {
            // The view model is assigned before InitializeComponent, so the controls bind to it as
            // they are created.
            BindingContext = vm = new ValidarClienteViewModel();
            InitializeComponent();
            // Setting the prefix here fires CodFinan_TextChanged, which leaves "TCHN" unchanged; the
            // entry's MaxLength of 9 leaves five characters after it.
            CodFinan.Text = "TCHN";
            // Selecting index 0 gives Validar a SelectedItem to cast, provided the picker has
            // items.
            TipoDocPicker.SelectedIndex = 0;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so that button does not leave the
            // page; Cancelar pops it instead.
            return true;
        }

        private async void Cancelar(object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void Validar(object sender, System.EventArgs e)
        {
            // Checks run in order: empty fields, then a document number under 8 characters, then a
            // code under 9 characters, for example "TCHN123" (7 characters), which is rejected.
            if (string.IsNullOrEmpty(DocNumber.Text) || string.IsNullOrWhiteSpace(((Models.ParametroValor)TipoDocPicker.SelectedItem).ValorParametro))
            {
                await DisplayAlert("Atención", Mensajes.CamposRequeridos, "Ok");
                return;
            }

            if (DocNumber.Text.Length < 8)
            {
                await DisplayAlert("Atención", Mensajes.TamanoDniInvalido, "Ok");
                return;
            }

            if (CodFinan.Text.Length < 9)
            {
                await DisplayAlert("Atención", Mensajes.TamanoCodFinanInvalido, "Ok");
                return;
            }
            //mostramos cargando
            await PopupNavigation.Instance.PushAsync(new LoadingPopUp());
            //validamos cliente
            if (await vm.ValidarClienteExistente())
            {
                //cerramos cargando
                await PopupNavigation.Instance.PopAsync();
                // The loading popup is removed before this push so it doesn't stay over the next
                // page.
                await Navigation.PushAsync(new DatosPersonales());
            }
            else
            {
                //cerramos cargando
                await PopupNavigation.Instance.PopAsync();
                //mostramos mensaje de error
                await DisplayAlert("Atención", SesionHelper.GetObject("ErrorMsg", string.Empty), "Ok");
            }
        }

        private void CodFinan_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text shorter than the prefix, such as "TCH" after a deletion, is reset to "TCHN".
            // Setting Text raises this handler again, which then finds the prefix intact.
            if (CodFinan.Text.Length < 4)
            {
                CodFinan.Text = "TCHN";
                return;
            }

            try
            {
                // Text whose first four characters differ, such as "XCHN12", is replaced by the
                // bare prefix, discarding the rest.
                if (!CodFinan.Text.Substring(0, "TCHN".Length).Equals("TCHN"))
                {
                    CodFinan.Text = "TCHN";
                }
            }
            catch (System.IndexOutOfRangeException ex)
            {
                CodFinan.Text = "TCHN";
                System.Console.WriteLine(ex.Message);
            }
            catch (System.ArgumentOutOfRangeException ex)
            {
                CodFinan.Text = "TCHN";
                System.Console.WriteLine(ex.Message);
            }
        }

    }

}
