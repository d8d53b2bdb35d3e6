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
                var email = SesionHelper.GetObject("CorreoValidar", string.Empty);

                var cambiarContrasena = new CambiarContrasena
                {
                    Contrasena = NewPass.EncryptKey(),
                    Email = email
                };

                var postBody = cambiarContrasena.Serializar();


                var resp = await rest.PostAsync(Urls.CambiarContrasena, postBody);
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
namespace CalriMex.ViewModels
{
    public class CronogramaViewModel : BaseViewModel
    {
        private readonly IRestService rest;
        private readonly IPDFService pdfService;
        private bool _verMensaje;
        public bool VerMensaje
        {
            get { return _verMensaje; }
            set { SetProperty(ref this._verMensaje, value, nameof(VerMensaje)); }
        }

        private bool _verBoton;
        public bool VerBoton
        {
            get { return _verBoton; }
            set { SetProperty(ref this._verBoton, value, nameof(VerBoton)); }
        }

        private ObservableCollection<Cronograma> _listaCronograma;
        public ObservableCollection<Cronograma> ListaCronograma
        {
            get { return _listaCronograma; }
            set { SetProperty(ref this._listaCronograma, value, nameof(ListaCronograma)); }
        }

        private ObservableCollection<Cronograma> _listaCronogramaUltCuota;
        public ObservableCollection<Cronograma> ListaCronogramaUltCuota
        {
            get { return _listaCronogramaUltCuota; }
            set { SetProperty(ref this._listaCronogramaUltCuota, value, nameof(ListaCronogramaUltCuota)); }
        }

        private Financiamiento _financiamiento;
        public Financiamiento Financiamiento
        {
            get { return _financiamiento; }
            set { SetProperty(ref this._financiamiento, value, nameof(Financiamiento)); }
        }

        public CronogramaViewModel()
        {
            this.rest = DependencyService.Get<IRestService>();
            this.pdfService = DependencyService.Get<IPDFService>();

            Financiamiento = SesionHelper.GetObject<Financiamiento>("SelectedFinanciamiento");

            CargarCronograma();
            CargarCronogramaUltCuota();
        }

