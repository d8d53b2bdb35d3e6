/*
 * Changes a password. The view binds NewPass and ConfirmNewPass, and CambiarContrasena runs
 * NewPass through EncryptKey and sends it to the change-password endpoint with the email kept in
 * the session under "CorreoValidar". It returns true only on HTTP 200. On any other status or on
 * an exception it returns false and leaves the server's response body or the exception message in
 * the session under "ErrorMsg" for the caller to show.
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
    public class CambiarContrasenaViewModel : BaseViewModel
    {
        private readonly IRestService rest;
        private string _newPass;
        public string NewPass
        {
            get { return _newPass; }
            set
            {
                SetProperty(ref this._newPass, value, nameof(NewPass));
            }
        }
        private string _confirmNewPass;
        public string ConfirmNewPass
        {
            get { return _confirmNewPass; }
            set
            {
                SetProperty(ref this._confirmNewPass, value, nameof(ConfirmNewPass));
            }
        }
        public CambiarContrasenaViewModel()
        {
            rest = DependencyService.Get<IRestService>();
        }
        public async Task<bool> CambiarContrasena()
        {
            try
            {
                // Reads an email stored by an earlier step; an empty string is the default when
                // none was stored.
                var email = SesionHelper.GetObject("CorreoValidar", string.Empty);

                var cambiarContrasena = new CambiarContrasena
                {
                    Contrasena = NewPass.EncryptKey(),
                    Email = email
                };

                var postBody = cambiarContrasena.Serializar();


                var resp = await rest.PostAsync(Urls.CambiarContrasena, postBody);
                // Only 200 counts as success; any other status, other 2xx codes included, takes
                // the error path.
                if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    return true;
                }
                else
                {
                    var respContent = await resp.Content.ReadAsStringAsync();
                    SesionHelper.SetObject("ErrorMsg", respContent);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                SesionHelper.SetObject("ErrorMsg", ex.Message);
                return false;
            }

        }
    }

}
