/*
 * Requests a password-recovery code for the entered email and stores what the later validation
 * step needs. SolicitarClave returns true on success and false otherwise, and on failure it leaves
 * the reason in the session under "ErrorMsg".
 */
using CalriMex.Helpers;
using CalriMex.Services;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace CalriMex.ViewModels
{
    public class RecuperarContrasenaViewModel : BaseViewModel
    {
        private IRestService rest;

        public RecuperarContrasenaViewModel()
        {
            rest = DependencyService.Get<IRestService>();
        }

        private string _email;
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }


        public async Task<bool> SolicitarClave()
        {
            var result = await rest.GetAsync(Urls.RenovarToken + "?email=" + Uri.EscapeDataString(_email ?? string.Empty));
            
            if (result.StatusCode.Equals(HttpStatusCode.OK))
            {
                // The whole response body is taken as the validation code, replacing whatever the
                // login flow stored under the same key.
                Preferences.Set("ValidationCode", await result.Content.ReadAsStringAsync());
                SesionHelper.SetObject("CorreoValidar", _email);
                SesionHelper.SetObject("CodeValTime", DateTime.Now);
                return true;
            }
            else if (result.StatusCode.Equals(HttpStatusCode.NotFound))
            {
                // A 404 gets a fixed message instead of the response body.
                SesionHelper.SetObject("ErrorMsg", "El correo que ingreso no pertenece a ningun usuario");
                return false;
            }
            else
            {
                // For any other status, the server's body text becomes the error message shown to
                // the user.
                string error = await result.Content.ReadAsStringAsync();
                SesionHelper.SetObject("ErrorMsg", error);
                
                return false;
            }
        }
    }
}
