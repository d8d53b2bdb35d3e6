/*
 * Confirms a new device with a validation code. RenovarCodigo asks the server for a code for the
 * email in the session under "CorreoValidar", keeps it in Preferences under "ValidationCode" and
 * stamps "CodeValTime" in the session. Registrar then checks the code's age and value and posts
 * the device name and user id. Each path sets IsBusy before its work and clears it before
 * returning; neither method catches exceptions.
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
    public class DispositivoDesconocidoViewModel : BaseViewModel
    {
        private readonly IRestService rest;

        private RegistrarDispositivo _registrarDispositivo;
        public RegistrarDispositivo RegistrarDispositivo
        {
            get { return _registrarDispositivo; }
            set { SetProperty(ref this._registrarDispositivo, value, nameof(RegistrarDispositivo)); }
        }

        private string _validationCode;
        public string ValidationCode
        {
            get { return _validationCode; }
            set { SetProperty(ref this._validationCode, value, nameof(ValidationCode)); }
        }

        public DispositivoDesconocidoViewModel()
        {
            this.rest = DependencyService.Get<IRestService>();
        }

        public async Task<bool> Registrar()
        {
            this.IsBusy = true;

            // Age check example: a code stamped at 10:00 and entered at 10:07 is 7 minutes old.
            // With MinutosTokenNuevoDisposito at 5 it has expired, while exactly 5 minutes still
            // passes because the test is strictly greater.
            var codeValTime = SesionHelper.GetObject<DateTime>("CodeValTime");
            var diff = DateTime.Now - codeValTime;
            var totalMinutes = diff.TotalMinutes;

            var _parametros = SesionHelper.GetObject<Parametros>("Parametros");
            if (totalMinutes > _parametros.MinutosTokenNuevoDisposito)
            {
                SesionHelper.SetObject("ErrorMsg", Mensajes.CodigoExpiro);
                IsBusy = false;
                return false;
            }

            var tokenSaved = Preferences.Get("ValidationCode", string.Empty);
            // An ordinal, case-sensitive comparison against the code saved by RenovarCodigo or an
            // earlier step; a null ValidationCode throws here.
            if (ValidationCode.Equals(tokenSaved))
            {
                // IdUsuario defaults to 0 when Preferences has no "UserId".
                this.RegistrarDispositivo = new RegistrarDispositivo
                {
                    NombreDispositivo = Preferences.Get("AppId", string.Empty),
                    IdUsuario = Preferences.Get("UserId", 0),

                };

                var postBody = _registrarDispositivo.Serializar();
                var resp = await rest.PostAsync(Urls.RegistrarDispositivoDesconocido, postBody);
                if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    // On success, the saved code, the email and the timestamp are cleared and the
                    // session is marked logged in.
                    Preferences.Set("ValidationCode", string.Empty);
                    SesionHelper.SetObject("CorreoValidar", string.Empty);
                    SesionHelper.SetObject("CodeValTime", string.Empty);

                    SesionHelper.SetObject("IsLoggedIn", true);

                    
                    IsBusy = false;
                    
                    return true;
                }
                else
                {
                    // A non-200 reply returns false without writing "ErrorMsg".
                    IsBusy = false;
                    return false;
                }
            }
            else
            {
                SesionHelper.SetObject("ErrorMsg", Mensajes.CodigoInvalido);
                IsBusy = false;
                return false;
            }
        }

        public async Task<bool> RenovarCodigo()
        {
            this.IsBusy = true;

            var emailValidacion = SesionHelper.GetObject("CorreoValidar", string.Empty);

            // The email is escaped for the query string; a null email is sent as empty.
            var resp = await this.rest.GetAsync(Urls.RenovarToken + "?email=" + Uri.EscapeDataString(emailValidacion ?? string.Empty));
            if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
            {
                var token = await resp.Content.ReadAsStringAsync();

                // The response body is stored as the code exactly as it comes, and the new
                // timestamp restarts the age window that Registrar checks.
                Preferences.Set("ValidationCode", token);
                SesionHelper.SetObject("CodeValTime", DateTime.Now);

                this.IsBusy = false;

                return true;
            }
            else
            {
                var respContent = await resp.Content.ReadAsStringAsync();
                SesionHelper.SetObject("ErrorMsg", respContent);
                this.IsBusy = false;
                return false;
            }
        }
    }
}