        private async void CargarCronograma()
        {
            try
            {
                var codFinanciamiento = _financiamiento.CodigoFinanciamiento;
                var resp = await rest.GetAsync(Helpers.Urls.ObtenerCronograma + codFinanciamiento);
                if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    var respContent = await resp.Content.ReadAsStringAsync();
                    this.ListaCronograma = JsonConvert.DeserializeObject<ObservableCollection<Cronograma>>(respContent);
                    var i = 0;
                    foreach (var crono in ListaCronograma)
                    {
                        if (i == 0)
                        {
                            crono.ColorFondo = "#003660";
                            crono.ColorCirculo = "circulo_blanco.png";
                            crono.ColorLetras = "White";
                            crono.ColorLetrasCirculo = "#003660";
                            crono.Simbolo = _financiamiento.Simbolo;
                            i = 1;
                        }
                        else
                        {
                            crono.ColorFondo = "#EAEBED";
                            crono.ColorCirculo = "circulo_azul_para_fondos.png";
                            crono.ColorLetras = "Black";
                            crono.ColorLetrasCirculo = "White";
                            crono.Simbolo = _financiamiento.Simbolo;
                        }
                    }

                    if (_listaCronograma.Count == 0)
                    {
                        VerMensaje = true;
                        VerBoton = false;
                    }
                    else
                    {
                        VerMensaje = false;
                        VerBoton = true;
                    }

                    SesionHelper.SetObject("ListaCronograma", ListaCronograma);
                }

                await rest.RegistrarAuditoria(Mensajes.CronogramaPagos);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private async void CargarCronogramaUltCuota()
        {
            try
            {
                var codFinanciamiento = _financiamiento.CodigoFinanciamiento;
                var resp = await rest.GetAsync(Helpers.Urls.ObtenerCronogramaUltCuota + codFinanciamiento);
                if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    var respContent = await resp.Content.ReadAsStringAsync();
                    this.ListaCronogramaUltCuota = JsonConvert.DeserializeObject<ObservableCollection<Cronograma>>(respContent);
                    var i = 0;
                    foreach (var crono in ListaCronogramaUltCuota)
                    {
                        if (i == 0)
                        {
                            crono.ColorFondo = "#003660";
                            crono.ColorCirculo = "circulo_blanco.png";
                            crono.ColorLetras = "White";
                            crono.ColorLetrasCirculo = "#003660";
                            i = 1;
                        }
                        else
                        {
                            crono.ColorFondo = "#EAEBED";
                            crono.ColorCirculo = "circulo_azul_para_fondos.png";
                            crono.ColorLetras = "Black";
                            crono.ColorLetrasCirculo = "White";
                        }
                    }

                    if (_listaCronogramaUltCuota.Count == 0)
                    {
                        VerMensaje = true;
                        VerBoton = false;
                    }
                    else
                    {
                        VerMensaje = false;
                        VerBoton = true;
                    }

                    SesionHelper.SetObject("ListaCronogramaUltCuota", ListaCronogramaUltCuota);
                }

                await rest.RegistrarAuditoria(Mensajes.UltCuotaCronograma);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public async Task GenerarPDF()
        {
            Financiamiento Financiamiento = SesionHelper.GetObject<Financiamiento>("SelectedFinanciamiento");
            byte[] imageData = null;
            if (Financiamiento.V_CODIGO_FONDO == "0001")
            {
                imageData = ImageDataFromResource("CalriMex.Logos.LOGO_FONDO_CAPITAL_EMPRENDEDOR1.png");
            }
            else if (Financiamiento.V_CODIGO_FONDO == "0002")
            {
                imageData = ImageDataFromResource("CalriMex.Logos.LOGO_FONDO_POPULAR_RENTA_MIXTA3.png");
            }
            else if (Financiamiento.V_CODIGO_FONDO == "0003")
            {
                imageData = ImageDataFromResource("CalriMex.Logos.LOGO_FONDO_MYPE_TCHN_ICON.png");
            }
            else if (Financiamiento.V_CODIGO_FONDO == "0004")
            {
                imageData = ImageDataFromResource("CalriMex.Logos.LOGO_FONDO_EJEMPLO_CUATRO.png");
            }

            var resp = await rest.GetAsync(Urls.ObtenerCronogramaPDF + Financiamiento.CodigoFinanciamiento);
            if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
            {
                var respContent = await resp.Content.ReadAsStringAsync();
                var listaCronograma = JsonConvert.DeserializeObject<ObservableCollection<Cronograma>>(respContent);

                var context = Android.App.Application.Context;
                pdfService.CreatePdfCronogramaPagos2(context, Financiamiento, listaCronograma, imageData);

                await rest.RegistrarAuditoria(Mensajes.PDFCronogramaPagos);
            }
        }

        private byte[] ImageDataFromResource(string resource)
        {
            var assembly = GetType().GetTypeInfo().Assembly;

            byte[] data = null;
            using (Stream stream = assembly.GetManifestResourceStream(resource))
            {
                if (stream != null)
                {
                    int streamLength = (int)stream.Length;
                    data = new byte[streamLength];
                    stream.Read(data, 0, streamLength);
                }
            }

            return data;
        }
    }

}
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
                NuevoUsuario.Clave = _password.EncryptKey();
                NuevoUsuario.FechaAfiliacion = DateTime.Today;
                NuevoUsuario.Dispositivo = Preferences.Get("AppId", string.Empty);

                var postBody = _nuevoUsuario.Serializar();
                var resp = await rest.PostAsync(Urls.RegistrarUsuarioCliente, postBody);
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
                Console.WriteLine(ex.Message);
                return false;
            }

        }
    }

}
namespace CalriMex.ViewModels
{
    public class DetalleFinanciamientoViewModel : BaseViewModel
    {
        private Financiamiento _financiamiento;
        public Financiamiento Financiamiento
        {
            get { return _financiamiento; }
            set { SetProperty(ref this._financiamiento, value, nameof(Financiamiento)); }
        }

        public DetalleFinanciamientoViewModel()
        {
            Financiamiento = SesionHelper.GetObject<Financiamiento>("SelectedFinanciamiento");
            Financiamiento.TasaInteres = Financiamiento.TasaInteres * 100;

            this.RegistrarAuditoria();
        }

