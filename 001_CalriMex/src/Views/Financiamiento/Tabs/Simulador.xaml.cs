using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using CalriMex.ViewModels;

namespace CalriMex.Views.Financiamiento.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Simulador : ContentPage
    {
        private readonly SimuladorViewModel vm;
        public Simulador()
        {
            BindingContext = vm = new SimuladorViewModel();
            InitializeComponent();
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            // Focusing the picker opens its date dialog.
            FechaSimular.Focus();
        }

        private async void Date_DateSelected(object sender, DateChangedEventArgs e)
        {
            // The overlay is pushed before the recalculation and popped only after it completes.
            await PopupNavigation.Instance.PushAsync(new LoadingPopUp());

            await vm.CambiarFechaMaxima(e.NewDate);

            await PopupNavigation.Instance.PopAsync();
        }

        private async void Date_Unfocused(object sender, FocusEventArgs e)
        {
            // DateSelected fires only when the date changes, so confirming an unchanged date
            // raises nothing. Comparing short date strings ignores the time part and only reacts
            // when today is kept.
            if (FechaSimular.Date.ToShortDateString().Equals(DateTime.Today.ToShortDateString()))
            {
                await PopupNavigation.Instance.PushAsync(new LoadingPopUp());

                await vm.CambiarFechaMaxima(FechaSimular.Date);

                await PopupNavigation.Instance.PopAsync();
            }
        }
    }
}
