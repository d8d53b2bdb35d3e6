using System.Linq;
using CalriMex.Models;
using CalriMex.Utils;
using CalriMex.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalriMex.Views.Financiamiento.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Simulador : ContentPage
    {
        SimuladorViewModel vm;
        public Simulador()
        {
            InitializeComponent();

            vm = new SimuladorViewModel(Navigation);
            BindingContext = vm;

            // All three labels share one command, so any of them opens the same action.
            LblStart.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = vm.open_event,
                NumberOfTapsRequired = 1
            });

            LblSecond.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = vm.open_event,
                NumberOfTapsRequired = 1
            });

            LblData.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = vm.open_event,
                NumberOfTapsRequired = 1
            });

            // The "d" format follows the current culture, so 30 Dec 1899 is listed in both
            // day-first and month-first forms; any of these dates leaves the picker on its default
            // date.
            if (vm.Financiamiento.FechaCierre.ToString("d") != "1/1/0001" && vm.Financiamiento.FechaCierre.ToString("d") != "1/1/1991" && vm.Financiamiento.FechaCierre.ToString("d") != "30/12/1899" 
               &&  vm.Financiamiento.FechaCierre.ToString("d") != "12/30/1899") 
            {
                FechaSimular.Date = vm.Financiamiento.FechaCierre;
            }

            // The date is set before the limits are applied, so a closing date outside the range
            // is assigned first and the limits come after.
            FechaSimular.MaximumDate = vm.FechaMaxima;
            FechaSimular.MinimumDate = vm.FechaMinima;
            FechaSeleccionada.Text = vm.TextoFecha;
            AnalyticsHelper.TrackEvents("SimuladorPage");           
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The working copy comes from the stored settings, so it has to be saved back for
            // changes to last.
            var financiamientos = Settings.Financiamientos.ToList();

            if (vm.Financiamiento.FechaCierre.ToString("d") != "1/1/0001" &&
                vm.Financiamiento.FechaCierre.ToString("d") != "1/1/1991" &&
                vm.Financiamiento.FechaCierre.ToString("d") != "30/12/1899" &&
                vm.Financiamiento.FechaCierre.ToString("d") != "12/30/1899")
            {
                FechaSimular.Date = vm.Financiamiento.FechaCierre;
            }


            var justificacion = financiamientos.FirstOrDefault(fi => fi.FId == vm.Financiamiento.FId);
            bool notificar = false;

            // Only a stored loan with the same FId and a different non-payment justification is
            // updated and saved; no match means nothing is written.
            if (justificacion != null && justificacion.JustificacionNoPago != vm.Financiamiento.JustificacionNoPago)
            {
              
                (justificacion ).JustificacionNoPago = vm.Financiamiento.JustificacionNoPago;
                (financiamientos.FirstOrDefault(f => f.FId == vm.Financiamiento.FId)).EstaPlanillado = justificacion.EstaPlanillado;
                (financiamientos.FirstOrDefault(f => f.FId == vm.Financiamiento.FId)).PrincipalAdeuda = justificacion.PrincipalAdeuda;
                (financiamientos.FirstOrDefault(f => f.FId == vm.Financiamiento.FId)).InteresesCalculados = justificacion.InteresesCalculados;
                (financiamientos.FirstOrDefault(f => f.FId == vm.Financiamiento.FId)).InteresMoratorioCalculado = justificacion.InteresMoratorioCalculado;
                (financiamientos.FirstOrDefault(f => f.FId == vm.Financiamiento.FId)).InteresCompensatorioCalculado = justificacion.InteresCompensatorioCalculado;
                (financiamientos.FirstOrDefault(f => f.FId == vm.Financiamiento.FId)).FechaCalculada = justificacion.FechaCalculada;
                (financiamientos.FirstOrDefault(f => f.FId == vm.Financiamiento.FId)).FechaAProxPago = justificacion.FechaAProxPago;
                // The stored list is set to null before being set again, so the setter runs twice.
                Settings.Financiamientos = null;
                Settings.Financiamientos = financiamientos;
                notificar = true;
                
            }

            if (notificar)
            {
                // A null property name raises change notification for every property, so all
                // bindings on the loan are refreshed at once.
                vm.Financiamiento.OnPropertyChanged(null);
            }
             
        }
    }
}
