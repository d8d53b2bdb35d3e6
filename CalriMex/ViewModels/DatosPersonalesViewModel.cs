/*
 * Registers a user account for a client found earlier. The constructor copies the names, document
 * and client code of the Cliente stored in the session under "ExisteCliente" into NuevoUsuario,
 * and Registrarse completes that object and posts it. The constructor dereferences the client
 * directly, so it must be stored before this view model is built.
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
    public class DatosPersonalesViewModel : BaseViewModel
    {
        private string _password;
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref this._password, value, nameof(Password)); }
        }

        private string _confirmPassword;
        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set { SetProperty(ref this._confirmPassword, value, nameof(ConfirmPassword)); }
        }

        private Usuario _nuevoUsuario = new Usuario();
        public Usuario NuevoUsuario
        {
            get { return _nuevoUsuario; }
            set { SetProperty(ref this._nuevoUsuario, value, nameof(NuevoUsuario)); }
        }

        private readonly IRestService rest;
        public DatosPersonalesViewModel()
        {
            rest = DependencyService.Get<IRestService>();

            var cliente = SesionHelper.GetObject<Cliente>("ExisteCliente");
            NuevoUsuario = new Usuario
            {
                Nombres = cliente.Nombres,
                ApellidoMaterno = cliente.ApellidoMaterno,
                ApellidoPaterno = cliente.ApellidoPaterno,
                NroDocumento = cliente.NDocumento,
                TipoDocumento = cliente.TipoDocumento,
                V_CODIGO_CLIENTE = cliente.CodigoCliente,
            };

        }

        public async Task<bool> Registrarse()
        {
            try
            {
                // Just before sending, the password is run through EncryptKey, the affiliation
                // date is set to today's local date at midnight, and the device name is taken from
                // Preferences "AppId", which is empty if never stored.
                NuevoUsuario.Clave = _password.EncryptKey();
                NuevoUsuario.FechaAfiliacion = DateTime.Today;
                NuevoUsuario.Dispositivo = Preferences.Get("AppId", string.Empty);

                var postBody = _nuevoUsuario.Serializar();
                var resp = await rest.PostAsync(Urls.RegistrarUsuarioCliente, postBody);
                // 200 gives true. 409 stores Mensajes.EmailTelf under "ErrorMsg", and any other
                // status stores Mensajes.ErrorRegistro; both return false.
                if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    return true;
                }
                else if (resp.StatusCode.Equals(System.Net.HttpStatusCode.Conflict))
                {
                    SesionHelper.SetObject("ErrorMsg", Mensajes.EmailTelf);
                    return false;
                }
                else
                {
                    SesionHelper.SetObject("ErrorMsg", Mensajes.ErrorRegistro);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // An exception returns false without writing "ErrorMsg", so the session keeps
                // whatever message was there before.
                Console.WriteLine(ex.Message);
                return false;
            }

        }
    }

}
