/*
 * Authenticates a user against the REST login endpoint and records the outcome in Preferences and
 * SesionHelper for later screens. Constructing the view model resets those keys, so each login
 * screen starts from a logged-out state. LoginUsuario encrypts the password, adds the device id
 * from "AppId", posts the Login object, and maps the HTTP status to a Constantes result code that
 * the caller uses to choose the next step. A 404 means the device is not yet recognised. Its
 * response carries a validation code and ids, which are saved together with the email and the time
 * the code was issued.
 */
using Newtonsoft.Json;
using CalriMex.Helpers;
using CalriMex.Models;
using CalriMex.Services;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CalriMex.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        private Usuario _usuario = new Usuario();
        public Usuario Usuario
        {
            get { return _usuario; }
            set { SetProperty(ref _usuario, value); }
        }

        private Login _login = new Login();
        public Login Login
        {
            get { return _login; }
            set { SetProperty(ref _login, value); }
        }

        /// <summary>
        /// Kept apart from Login, so the clear text reaches Login.Clave only after it has been
        /// encrypted in LoginUsuario.
        /// </summary>
        private string _password;
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        private readonly IRestService rest;
        public LoginViewModel()
        {
            rest = DependencyService.Get<IRestService>();

            // Clearing these keys means a user or client id from an earlier session is not picked
            // up by other view models such as FinanciamientosViewModel.
            Preferences.Set("ValidationCode", string.Empty);
            Preferences.Set("UserId", 0);
            Preferences.Set("CodigoCliente", 0);

            SesionHelper.SetObject("CodeValTime", string.Empty);
            SesionHelper.SetObject("CorreoValidar", string.Empty);
            SesionHelper.SetObject("SelectedFinanciamiento", string.Empty);
            SesionHelper.SetObject("IsLoggedIn", false);
            SesionHelper.SetObject("MostrarMensaje", true);
        }

        public async Task<int> LoginUsuario()
        {
            // Overwrites Clave on every call, so a retry encrypts whatever Password holds at that
            // moment.
            Login.Clave = Encrypt.EncryptKey(_password);
            Login.Dispositivo = Preferences.Get("AppId", string.Empty);

            var serializeObj = JsonHelper.Serializar(_login);
            var response = await rest.PostAsync(Urls.Login, serializeObj);

            if (response.StatusCode.Equals(HttpStatusCode.OK))
            {
                Usuario us = JsonConvert.DeserializeObject<Usuario>(await response.Content.ReadAsStringAsync());
                // A 200 with Estado false is reported as inactive and sets neither IsLoggedIn nor
                // the ids.
                if (us.Estado)
                {
                    SesionHelper.SetObject("IsLoggedIn", true);
                    Preferences.Set("UserId", us.IdUsuario);
                    Preferences.Set("CodigoCliente", us.V_CODIGO_CLIENTE);
                    return Constantes.UsuarioActivo;
                }
                else
                {
                    return Constantes.UsuarioInactivo;
                }
            }
            else if (response.StatusCode.Equals(HttpStatusCode.NotFound))
            {
                // On 404 the body is read as a ValidarDispositivo instead of a Usuario.
                ValidarDispositivo ds = JsonConvert.DeserializeObject<ValidarDispositivo>(await response.Content.ReadAsStringAsync());
                Preferences.Set("ValidationCode", ds.CodigoValidacion);
                Preferences.Set("UserId", ds.IdUsuario);
                Preferences.Set("CodigoCliente", ds.IdCliente);
                SesionHelper.SetObject("CorreoValidar", Login.Email);
                // Records when the code was issued, stored beside the email under separate session
                // keys.
                SesionHelper.SetObject("CodeValTime", DateTime.Now);
                return Constantes.UsuarioDispositivoNoEncontrado;
            }
            else if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
            {
                // Unauthorized and any status not listed here both return UsuarioNoEcontrado, so
                // the caller cannot tell these cases apart.
                return Constantes.UsuarioNoEcontrado;
            }
            else if (response.StatusCode.Equals(HttpStatusCode.Conflict))
            {
                return Constantes.UsuarioBloqueado;
            }
            else
            {
                return Constantes.UsuarioNoEcontrado;
            }
        }
    }
}
