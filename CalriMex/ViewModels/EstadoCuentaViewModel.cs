/*
 * Shows the account statement of the financing stored in the session under
 * "SelectedFinanciamiento", filtered by month and year, and builds a PDF of it. The constructor
 * starts an unawaited load with month and year 0, which also fills the year list from the
 * response, and sets the month list from Utilitario. Choosing a month or a year reruns the same
 * query with the chosen ids; a year choice comes through the GoToSeleccionAnio command. Each query
 * replaces ListaEstadoCuentas and sets VerMensaje and VerBoton from whether the list is empty.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using CalriMex.ViewModels;
using CalriMex.Models;
using CalriMex.Helpers;
using CalriMex.Services;
using CalriMex.Infrastructure;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace CalriMex.ViewModels
{
    public class EstadoCuentaViewModel:BaseViewModel
    {
        private readonly IRestService rest;
        private readonly IPDFService pdfService;

        private Financiamiento _financiamiento;
        public Financiamiento Financiamiento
        {
            get { return _financiamiento; }
            set { SetProperty(ref this._financiamiento, value, nameof(Financiamiento)); }
        }

        private ObservableCollection<EstadoCuenta> _listaEstadoCuentas;
        public ObservableCollection<EstadoCuenta> ListaEstadoCuentas
        {
            get { return _listaEstadoCuentas; }
            set { SetProperty(ref this._listaEstadoCuentas, value, nameof(ListaEstadoCuentas)); }
        }

        private ParametroValor _selectedTipoMes = new ParametroValor();
        public ParametroValor SelectedTipoMes
        {
            get { return _selectedTipoMes; }
            set { SetProperty(ref this._selectedTipoMes, value, nameof(SelectedTipoMes)); }
        }

        private ParametroValor _selectedAnio = new ParametroValor();
        public ParametroValor SelectedAnio
        {
            get { return _selectedAnio; }
            set { SetProperty(ref this._selectedAnio, value, nameof(SelectedAnio)); }
        }

        public List<ParametroValor> ListaMeses { get; set; }
        private List<ParametroValor> _listaAnios;
        public List<ParametroValor> ListaAnio
        {
            get { return _listaAnios; }
            set { SetProperty(ref this._listaAnios, value, nameof(ListaAnio)); }
        }

        public ICommand GoToSeleccionAnio { get; set; }

        private bool _verMensaje;
        public bool VerMensaje
        {
            get { return _verMensaje; }
            set { SetProperty(ref this._verMensaje, value, nameof(VerMensaje)); }
        }

        private bool _verBoton;
        public bool VerBoton
        {
            get { return _verBoton; }
            set { SetProperty(ref this._verBoton, value, nameof(VerBoton)); }
        }

        public EstadoCuentaViewModel()
        {
            rest = DependencyService.Get<IRestService>();
            pdfService = DependencyService.Get<IPDFService>();
            
            // The session read in CargarEstadoCuenta runs before its first await, so
            // Financiamiento is already set when the constructor returns; later searches and
            // GenerarPDF depend on that. The list itself arrives later.
            CargarEstadoCuenta();

            ListaMeses = Utilitario.listarMeses();

            this.GoToSeleccionAnio = new Command(this.SeleccionoAnio);
        }

        private async void CargarEstadoCuenta()
        {
            try
            {
                Financiamiento = SesionHelper.GetObject<Financiamiento>("SelectedFinanciamiento");

                var codFinanciamiento = Financiamiento.CodigoFinanciamiento;
                // The URL template holds #Codigo, #Mes and #Anio placeholders. 0 for both is what
                // BuscarPersonalizada sends when nothing is chosen, so the first load matches a
                // search with no month or year selected.
                var urlActual = Urls.ObtenerEstadoCuenta
                    .Replace("#Codigo", codFinanciamiento)
                    .Replace("#Mes", "0")
                    .Replace("#Anio", "0");
                var resp = await rest.GetAsync(urlActual);
                if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    var respContent = await resp.Content.ReadAsStringAsync();
                    var estadoCuentaAnio = JsonConvert.DeserializeObject<EstadoCuentaAnios>(respContent);
                    this.ListaEstadoCuentas = estadoCuentaAnio.Lista;
                    // Only this first load fills the year list; later searches keep it.
                    this.ListaAnio = Utilitario.ListarAnios(estadoCuentaAnio.Anios);

                    if (_listaEstadoCuentas.Count == 0)
                    {
                        VerMensaje = true;
                        VerBoton = false;
                    }
                    else
                    {
                        VerMensaje = false;
                        VerBoton = true;
                    }
                }

                // Audited after any response that did not throw, whether OK or not.
                await rest.RegistrarAuditoria(Mensajes.EstadoCuenta);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Because this is async void, the caller cannot await it, and an exception from
        /// BuscarPersonalizada goes to the synchronization context instead of to the caller.
        /// </summary>
        public async void SeleccionoMes()
        {
            await this.BuscarPersonalizada();
        }

        public async void SeleccionoAnio()
        {
            await this.BuscarPersonalizada();
        }

        private async Task BuscarPersonalizada()
        {
            var idMes = 0;
            var idAnio = 0;
            // A null selection or an id of 0 or less sends 0. For example, month id 3 with no year
            // gives #Mes=3 and #Anio=0.
            if (this.SelectedTipoMes != null && this.SelectedTipoMes.IdParametroValor > 0)
            {
                idMes = this.SelectedTipoMes.IdParametroValor;
            }

            if (this.SelectedAnio != null && this.SelectedAnio.IdParametroValor > 0)
            {
                idAnio = this.SelectedAnio.IdParametroValor;
            }

            var urlPersonalizado = Urls.ObtenerEstadoCuenta
                .Replace("#Codigo", Financiamiento.CodigoFinanciamiento)
                .Replace("#Mes", idMes.ToString())
                .Replace("#Anio", idAnio.ToString());
            var resp = await this.rest.GetAsync(urlPersonalizado);
            // A non-200 reply leaves the previous list and flags as they were, and these searches
            // record no audit entry.
            if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
            {
                var respContent = await resp.Content.ReadAsStringAsync();
                var estadoCuentaAnio = JsonConvert.DeserializeObject<EstadoCuentaAnios>(respContent);
                this.ListaEstadoCuentas = estadoCuentaAnio.Lista;

                if (_listaEstadoCuentas.Count == 0)
                {
                    VerMensaje = true;
                    VerBoton = false;
                }
                else
                {
                    VerMensaje = false;
                    VerBoton = true;
                }
            }
        }

        /// <summary>
        /// Uses the Financiamiento set by the first load rather than rereading the session. A fund
        /// code matching none of the four constants leaves imageData null.
        /// </summary>
        public async Task GenerarPDF()
        {
            byte[] imageData = null;
            if (Financiamiento.V_CODIGO_FONDO == Constantes.FondoCapital)
            {
                imageData = ImageDataFromResource("CalriMex.Logos.LOGO_FONDO_CAPITAL_EMPRENDEDOR1.png");
            }
            else if (Financiamiento.V_CODIGO_FONDO == Constantes.FondoPopular)
            {
                imageData = ImageDataFromResource("CalriMex.Logos.LOGO_FONDO_POPULAR_RENTA_MIXTA3.png");
            }
            else if (Financiamiento.V_CODIGO_FONDO == Constantes.FondoMype)
            {
                imageData = ImageDataFromResource("CalriMex.Logos.LOGO_FONDO_MYPE_TCHN_ICON.png");
            }
            else if (Financiamiento.V_CODIGO_FONDO == Constantes.FondoPerezHidalgo)
            {
                imageData = ImageDataFromResource("CalriMex.Logos.LOGO_FONDO_EJEMPLO_CUATRO.png");
            }

            var resp = await rest.GetAsync(Urls.ObtenerEstadoCuentaPDF + Financiamiento.CodigoFinanciamiento);
            // The PDF and its audit entry are made only on HTTP 200. The rows come from the PDF
            // endpoint, keyed by the financing code alone, so the chosen month and year are not
            // sent.
            if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
            {
                var respContent = await resp.Content.ReadAsStringAsync();
                var listaEstadoCuenta = JsonConvert.DeserializeObject<ObservableCollection<EstadoCuenta>>(respContent);

                var context = Android.App.Application.Context;
                pdfService.CreatePdfEstadoCuenta2(context, Financiamiento, listaEstadoCuenta, imageData);

                await rest.RegistrarAuditoria(Mensajes.PDFEstadoCuenta);
            }
        }

        /// <summary>
        /// Returns null when this assembly has no resource of that full name; otherwise returns a
        /// buffer sized from the stream length and filled by one Read call.
        /// </summary>
        private byte[] ImageDataFromResource(string resource)
        {
            var assembly = GetType().GetTypeInfo().Assembly;

            byte[] data = null;
            using (Stream stream = assembly.GetManifestResourceStream(resource))
            {
                if (stream != null)
                {
                    int streamLength = (int)stream.Length;
                    data = new byte[streamLength];
                    stream.Read(data, 0, streamLength);
                }
            }

            return data;
        }
    }

}
