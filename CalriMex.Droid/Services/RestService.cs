/*
 * Android implementation of IRestService, registered with the Forms DependencyService, that sends
 * every request through one HttpClient held by the instance.
 */
using CalriMex.Helpers;
using CalriMex.Models;
using CalriMex.Services;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(CalriMex.Droid.Services.RestService))]
namespace CalriMex.Droid.Services
{
    public class RestService : IRestService
    {
        readonly HttpClient HttpClient = new HttpClient();

        public async Task<HttpResponseMessage> GetAsync(string url)
        {
            // The response is returned whatever its status code, so callers must check success
            // themselves.
            var response = await HttpClient.GetAsync(url);

            return response;
        }

        public async Task<HttpResponseMessage> PostAsync(string url, HttpContent content)
        {
            var response = await HttpClient.PostAsync(url, content);

            return response;
        }

        public async Task RegistrarAuditoria(string Msj)
        {
            // Falls back to 0 when no UserId has been stored in Preferences.
            var UserIdActivo = Preferences.Get("UserId", 0);

            var AudiObj = new Auditoria()
            {
                Accion = Msj,
                Fecha = DateTime.Now,
                TipoUsuario = TipoUsuarioEnum.Técnico, //  Tipo de usuario Técnico
                V_ID_USUARIO = UserIdActivo //  Id del usuario
            };

            // The record, stamped with device local time, is serialized to JSON content by
            // JsonHelper and posted; the response is not returned to the caller.
            StringContent Resultado = JsonHelper.Serializar(AudiObj);

            var response = await HttpClient.PostAsync(Urls.RegistrarAuditoria, Resultado);
        }
    }
}
