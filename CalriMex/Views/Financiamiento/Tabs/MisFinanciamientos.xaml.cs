/*
 * A tab page that, each time it appears, pushes a different page named MisFinanciamientos onto the
 * navigation stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Financiamiento.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MisFinanciamientos : ContentPage
    {
        public MisFinanciamientos()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The full namespace picks the other page, not this same-named class.
            this.Navigation.PushAsync(new CalriMex.Views.Financiamiento.MisFinanciamientos());
        }
    }
}
