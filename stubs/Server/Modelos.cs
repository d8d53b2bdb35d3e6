// Stand-in for CalriMex's REST back end (the real one can't be had here).
// This file: the JSON shapes the server reads and answers. The property names are exactly those of
// the app's Models/*.cs (the app deserializes with Newtonsoft.Json), written here as the server's
// own small classes: the app's assemblies are not referenced. Below them, the shape of datos.json.
using System.Text.Json.Serialization;

namespace CalriMex.Server
{
    // ---- Lo que el app envía ----

    public class Login
    {
        public string Email { get; set; }
        public string Clave { get; set; }
        public bool Remember { get; set; }
        public string Dispositivo { get; set; }
    }

    public class ValidarCliente
    {
        public string TipoDoc { get; set; }
        public string NroDoc { get; set; }
        public string CodFinanciamiento { get; set; }
    }

    public class RegistrarDispositivo
    {
        public string NombreDispositivo { get; set; }
        public int IdUsuario { get; set; }
    }

    public class CambiarContrasena
    {
        public string Contrasena { get; set; }
        public string Email { get; set; }
    }

    public class Auditoria
    {
        public int IdAuditoria { get; set; }
        public string Accion { get; set; }
        public int V_ID_USUARIO { get; set; }
        public int TipoUsuario { get; set; }
        public DateTime? Fecha { get; set; }
    }

    // ---- Lo que el app recibe (y Usuario, que también envía al registrarse) ----

    public class Usuario
    {
        public int IdUsuario { get; set; }
        public int V_CODIGO_CLIENTE { get; set; }
        public string Email { get; set; }
        public string Clave { get; set; }
        public int Perfil { get; set; }
        public bool Estado { get; set; }
        public string Nombres { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
        public string TipoDocumento { get; set; }
        public string NroDocumento { get; set; }
        public string Dispositivo { get; set; }
        public DateTime FechaAfiliacion { get; set; }
        public bool Bloqueado { get; set; }
        public int? IntentosFallidos { get; set; }
        public string FechaAFiliacionString { get; set; }
        public string Telefono { get; set; }
    }

    public class ValidarDispositivo
    {
        public string CodigoValidacion { get; set; }
        public int IdCliente { get; set; }
        public int IdUsuario { get; set; }
    }

    public class ParametroValor
    {
        public int IdParametroValor { get; set; }
        public int? CodigoTabla { get; set; }
        public string ValorParametro { get; set; }
        public string Descripcion { get; set; }
        public bool Estado { get; set; }
        public int V_ID_PARAMETRO { get; set; }
    }

    public class Parametros
    {
        public int MinutosTokenNuevoDisposito { get; set; }
        public int MinutosTokenRecuperarContraseñaMovil { get; set; }
        public int MinutosInactividadMovil { get; set; }
        public int CuotasAtradas { get; set; }
        public int MaximoDiasSimulacion { get; set; }
        public string NumeroSoporte { get; set; }
        public int MinutosTokenRecuperarContraseñaWeb { get; set; }
        public int MinutosInactividadWeb { get; set; }
        public List<ParametroValor> TiposDeDocumentos { get; set; }
    }

    public class Cliente
    {
        public int CodigoCliente { get; set; }
        public string Email { get; set; }
        public int NPersona { get; set; }
        public string TipoDocumento { get; set; }
        public string NDocumento { get; set; }
        public string Nombres { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
    }

    public class Fondo
    {
        public string CodigoFondo { get; set; }
        public string NombreFondo { get; set; }
    }

    public class Asesor
    {
        public string CodigoAsesor { get; set; }
        public string Nombres { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
        public string TipoTel { get; set; }
        public string Numero { get; set; }
        public string Anexo { get; set; }
    }

    public class Financiamiento
    {
        public string CodigoFinanciamiento { get; set; }
        public string V_CODIGO_FONDO { get; set; }
        public Fondo Fondo { get; set; }
        public int V_CODIGO_CLIENTE { get; set; }
        public Cliente Cliente { get; set; }
        public string V_CODIGO_ASESOR { get; set; }
        public Asesor Asesor { get; set; }
        public decimal MontoFinanciamiento { get; set; }
        public int CuotasPagadas { get; set; }
        public int CuotasAtrasadas { get; set; }
        public int CuotasTotales { get; set; }
        public string PosicionDeuda { get; set; }
        public decimal TotalDedua { get; set; }
        public decimal SaldoCapital { get; set; }
        public decimal TasaInteres { get; set; }
        public decimal DeudaAtrasada { get; set; }
        public DateTime? FechaVencimiento { get; set; }
        public decimal ProximoPago { get; set; }
        public decimal Mora { get; set; }
        public DateTime FechaAnterior { get; set; }
        public decimal TotalPagado { get; set; }
        public string FlagCalc8515 { get; set; }
        public decimal TasaMora { get; set; }
        public decimal DeudaMora { get; set; }
        public DateTime FechaGene { get; set; }
        public decimal DobleCuota { get; set; }
        public string Cmoneda { get; set; }
        public string Simbolo { get; set; }
        public DateTime FechaCierre { get; set; }
    }

