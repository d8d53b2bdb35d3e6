/*
 * Builds the web service endpoint addresses from one base address, taken from the
 * CALRIMEX_BASE_URL environment variable or else a fixed fallback. Each field is computed once,
 * when the class is initialized, so a later change to the variable has no effect. Most endpoints
 * end in "?Name=" and expect the caller to append the value.
 */
namespace CalriMex.Helpers
{
    public static class Urls
    {
        /// <summary>
        /// Must stay declared before the other fields, because static initializers run in textual
        /// order and a later declaration would leave it null during concatenation.
        /// </summary>
        private static readonly string BaseURL = System.Environment.GetEnvironmentVariable("CALRIMEX_BASE_URL") ?? "https://servicios-clientes.example";

        public static string Login = BaseURL + "/dalvobex/usuario/logincliente";

        public static string ValidarCliente = BaseURL + "/dalvobex/cliente/validarcliente";

        public static string RegistrarUsuarioCliente = BaseURL + "/dalvobex/usuario/registrarusuario";

        public static string RegistrarDispositivoDesconocido = BaseURL + "/dalvobex/usuario/registrardispositivo";

        public static string CargarParametros = BaseURL + "/dalvobex/parametros/cargarparametros";

        public static string RenovarToken = BaseURL + "/dalvobex/usuario/renovartoken";

        public static string CambiarContrasena = BaseURL + "/dalvobex/usuario/cambiarcontrasena";

        /// <summary>
        /// The caller appends the client code, e.g. ObtenerFinanciamientos + "42" gives
        /// ".../obtenerfinanciemientos?CodigoCliente=42".
        /// </summary>
        public static string ObtenerFinanciamientos = BaseURL + "/dalvobex/finaciamiento/obtenerfinanciemientos?CodigoCliente=";

        public static string ObtenerCronogramaUltCuota = BaseURL + "/dalvobex/finaciamiento/obtenercronogramapdf?CodigoFinanciamiento=";

        public static string ObtenerCronograma = BaseURL + "/dalvobex/finaciamiento/obtenercronograma?CodigoFinanciamiento=";

        public static string ObtenerCronogramaPDF = BaseURL + "/dalvobex/finaciamiento/obtenercronogramapdf?CodigoFinanciamiento=";

        /// <summary>
        /// The #Codigo, #Mes and #Anio markers must be replaced by the caller before the request.
        /// </summary>
        public static string ObtenerEstadoCuenta = BaseURL + "/dalvobex/finaciamiento/obtenerestadocuenta?CodigoFinanciamiento=#Codigo&Mes=#Mes&Anio=#Anio";

        public static string ObtenerEstadoCuentaPDF = BaseURL + "/dalvobex/finaciamiento/obtenerestadocuentapdf?CodigoFinanciamiento=";

        public static string RegistrarAuditoria = BaseURL + "/dalvobex/usuario/registrarauditoria";

        public static string ObtenerCalculosSimulador = BaseURL + "/dalvobex/finaciamiento/obtenercalculossimulador?CodigoFinanciamiento=";

    }
}