        private async void RegistrarAuditoria()
        {
            try
            {
                var rest = DependencyService.Get<IRestService>();
                await rest.RegistrarAuditoria(Mensajes.DetalleFinanciamiento);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }

}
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
            if (ValidationCode.Equals(tokenSaved))
            {
                this.RegistrarDispositivo = new RegistrarDispositivo
                {
                    NombreDispositivo = Preferences.Get("AppId", string.Empty),
                    IdUsuario = Preferences.Get("UserId", 0),

                };

                var postBody = _registrarDispositivo.Serializar();
                var resp = await rest.PostAsync(Urls.RegistrarDispositivoDesconocido, postBody);
                if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    Preferences.Set("ValidationCode", string.Empty);
                    SesionHelper.SetObject("CorreoValidar", string.Empty);
                    SesionHelper.SetObject("CodeValTime", string.Empty);

                    SesionHelper.SetObject("IsLoggedIn", true);

                    
                    IsBusy = false;
                    
                    return true;
                }
                else
                {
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

            var resp = await this.rest.GetAsync(Urls.RenovarToken + "?email=" + Uri.EscapeDataString(emailValidacion ?? string.Empty));
            if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
            {
                var token = await resp.Content.ReadAsStringAsync();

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
namespace CalriMex.ViewModels
{
    public class EstadoCuentaViewModel:BaseViewModel
    {
        private readonly IRestService rest;
        private readonly IPDFService pdfService;

        private Financiamiento _financiamiento;
        public Financiamiento Financiamiento
        {
            get { return _financiamiento; }
            set { SetProperty(ref this._financiamiento, value, nameof(Financiamiento)); }
        }

        private ObservableCollection<EstadoCuenta> _listaEstadoCuentas;
        public ObservableCollection<EstadoCuenta> ListaEstadoCuentas
        {
            get { return _listaEstadoCuentas; }
            set { SetProperty(ref this._listaEstadoCuentas, value, nameof(ListaEstadoCuentas)); }
        }

        private ParametroValor _selectedTipoMes = new ParametroValor();
        public ParametroValor SelectedTipoMes
        {
            get { return _selectedTipoMes; }
            set { SetProperty(ref this._selectedTipoMes, value, nameof(SelectedTipoMes)); }
        }

        private ParametroValor _selectedAnio = new ParametroValor();
        public ParametroValor SelectedAnio
        {
            get { return _selectedAnio; }
            set { SetProperty(ref this._selectedAnio, value, nameof(SelectedAnio)); }
        }

        public List<ParametroValor> ListaMeses { get; set; }
        private List<ParametroValor> _listaAnios;
        public List<ParametroValor> ListaAnio
        {
            get { return _listaAnios; }
            set { SetProperty(ref this._listaAnios, value, nameof(ListaAnio)); }
        }

        public ICommand GoToSeleccionAnio { get; set; }

        private bool _verMensaje;
        public bool VerMensaje
        {
            get { return _verMensaje; }
            set { SetProperty(ref this._verMensaje, value, nameof(VerMensaje)); }
        }

        private bool _verBoton;
        public bool VerBoton
        {
            get { return _verBoton; }
            set { SetProperty(ref this._verBoton, value, nameof(VerBoton)); }
        }

        public EstadoCuentaViewModel()
        {
            rest = DependencyService.Get<IRestService>();
            pdfService = DependencyService.Get<IPDFService>();
            
            CargarEstadoCuenta();

            var meses = Utilitario.listarMeses();
            ListaMeses = meses;

            this.GoToSeleccionAnio = new Command(this.SeleccionoAnio);
        }

        private async void CargarEstadoCuenta()
        {
            try
            {
                Financiamiento = SesionHelper.GetObject<Financiamiento>("SelectedFinanciamiento");

                var codFinanciamiento = Financiamiento.CodigoFinanciamiento;
                var urlActual = Urls.ObtenerEstadoCuenta
                    .Replace("#Codigo", codFinanciamiento)
                    .Replace("#Mes", "0")
                    .Replace("#Anio", "0");
                var resp = await rest.GetAsync(urlActual);
                if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    var respContent = await resp.Content.ReadAsStringAsync();
                    var estadoCuentaAnio = JsonConvert.DeserializeObject<EstadoCuentaAnios>(respContent);
                    this.ListaEstadoCuentas = estadoCuentaAnio.Lista;
                    this.ListaAnio = Utilitario.ListarAnios(estadoCuentaAnio.Anios);

                    if (_listaEstadoCuentas.Count == 0)
                    {
                        VerMensaje = true;
                        VerBoton = false;
                    }
                    else
                    {
                        VerMensaje = false;
                        VerBoton = true;
                    }
                }

                await rest.RegistrarAuditoria(Mensajes.EstadoCuenta);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public async void SeleccionoMes()
        {
            await this.BuscarPersonalizada();
        }

        public async void SeleccionoAnio()
        {
            await this.BuscarPersonalizada();
        }

        private async Task BuscarPersonalizada()
        {
            var idMes = 0;
            var idAnio = 0;
            if (this.SelectedTipoMes != null && this.SelectedTipoMes.IdParametroValor > 0)
            {
                idMes = this.SelectedTipoMes.IdParametroValor;
            }

            if (this.SelectedAnio != null && this.SelectedAnio.IdParametroValor > 0)
            {
                idAnio = this.SelectedAnio.IdParametroValor;
            }

            var urlPersonalizado = Urls.ObtenerEstadoCuenta
                .Replace("#Codigo", Financiamiento.CodigoFinanciamiento)
                .Replace("#Mes", idMes.ToString())
                .Replace("#Anio", idAnio.ToString());
            var resp = await this.rest.GetAsync(urlPersonalizado);
            if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
            {
                var respContent = await resp.Content.ReadAsStringAsync();
                var estadoCuentaAnio = JsonConvert.DeserializeObject<EstadoCuentaAnios>(respContent);
                this.ListaEstadoCuentas = estadoCuentaAnio.Lista;

                if (_listaEstadoCuentas.Count == 0)
                {
                    VerMensaje = true;
                    VerBoton = false;
                }
                else
                {
                    VerMensaje = false;
                    VerBoton = true;
                }
            }
        }

        public async Task GenerarPDF()
        {
            byte[] imageData = null;
            if (Financiamiento.V_CODIGO_FONDO == "0001")
            {
                imageData = ImageDataFromResource("CalriMex.Logos.LOGO_FONDO_CAPITAL_EMPRENDEDOR1.png");
            }
            else if (Financiamiento.V_CODIGO_FONDO == "0002")
            {
                imageData = ImageDataFromResource("CalriMex.Logos.LOGO_FONDO_POPULAR_RENTA_MIXTA3.png");
            }
            else if (Financiamiento.V_CODIGO_FONDO == "0003")
            {
                imageData = ImageDataFromResource("CalriMex.Logos.LOGO_FONDO_MYPE_TCHN_ICON.png");
            }
            else if (Financiamiento.V_CODIGO_FONDO == "0004")
            {
                imageData = ImageDataFromResource("CalriMex.Logos.LOGO_FONDO_EJEMPLO_CUATRO.png");
            }

            var resp = await rest.GetAsync(Urls.ObtenerEstadoCuentaPDF + Financiamiento.CodigoFinanciamiento);
            if (resp.StatusCode.Equals(System.Net.HttpStatusCode.OK))
            {
                var respContent = await resp.Content.ReadAsStringAsync();
                var listaEstadoCuenta = JsonConvert.DeserializeObject<ObservableCollection<EstadoCuenta>>(respContent);

                var context = Android.App.Application.Context;
                pdfService.CreatePdfEstadoCuenta2(context, Financiamiento, listaEstadoCuenta, imageData);

                await rest.RegistrarAuditoria(Mensajes.PDFEstadoCuenta);
            }
        }

        private byte[] ImageDataFromResource(string resource)
        {
            var assembly = GetType().GetTypeInfo().Assembly;

            byte[] data = null;
            using (Stream stream = assembly.GetManifestResourceStream(resource))
            {
                if (stream != null)
                {
                    int streamLength = (int)stream.Length;
                    data = new byte[streamLength];
                    stream.Read(data, 0, streamLength);
                }
            }

            return data;
        }
    }

}
