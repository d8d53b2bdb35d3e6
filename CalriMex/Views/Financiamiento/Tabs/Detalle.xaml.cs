/*
 * Xamarin.Forms page that creates a new DetalleFinanciamientoViewModel each time it appears and
 * binds it as the page's context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Financiamiento.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Detalle : ContentPage
    {
        CalriMex.ViewModels.DetalleFinanciamientoViewModel vm;
        public Detalle()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each appearance replaces the earlier view model, so its state does not carry over.
            this.BindingContext = vm = new ViewModels.DetalleFinanciamientoViewModel();
        }
    }
}
