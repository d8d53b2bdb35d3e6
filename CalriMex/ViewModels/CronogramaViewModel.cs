/*
 * Loads the payment schedule and the last-instalment schedule for the financing stored in the
 * session under "SelectedFinanciamiento", styles the rows for display and builds a PDF of the
 * schedule. The constructor reads that financing and then starts both loads as async void methods
 * without awaiting them, so it returns before either list is filled and the two requests run side
 * by side. Both loads write the same VerMensaje and VerBoton flags, so the load that finishes last
 * decides them. Each load caches its list in the session and records an audit entry; failures are
 * only written to the console.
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
    public class CronogramaViewModel : BaseViewModel
    {
        private readonly IRestService rest;
        private readonly IPDFService pdfService;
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

        private ObservableCollection<Cronograma> _listaCronograma;
        public ObservableCollection<Cronograma> ListaCronograma
        {
            get { return _listaCronograma; }
            set { SetProperty(ref this._listaCronograma, value, nameof(ListaCronograma)); }
        }

        private ObservableCollection<Cronograma> _listaCronogramaUltCuota;
        public ObservableCollection<Cronograma> ListaCronogramaUltCuota
        {
            get { return _listaCronogramaUltCuota; }
            set { SetProperty(ref this._listaCronogramaUltCuota, value, nameof(ListaCronogramaUltCuota)); }
        }

        private Financiamiento _financiamiento;
        public Financiamiento Financiamiento
        {
            get { return _financiamiento; }
            set { SetProperty(ref this._financiamiento, value, nameof(Financiamiento)); }
        }

        public CronogramaViewModel()
        {
            this.rest = DependencyService.Get<IRestService>();
            this.pdfService = DependencyService.Get<IPDFService>();

            // Must be set before the loads start: each reads _financiamiento in its first step,
            // and a null value throws inside their try and is only logged.
            Financiamiento = SesionHelper.GetObject<Financiamiento>("SelectedFinanciamiento");

            CargarCronograma();
            CargarCronogramaUltCuota();
        }

        private async void CargarCronograma()
        {
            try
            {
                var codFinanciamiento = _financiamiento.CodigoFinanciamiento;
                var resp = await rest.GetAsync(Helpers.Urls.ObtenerCronograma + codFinanciamiento);
                if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    var respContent = await resp.Content.ReadAsStringAsync();
                    this.ListaCronograma = JsonConvert.DeserializeObject<ObservableCollection<Cronograma>>(respContent);
                    // i marks the first row. With three rows, row 0 gets the "#003660" background,
                    // circulo_blanco.png and White text, and rows 1 and 2 get "#EAEBED",
                    // circulo_azul_para_fondos.png and Black text.
                    var i = 0;
                    foreach (var crono in ListaCronograma)
                    {
                        if (i == 0)
                        {
                            crono.ColorFondo = "#003660";
                            crono.ColorCirculo = "circulo_blanco.png";
                            crono.ColorLetras = "White";
                            crono.ColorLetrasCirculo = "#003660";
                            // Only this list's rows get the currency symbol of the financing; the
                            // last-instalment rows get colours only.
                            crono.Simbolo = _financiamiento.Simbolo;
                            i = 1;
                        }
                        else
                        {
                            crono.ColorFondo = "#EAEBED";
                            crono.ColorCirculo = "circulo_azul_para_fondos.png";
                            crono.ColorLetras = "Black";
                            crono.ColorLetrasCirculo = "White";
                            crono.Simbolo = _financiamiento.Simbolo;
                        }
                    }

                    // An empty list shows the message and hides the button. A response body of
                    // JSON null leaves the list null, so the foreach above throws, the catch only
                    // logs it, and the flags stay as they were.
                    if (_listaCronograma.Count == 0)
                    {
                        VerMensaje = true;
                        VerBoton = false;
                    }
                    else
                    {
                        VerMensaje = false;
                        VerBoton = true;
                    }

                    // Kept in the session under "ListaCronograma" with the row styling already
                    // applied.
                    SesionHelper.SetObject("ListaCronograma", ListaCronograma);
                }

                // Runs after any response that did not throw, so a non-200 reply is still audited;
                // an exception skips it.
                await rest.RegistrarAuditoria(Mensajes.CronogramaPagos);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private async void CargarCronogramaUltCuota()
        {
            try
            {
                var codFinanciamiento = _financiamiento.CodigoFinanciamiento;
                var resp = await rest.GetAsync(Helpers.Urls.ObtenerCronogramaUltCuota + codFinanciamiento);
                if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    var respContent = await resp.Content.ReadAsStringAsync();
                    this.ListaCronogramaUltCuota = JsonConvert.DeserializeObject<ObservableCollection<Cronograma>>(respContent);
                    var i = 0;
                    foreach (var crono in ListaCronogramaUltCuota)
                    {
                        if (i == 0)
                        {
                            crono.ColorFondo = "#003660";
                            crono.ColorCirculo = "circulo_blanco.png";
                            crono.ColorLetras = "White";
                            crono.ColorLetrasCirculo = "#003660";
                            i = 1;
                        }
                        else
                        {
                            crono.ColorFondo = "#EAEBED";
                            crono.ColorCirculo = "circulo_azul_para_fondos.png";
                            crono.ColorLetras = "Black";
                            crono.ColorLetrasCirculo = "White";
                        }
                    }

                    if (_listaCronogramaUltCuota.Count == 0)
                    {
                        VerMensaje = true;
                        VerBoton = false;
                    }
                    else
                    {
                        VerMensaje = false;
                        VerBoton = true;
                    }

                    SesionHelper.SetObject("ListaCronogramaUltCuota", ListaCronogramaUltCuota);
                }

                await rest.RegistrarAuditoria(Mensajes.UltCuotaCronograma);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public async Task GenerarPDF()
        {
            // Rereads the financing from the session rather than using the property, and this
            // local hides it. There is no try block here, so a null financing or a failed request
            // throws to the awaiting caller.
            Financiamiento Financiamiento = SesionHelper.GetObject<Financiamiento>("SelectedFinanciamiento");
            byte[] imageData = null;
            // Picks the fund logo by V_CODIGO_FONDO. A code matching none of the four constants
            // leaves imageData null, and it is passed to the PDF service as is.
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

            var resp = await rest.GetAsync(Urls.ObtenerCronogramaPDF + Financiamiento.CodigoFinanciamiento);
            // The PDF and its audit entry are made only on HTTP 200; any other status returns
            // without setting a message.
            if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
            {
                var respContent = await resp.Content.ReadAsStringAsync();
                var listaCronograma = JsonConvert.DeserializeObject<ObservableCollection<Cronograma>>(respContent);

                // The PDF service gets the Android application context, not a page or activity.
                var context = Android.App.Application.Context;
                pdfService.CreatePdfCronogramaPagos2(context, Financiamiento, listaCronograma, imageData);

                await rest.RegistrarAuditoria(Mensajes.PDFCronogramaPagos);
            }
        }

        /// <summary>
        /// Reads an embedded resource of this assembly by full name; a missing name gives null. The
        /// buffer is sized from the stream length and filled with a single Read call.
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
