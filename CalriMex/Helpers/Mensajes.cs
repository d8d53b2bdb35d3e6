/*
 * Holds the user-facing Spanish texts shown by the app, grouped by the flow that shows them: login
 * errors, logout confirmation, device code validation, client checks, registration, password
 * recovery, general errors and storage permissions. It also holds log texts recording which option
 * a user opened. The view model in this document writes CodigoExpiro and CodigoInvalido into the
 * session under the key "ErrorMsg" so a page can show them. The fields are static but not
 * readonly, so code elsewhere can reassign them at run time.
 */
namespace CalriMex.Helpers
{
    public static class Mensajes
    {
        //Errores de login
        public static string EmailContraseñaRequeridos = "Debe introducir su email y contraseña.";
        public static string EmailContraseñaInvalidos = "Su email o contraseña son incorrectos.";
        public static string LogeoCorrecto = "Los pagos que realices en el día se visualizarán en la aplicación al siguiente día hábil.";
        public static string CuentaInactiva = "Su cuenta se encuentra inactiva.";
        public static string UsuarioBloqueado = "Su usuario se encuentra bloqueado por intentos fallidos de inicio de sesion, contactar al soporte.";
        public static string SinConexion = "La aplicación en estos momentos está fuera de línea. Reintente nuevamente en unos minutos";

        //Cerrar sesion alert
        public static string CerrarSesionConfirmMsj = "¿Quieres cerrar sesión?";

        //ValidarCodigo
        public static string CodigoExpiro = "El codigo ya expiro, solicite otro.";
        public static string CodigoInvalido = "El codigo no coincide con el enviado a su correo.";
        public static string RegistroCorrectoDispositivo = "Se ha registrado correctamente del dispositivo.";
        public static string TokenRenovado = "Su codigo de validacion ha sido renovado y enviado a su correo.";
        public static string TokenRequerido = "Debe ingresar el codigo de validación.";

        //Login
        public static string ClienteNoRegistrado = "Usted no se encuentra registrado como cliente.";
        /// <summary>
        /// The numbers 9 and 8 appear only in these texts. Whichever check enforces the lengths
        /// must use the same numbers.
        /// </summary>
        public static string TamanoCodFinanInvalido = "El codigo de financiamiento debe ser de 9 caracteres.";
        public static string TamanoDniInvalido = "El documento debe ser de 8 caracteres como minimo.";
        public static string EmailTelf = "Ingreso un email o telefono que le pretenecen a otro usuario.";

        //Registro
        public static string ErrorRegistro = "Hubo un problema al realizar su registro, por favor intente de nuevo.";
        public static string FormatoTelfInvalido = "Debe introducir un número de telefono válido.";
        public static string ContraseñasCoinciden = "Las contraseñas deben coincidir.";
        /// <summary>
        /// Ends with a space so the email appended after it reads as one sentence.
        /// </summary>
        public static string RegistroCorrecto = "Se registró satisfactoriamente su usuario con el correo ";
        /// <summary>
        /// Describes the rule that Constantes.PasswordFormat enforces. That regex also caps the
        /// length at 15 characters.
        /// </summary>
        public static string FormatoContraseña = "La constraseña debe tener al menos 8 caracteres, una letra mayúscula, una letra minúscula y un número.";

        //Recuperar contraseña
        public static string EmailRequerido = "Debe ingresar el email.";
        public static string ErrorSolicitandoCodigo = "Hubo un error solicitando su codigo de validación, por favor intente mas tarde.";
        public static string CambioExitoso = "Su contraseña fue cambiada exitosamente.";

        public static string SesionExpridada = "La sesión expiró, ingrese sus datos nuevamente";

        public static string CamposRequeridos = "Debe completar los campos requeridos.";
        public static string FormatoEmailInvalido = "El email debe tener un formato valido.";

        public static string PermisosAlmacenamiento="Necesitamos acceder a tu almacenamiento.";
        public static string PermisosDenegados="No hay acceso a tu almacenamiento.";
        public static string SeleccioneAnio = "Debe seleccionar un año";
        public static string NoHayFinanciamientos="No se encontraron financiamientos";
        public static string Error="Hubo un error en la aplicación, favor comunicarse con el soporte";

        //Logs
        public static string ResumenFinaciamiento = "Se dirigió a la opción de Resumen de financiamientos.";
        public static string DetalleFinanciamiento = "Se dirigió al detalle de un financiamiento.";
        public static string EstadoCuenta = "Se dirigió a la opción de Estado de cuenta.";
        public static string CronogramaPagos = "Se dirigió a la opción de Cronograma de pagos.";
        public static string Simulador = "Se dirigió a la opción de Proyecta tu liquidación.";
        /// <summary>
        /// Ends with a space so an appended date stays separated from the text.
        /// </summary>
        public static string RealizoSimulacion = "Realizó una simulación a la fecha ";
        public static string PDFEstadoCuenta="Se descargó en PDF el estado de cuenta";
        public static string PDFCronogramaPagos="Se descargó en PDF el cronograma de pagos";


        public static string UltCuotaCronograma= "Se descargó en PDF el cronograma de pagos";
    }
}