    public class Cronograma
    {
        public int IdCronograma { get; set; }
        public string V_CODIGO_FINANCIAMIENTO { get; set; }
        public string CodigoFondo { get; set; }
        public int Movimiento { get; set; }
        public string NroCuota { get; set; }
        public DateTime FechaPago { get; set; }
        public decimal Capital { get; set; }
        public decimal Interes { get; set; }
        public decimal Cuota { get; set; }
        public decimal SaldoTotal { get; set; }
        public string Simbolo { get; set; }
    }

    public class EstadoCuenta
    {
        public int IdEstadoCuenta { get; set; }
        public string V_CODIGO_FINANCIAMIENTO { get; set; }
        public string CodigoFondo { get; set; }
        public int? Movimiento { get; set; }
        public int? NroCuota { get; set; }
        public DateTime FechaOperacion { get; set; }
        public string Descripcion { get; set; }
        public decimal MontoAbono { get; set; }
        public decimal MontoCargo { get; set; }
        public decimal MontoSaldo { get; set; }
        public string TipoMovimiento { get; set; }
        public string Cmoneda { get; set; }
        public string Simbolo { get; set; }
        public DateTime FechaCierre { get; set; }
    }

    public class EstadoCuentaAnios
    {
        public List<EstadoCuenta> Lista { get; set; }
        public List<int> Anios { get; set; }
    }

    public class CalculosSimulador
    {
        public decimal SaldoCapital { get; set; }
        public decimal? Intereses { get; set; }
    }

    // ---- datos.json: fechas dadas en meses (y días) desde el día en que arranca el servidor ----

    public class DatosArchivo
    {
        public int IntentosFallidosMaximos { get; set; }
        public Parametros Parametros { get; set; }
        public List<Fondo> Fondos { get; set; }
        public List<Asesor> Asesores { get; set; }
        public List<Cliente> Clientes { get; set; }
        public List<UsuarioDatos> Usuarios { get; set; }
        public List<FinanciamientoDatos> Financiamientos { get; set; }
    }

    public class UsuarioDatos
    {
        public int IdUsuario { get; set; }
        public int CodigoCliente { get; set; }
        public string Email { get; set; }
        public string Clave { get; set; }
        public string Telefono { get; set; }
        public bool Estado { get; set; }
        public bool Bloqueado { get; set; }
        public int IntentosFallidos { get; set; }
        public int MesAfiliacion { get; set; }
        public List<string> Dispositivos { get; set; } = new List<string>();

        [JsonIgnore]
        public DateTime FechaAfiliacion { get; set; }
    }

    public class FinanciamientoDatos
    {
        public string CodigoFinanciamiento { get; set; }
        public int CodigoCliente { get; set; }
        public string CodigoFondo { get; set; }
        public string CodigoAsesor { get; set; }
        public decimal MontoFinanciamiento { get; set; }
        public decimal TasaInteres { get; set; }
        public decimal TasaMora { get; set; }
        public string FlagCalc8515 { get; set; }
        public decimal DobleCuota { get; set; }
        // Desembolso y cuotas: meses desde hoy, más DiasDesfase días (el día de pago del mes).
        public int MesDesembolso { get; set; }
        public int DiasDesfase { get; set; }
        public List<CuotaDatos> Cuotas { get; set; }

        [JsonIgnore]
        public DateTime FechaDesembolso { get; set; }
    }

    public class CuotaDatos
    {
        public int Mes { get; set; }
        public decimal Capital { get; set; }
        public decimal Interes { get; set; }
        public bool Pagada { get; set; }

        [JsonIgnore]
        public int Numero { get; set; }
        [JsonIgnore]
        public DateTime FechaPago { get; set; }
        [JsonIgnore]
        public decimal SaldoTotal { get; set; }
        [JsonIgnore]
        public decimal Cuota => Capital + Interes;
    }
}
