/*
 * Extension method that serializes any object to JSON and wraps it in a UTF-8 StringContent with
 * the application/json media type, ready to send as an HTTP request body.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;

namespace CalriMex.Helpers
{
    public static class JsonHelper
    {
        public static StringContent Serializar(this object entidad)
        {
            return new StringContent(JsonConvert.SerializeObject(entidad), Encoding.UTF8, "application/json");
        }
    }
}
