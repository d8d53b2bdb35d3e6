/*
 * Loads the current client's financing list from the REST service and lets the user open one of
 * them. The constructor resolves IRestService and starts CargarFinanciamientos without awaiting
 * it, so Financiamientos can still be null right after construction and is filled later through
 * SetProperty. The client id comes from the "CodigoCliente" preference, which LoginViewModel
 * writes after a login. GoToDetalleCommand passes the chosen item to the next page through
 * SesionHelper under "SelectedFinanciamiento", not through a constructor argument.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using CalriMex.Helpers;
using CalriMex.Models;
using CalriMex.Services;
using CalriMex.Views;
using CalriMex.Views.Financiamiento;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CalriMex.ViewModels
{
    public class FinanciamientosViewModel : BaseViewModel
    {
        private readonly IRestService rest;

        private ObservableCollection<Financiamiento> _financiamientos;

        public INavigation Navigation { get; set; }

        public ObservableCollection<Financiamiento> Financiamientos
        {
            get { return _financiamientos; }
            set { SetProperty(ref _financiamientos, value); }
        }


        private Financiamiento _selectedFinanciamiento;

        public Financiamiento SelectedFinanciamiento
        {
            get { return _selectedFinanciamiento; }
            set { SetProperty(ref _selectedFinanciamiento, value); }
        }

        public ICommand GoToDetalleCommand { get; set; }

        public FinanciamientosViewModel()
        {
            rest = DependencyService.Get<IRestService>();

            CargarFinanciamientos();

            GoToDetalleCommand = new Command(IrADetalle);
        }

        public async void CargarFinanciamientos()
        {
            // Falls back to 0 when no client has been stored, in which case "0" is appended to the
            // URL.
            int IdCliente = Preferences.Get("CodigoCliente", 0);

            var result = await rest.GetAsync(Urls.ObtenerFinanciamientos + IdCliente.ToString());

            if (result.StatusCode.Equals(HttpStatusCode.OK))
            {
                // Replaces the whole collection instead of adding to it, so SetProperty raises a
                // single change notification for the new list.
                Financiamientos = JsonConvert.DeserializeObject<ObservableCollection<Financiamiento>>(await result.Content.ReadAsStringAsync());
                // An audit entry is written only after a successful load.
                await rest.RegistrarAuditoria(Mensajes.ResumenFinaciamiento);
            }
            else if (result.StatusCode.Equals(HttpStatusCode.NotFound))
            {
                // Failures do not throw: the message is left in the session under "ErrorMsg" for a
                // view to read, and Financiamientos keeps its previous value.
                SesionHelper.SetObject("ErrorMsg", Mensajes.NoHayFinanciamientos);
            }
            else
            {
                SesionHelper.SetObject("ErrorMsg", Mensajes.Error);
            }

        }

        /// <summary>
        /// Relies on Navigation having been set by the page, because nothing here assigns it.
        /// </summary>
        public async void IrADetalle()
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopUp(), true);
                
            // Stored before MainCliente is pushed, so the destination can read the selection from
            // the session.
            SesionHelper.SetObject("SelectedFinanciamiento", _selectedFinanciamiento);
            await Navigation.PushAsync(new MainCliente());

            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
