/*
 * Contract for HTTP GET and POST returning the raw response, plus audit message logging.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CalriMex.Services
{
    public interface IRestService
    {
        Task<HttpResponseMessage> GetAsync(string url);

        Task<HttpResponseMessage> PostAsync(string url, HttpContent content);

        Task RegistrarAuditoria(String Msj);
    }
}
