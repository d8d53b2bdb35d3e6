using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPopUp : PopupPage
    {
        public LoadingPopUp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The back button is consumed, so the indicator stays until code closes it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Return true if you don't want to close this popup page when a back button is pressed
            return true;
        }

        /// <summary>
        /// Matches CloseWhenBackgroundIsClicked="False" in the XAML.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            // Return false if you don't want to close this popup page when a background of the popup page is clicked
            return false;
        }
    }
}
