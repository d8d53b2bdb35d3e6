/*
 * Tabbed page that opens on the detalle page and doesn't let the hardware back button leave it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Financiamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainCliente : TabbedPage
    {
        public MainCliente()
        {
            InitializeComponent();
            this.CurrentPage = detalle;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page stays open instead of
            // being popped.
            return true;
        }
    }
}
