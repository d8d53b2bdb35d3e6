/*
 * Checks a client with the server before login continues: ValidarClienteExistente posts the
 * ValidarCliente form, tagged with the chosen document type, to Urls.ValidarCliente and reports
 * the outcome as a bool. Details travel through SesionHelper. The Cliente found goes under
 * "ExisteCliente" after a true result, and the failure text goes under "ErrorMsg" after a false
 * one. The document types offered for selection come from the session's "Parametros" when the view
 * model is built.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using CalriMex.Helpers;
using CalriMex.Infrastructure;
using CalriMex.Models;
using CalriMex.Services;
using Xamarin.Forms;

namespace CalriMex.ViewModels
{
    //Aca obetengo lo datos de validacion del cliente para continuar el login
    public class ValidarClienteViewModel : BaseViewModel
    {
        private readonly IRestService rest;
        private ValidarCliente _validarCliente = new ValidarCliente();
        public ValidarCliente ValidarCliente { get => _validarCliente; set => SetProperty(ref _validarCliente, value); }
        private ParametroValor _selectedTipoDocumento = new ParametroValor();
        public ParametroValor SelectedTipoDocumento { get { return _selectedTipoDocumento; } set => SetProperty(ref _selectedTipoDocumento, value); }
        public List<ParametroValor> TiposDeDocumentos { get; set; }
        /// <summary>
        /// Needs "Parametros" in the session; its TiposDeDocumentos list feeds the document type
        /// picker.
        /// </summary>
        public ValidarClienteViewModel()
        {
            rest = DependencyService.Get<IRestService>();
            TiposDeDocumentos = SesionHelper.GetObject<Parametros>("Parametros").TiposDeDocumentos;
        }
        /// <summary>
        /// Returns true only on HTTP 200. Every other outcome, an exception included, returns false
        /// with the text for the user stored under "ErrorMsg". A Conflict passes the server's body
        /// through as that text, while Unauthorized and all other codes use fixed messages.
        /// </summary>
        public async Task<bool> ValidarClienteExistente()
        {
            try
            {
                // The chosen type's ValorParametro is written into the request object before it is
                // serialized.
                ValidarCliente.TipoDoc = SelectedTipoDocumento.ValorParametro;
                var content = JsonHelper.Serializar(_validarCliente);
                var responseValidacion = await rest.PostAsync(Urls.ValidarCliente, content);
                if (responseValidacion.StatusCode.Equals(HttpStatusCode.OK))
                {
                    var data = await responseValidacion.Content.ReadAsStringAsync();
                    Cliente resultado = JsonConvert.DeserializeObject<Cliente>(data);
                    SesionHelper.SetObject("ExisteCliente", resultado);
                    content.Dispose();
                    return true;
                }
                else if (responseValidacion.StatusCode.Equals(HttpStatusCode.Conflict))
                {
                    var data = await responseValidacion.Content.ReadAsStringAsync();
                    SesionHelper.SetObject("ErrorMsg", data);
                    content.Dispose();
                    return false;
                }
                else if (responseValidacion.StatusCode.Equals(HttpStatusCode.Unauthorized))
                {
                    SesionHelper.SetObject("ErrorMsg", "Su codigo de financiamiento es invalido");
                    content.Dispose();
                    return false;
                }
                else
                {
                    SesionHelper.SetObject("ErrorMsg", Mensajes.ClienteNoRegistrado);
                    content.Dispose();
                    return false;
                }
            }
            catch (Exception ex)
            {
                SesionHelper.SetObject("ErrorMsg", ex.Message);
                return false;
            }
        }
    }
}
