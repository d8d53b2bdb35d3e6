/*
 * Backs the password recovery code screen. RenovarCodigo asks the server for a fresh code for the
 * email stored in the session under "CorreoValidar", saves it in Preferences and stamps
 * "CodeValTime". ValidarCodigo later checks that stamp against the configured lifetime and
 * compares the typed code with the saved one. Both methods report failure by writing a message to
 * the session key "ErrorMsg" and returning false.
 */
using CalriMex.Helpers;
using CalriMex.Infrastructure;
using CalriMex.Models;
using CalriMex.Services;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CalriMex.ViewModels
{
    public class ValidarRecuperarContrasenaViewModel : BaseViewModel
    {
        private readonly IRestService rest;

        private string _validationCode;
        public string ValidationCode
        {
            get => _validationCode;
            set { SetProperty(ref _validationCode, value); }
        }

        public ValidarRecuperarContrasenaViewModel()
        {
            rest = DependencyService.Get<IRestService>();
        }
        public bool ValidarCodigo()
        {
            var codeValTime = SesionHelper.GetObject<DateTime>("CodeValTime");
            // Elapsed time since the code was issued. With a lifetime of 10 minutes, a code issued
            // at 12:00 is rejected at 12:11. At exactly 12:10 it still passes, because 10 is not
            // greater than 10.
            var time = DateTime.Now.Subtract(codeValTime);
            var parametros = SesionHelper.GetObject<Parametros>("Parametros");
            if (time.TotalMinutes > parametros.MinutosTokenRecuperarContraseñaMovil)
            {
                SesionHelper.SetObject("ErrorMsg", Mensajes.CodigoExpiro);
                return false;
            }

            var code = Preferences.Get("ValidationCode", string.Empty);
            // Ordinal, case-sensitive comparison, so "ab12" does not match "AB12".
            if (ValidationCode.Equals(code))
            {
                return true;
            }
            else
            {
                SesionHelper.SetObject("ErrorMsg", Mensajes.CodigoInvalido);
                return false;
            }
        }

        public async Task<bool> RenovarCodigo()
        {
            var email = SesionHelper.GetObject("CorreoValidar", string.Empty);
            // The email is URL-escaped, and a missing email is sent as an empty value.
            var rsp = await rest.GetAsync(Urls.RenovarToken+"?email="+Uri.EscapeDataString(email ?? string.Empty));
            if (rsp.StatusCode.Equals(HttpStatusCode.OK))
            {
                // The response body itself becomes the expected code, and the timestamp restarts
                // so the lifetime counts from now.
                Preferences.Set("ValidationCode", await rsp.Content.ReadAsStringAsync());
                SesionHelper.SetObject("CodeValTime", DateTime.Now);
                return true;
            }
            // On any other status, the body text becomes the error message.
            var msg = await rsp.Content.ReadAsStringAsync();
            SesionHelper.SetObject("ErrorMsg", msg);
            return false;
        }
    }
}
