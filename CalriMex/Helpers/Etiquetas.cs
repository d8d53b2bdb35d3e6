/*
 * Holds the app's fixed Spanish strings as compile-time constants: user-facing message texts in
 * the first region and key names in the second. Being const, their values are copied into callers
 * at build time.
 */
namespace CalriMex.Helpers
{
    public static class Etiquetas
    {
        #region MENSAJES

        public const string Ok = "Ok";
        public const string CampoRequerido = "Debe completar los campos requeridos";
        public const string CredencialesInvalidas = "Credenciales incorrectas";
        public const string Atencion = "Atención";
        public const string Bienvenido = "Bienvenido";
        public const string RegistroExitoso = "Registro Exitoso";

        public const string Confirmar = "Confirmar";
        public const string Cancelar = "Cancelar";
        public const string AppId = "AppId";
        public const string CerrarSesion = "Cerrar Sesión";
        public const string Si = "Sí";
        public const string No = "No";
        public const string Permisos = "Necesitas Permiso";
        public const string PermisoDenegado = "Permiso Denegado";
        /// <summary>
        /// Al, Ovia, Whatsapp, SolicitaUnoNuevo and Segundos carry leading or trailing spaces so
        /// they can be joined to other text without adding separators.
        /// </summary>
        public const string Al = "al ";
        public const string Ovia = " o vía";
        public const string Whatsapp = " Whatsapp";
        public const string NoTeLlegoElCodigo = "¿No te llego el código?";
        public const string SolicitaUnoNuevo = " Solicita uno nuevo en ";
        public const string Segundos = " Segundos";
        public const string SolicitarNuevoCodigo = "Solicitar Nuevo Código";


        #endregion

        #region CLAVES

        /// <summary>
        /// Each key's value equals its own name, so the stored key text matches the identifier.
        /// </summary>
        public const string ValidationCode = "ValidationCode";
        public const string UserId = "UserId";
        public const string CodigoCliente = "CodigoCliente";
        public const string ErrorMsg = "ErrorMsg";
        public const string CorreoValidar = "CorreoValidar";
        public const string SelectedFinanciamiento = "SelectedFinanciamiento";
        public const string Parametros = "Parametros";
        public const string ExisteCliente = "ExisteCliente";
        public const string CodeValTime = "CodeValTime";
        public const string IsLoggedIn = "IsLoggedIn";
        public const string MostrarMensaje = "MostrarMensaje";
        public const string TeRecordamos = "¡Te recordamos que!";
        #endregion


    }
}
