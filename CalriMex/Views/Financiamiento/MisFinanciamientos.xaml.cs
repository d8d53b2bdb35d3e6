/*
 * Shows the financing page bound to a view model that uses this page's navigation. It shows a
 * one-time reminder after login, confirms before signing out, and blocks the back button.
 */
using CalriMex.Helpers;
using CalriMex.Services;
using CalriMex.ViewModels;
using CalriMex.Views.Usuario;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Financiamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MisFinanciamientos : ContentPage
    {
        readonly FinanciamientosViewModel vm;
        public MisFinanciamientos()
        {
            BindingContext = vm = new FinanciamientosViewModel();
            // Handing over this page's Navigation lets the view model push pages itself.
            vm.Navigation = Navigation;
            
            InitializeComponent();

            // An unset flag counts as true, so the reminder shows once and then is switched off
            // for later loads.
            if (SesionHelper.GetObject("MostrarMensaje", true))
            {
                DisplayAlert("¡Te recordamos que!", Mensajes.LogeoCorrecto, "Ok");
                SesionHelper.SetObject("MostrarMensaje", false);
            }
        }


        async void Button_Clicked(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert("Cerrar Sesión", Mensajes.CerrarSesionConfirmMsj, "Sí", "Cancelar");
            if (answer)
            {
                await Navigation.PushAsync(new Login());
            }
        }


        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the user cannot leave this page that way.
            return true;
        }
    }
}
