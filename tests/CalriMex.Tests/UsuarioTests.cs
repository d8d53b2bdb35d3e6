// Sign in, new device, register, recover password, session expiry and their audit lines, driven on
// the device stand-in against the server stand-in as a user does. The tests that wait for a code or
// a session to expire (a minute in the data) sit in classes of their own, so xunit runs them side
// by side.
using Xunit;

[assembly: CollectionBehavior(MaxParallelThreads = 4)]

namespace CalriMex.Tests
{
    internal static class Usuario
    {
        public const string Ana = "ana.torres@correo.pe";
        public const string ClaveAna = "Clave2024x";

        /// <summary>A device folder whose AppId is the given device, as if the phone had it already.</summary>
        public static string CarpetaConDispositivo(string appId)
        {
            var carpeta = Directory.CreateTempSubdirectory("calrimex-dispositivo-").FullName;
            File.WriteAllText(Path.Combine(carpeta, "preferences.json"), "{\"AppId\":\"" + appId + "\"}");
            return carpeta;
        }

        public static string Ingresar(DispositivoStandIn dispositivo, string email, string clave) =>
            dispositivo.Enviar("type Email " + email, "type Password " + clave, "tap Ingresar");

        /// <summary>The n-th code (1 first) the server "sent by email" to that address.</summary>
        public static string Codigo(ServidorStandIn servidor, string email, int n = 1)
        {
            servidor.EsperarLinea(l => servidor.Lineas.Count(x => x.EndsWith(" enviado a " + email)) >= n);
            return servidor.Lineas.Where(x => x.EndsWith(" enviado a " + email)).ElementAt(n - 1).Split(' ')[1];
        }
    }

    public class IngresoTests
    {
        [Fact]
        public void Ingreso_responde_cada_caso_y_abre_mis_financiamientos()
        {
            using var servidor = new ServidorStandIn();
            var carpeta = Usuario.CarpetaConDispositivo("equipo-ana-01");
            try
            {
                using var dispositivo = new DispositivoStandIn(servidor, carpeta);
                dispositivo.Enviar("tap Ingresar");
                Assert.Equal("Debe completar los campos requeridos | Debe introducir su email y contraseña. | [Ok]", dispositivo.Alerta);
                dispositivo.Enviar("answer Ok");
                Usuario.Ingresar(dispositivo, "ana.torres@correo", "x");
                Assert.Equal("Atención | El email debe tener un formato valido. | [Ok]", dispositivo.Alerta);
                dispositivo.Enviar("answer Ok");
                Usuario.Ingresar(dispositivo, "luis.ramos@correo.pe", "Inactivo2024");
                Assert.Equal("Atención | Su cuenta se encuentra inactiva. | [Ok]", dispositivo.Alerta);
                dispositivo.Enviar("answer Ok");

                // Jorge's third wrong password reaches the limit of the data: he is blocked.
                for (var i = 0; i < 3; i++)
                {
                    Usuario.Ingresar(dispositivo, "jorge.castillo@correo.pe", "Errada2024x");
                    Assert.Equal("Credenciales incorrectas | Su email o contraseña son incorrectos. | [Ok]", dispositivo.Alerta);
                    dispositivo.Enviar("answer Ok");
                }
                Usuario.Ingresar(dispositivo, "jorge.castillo@correo.pe", "SinFinan2024");
                Assert.Equal("Atención | Su usuario se encuentra bloqueado por intentos fallidos de inicio de sesion, contactar al soporte. | [Ok]", dispositivo.Alerta);
                dispositivo.Enviar("answer Ok");
                Assert.StartsWith("== Login ==", dispositivo.Pantalla);

                var pantalla = Usuario.Ingresar(dispositivo, Usuario.Ana, Usuario.ClaveAna);
                Assert.StartsWith("== MisFinanciamientos ==", pantalla);
                Assert.Equal("¡Te recordamos que! | Los pagos que realices en el día se visualizarán en la aplicación al siguiente día hábil. | [Ok]", dispositivo.Alerta);
                Assert.Null(Alerta(dispositivo.Enviar("answer Ok")));
                servidor.EsperarLinea(l => l == "Auditoria: usuario=1 tipo=2 accion=Se dirigió a la opción de Resumen de financiamientos.");
            }
            finally
            {
                Directory.Delete(carpeta, true);
            }
        }

        [Fact]
        public void Dispositivo_nuevo_valida_el_codigo_y_registra_el_equipo()
        {
            using var servidor = new ServidorStandIn();
            using var dispositivo = new DispositivoStandIn(servidor);
            var pantalla = Usuario.Ingresar(dispositivo, Usuario.Ana, Usuario.ClaveAna);
            Assert.StartsWith("== DispositivoDesconocido ==", pantalla);
            Assert.Contains("Label LblEmail: an*********@correo.pe", pantalla);
            Assert.Contains("al (01) 555-0100 o vía WhatsApp", pantalla);
            Assert.Contains("Button BtnNewcode: Solicitar Nuevo Código (deshabilitado)", pantalla);
            Assert.Matches("Solicita uno nuevo en (59|60) Segundos", pantalla);

            dispositivo.Enviar("tap Cancelar");
            Assert.StartsWith("== Login ==", dispositivo.Pantalla);
            Usuario.Ingresar(dispositivo, Usuario.Ana, Usuario.ClaveAna);
            dispositivo.Enviar("tap Confirmar");
            Assert.Equal("Atención | Debe ingresar el codigo de validación. | [Ok]", dispositivo.Alerta);
            dispositivo.Enviar("answer Ok", "type SecurityCode 000000", "tap Confirmar");
            Assert.Equal("Atención | El codigo no coincide con el enviado a su correo. | [Ok]", dispositivo.Alerta);

            dispositivo.Enviar("answer Ok", "type SecurityCode " + Usuario.Codigo(servidor, Usuario.Ana, 2), "tap Confirmar");
            Assert.Equal("Atención | Se ha registrado correctamente del dispositivo. | [Ok]", dispositivo.Alerta);
            Assert.StartsWith("== MisFinanciamientos ==", dispositivo.Enviar("answer Ok"));

            // The device is now the user's: the next sign-in goes straight to the list.
            dispositivo.Enviar("answer Ok", "tap cerrar_sesion.png", "answer Sí");
            Assert.StartsWith("== MisFinanciamientos ==", Usuario.Ingresar(dispositivo, Usuario.Ana, Usuario.ClaveAna));
        }

        private static string Alerta(string pantalla) => pantalla.Split('\n').FirstOrDefault(l => l.StartsWith("[ALERTA]"));
    }

    public class CodigoDispositivoExpiradoTests
    {
        [Fact]
        public void Codigo_expirado_se_rechaza_y_se_pide_uno_nuevo()
        {
            using var servidor = new ServidorStandIn();
            using var dispositivo = new DispositivoStandIn(servidor);
            Usuario.Ingresar(dispositivo, Usuario.Ana, Usuario.ClaveAna);
            var primero = Usuario.Codigo(servidor, Usuario.Ana);

            var pantalla = dispositivo.Enviar("wait 62");
            Assert.Contains("Solicita uno nuevo en 0 Segundos", pantalla);
            Assert.Contains("Button BtnNewcode: Solicitar Nuevo Código\n", pantalla);
            dispositivo.Enviar("type SecurityCode " + primero, "tap Confirmar");
            Assert.Equal("Atención | El codigo ya expiro, solicite otro. | [Ok]", dispositivo.Alerta);

            dispositivo.Enviar("answer Ok", "tap Solicitar Nuevo Código");
            Assert.Equal("Atención | Su codigo de validacion ha sido renovado y enviado a su correo. | [Ok]", dispositivo.Alerta);
            Assert.Contains("Button BtnNewcode: Solicitar Nuevo Código (deshabilitado)", dispositivo.Pantalla);
            dispositivo.Enviar("answer Ok", "type SecurityCode " + Usuario.Codigo(servidor, Usuario.Ana, 2), "tap Confirmar");
            Assert.Equal("Atención | Se ha registrado correctamente del dispositivo. | [Ok]", dispositivo.Alerta);
            var appId = (string)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(dispositivo.Carpeta, "preferences.json")))["AppId"];
            servidor.EsperarLinea(l => l == "Dispositivo " + appId + " registrado para usuario=1");
        }
    }

    public class RegistroTests
    {
        [Fact]
        public void Registro_valida_cliente_y_datos_y_el_nuevo_usuario_ingresa()
        {
            using var servidor = new ServidorStandIn();
            using var dispositivo = new DispositivoStandIn(servidor);
            dispositivo.Enviar("tap Regístrate", "tap Confirmar");
            Assert.Equal("Atención | Debe completar los campos requeridos. | [Ok]", dispositivo.Alerta);
            dispositivo.Enviar("answer Ok", "pick TipoDocPicker DNI", "type DocNumber 4123456", "tap Confirmar");
            Assert.Equal("Atención | El documento debe ser de 8 caracteres como minimo. | [Ok]", dispositivo.Alerta);
            dispositivo.Enviar("answer Ok", "type DocNumber 41234567", "tap Confirmar");
            Assert.Equal("Atención | El codigo de financiamiento debe ser de 9 caracteres. | [Ok]", dispositivo.Alerta);
            // The prefix stays whatever is typed over it.
            Assert.Contains("Entry CodFinan [Código de Financiamiento]: TCHN ", dispositivo.Enviar("answer Ok", "type CodFinan AB"));

            var casos = new[]
            {
                ("99999999", "TCHN50001", "Atención | Usted no se encuentra registrado como cliente. | [Ok]"),
                ("41234567", "TCHN10001", "Atención | Su codigo de financiamiento es invalido | [Ok]"),
                ("45678912", "TCHN10001", "Atención | Usted ya se encuentra registrado, ingrese con su email y contraseña. | [Ok]"),
            };
            foreach (var (documento, codigo, alerta) in casos)
            {
                dispositivo.Enviar("type DocNumber " + documento, "type CodFinan " + codigo, "tap Confirmar");
                Assert.Equal(alerta, dispositivo.Alerta);
                dispositivo.Enviar("answer Ok");
            }

            var pantalla = dispositivo.Enviar("type DocNumber 41234567", "type CodFinan TCHN50001", "tap Confirmar");
            Assert.StartsWith("== DatosPersonales ==", pantalla);
            Assert.Contains("Entry Name [Nombres]: Carmen (deshabilitado)", pantalla);
            Assert.Contains("Entry LastName [Apellidos]: Flores (deshabilitado)", pantalla);

            var datos = new[]
            {
                (new[] { "tap Registrarme" }, "Atención | Debe completar los campos requeridos. | [Ok]"),
                (new[] { "type Email carmen", "type Phone 98600011", "type Password Carmen2024x", "type ConfirmPassword Carmen2024x", "tap Registrarme" }, "Atención | El email debe tener un formato valido. | [Ok]"),
                (new[] { "type Email carmen.flores@correo.pe", "tap Registrarme" }, "Atención | Debe introducir un número de telefono válido. | [Ok]"),
                (new[] { "type Phone 986000111", "type Password Carmen20", "type ConfirmPassword Carmen20", "tap Registrarme" }, "Atención | La constraseña debe tener al menos 8 caracteres, una letra mayúscula, una letra minúscula y un número. | [Ok]"),
                (new[] { "type Password carmen2024x", "type ConfirmPassword carmen2024x", "tap Registrarme" }, "Atención | La constraseña debe tener al menos 8 caracteres, una letra mayúscula, una letra minúscula y un número. | [Ok]"),
                (new[] { "type Password Carmen2024x", "type ConfirmPassword Carmen2024y", "tap Registrarme" }, "Atención | Las contraseñas deben coincidir. | [Ok]"),
                (new[] { "type ConfirmPassword Carmen2024x", "type Email ana.torres@correo.pe", "tap Registrarme" }, "Atención | Ingreso un email o telefono que le pretenecen a otro usuario. | [Ok]"),
            };
            foreach (var (comandos, alerta) in datos)
            {
                dispositivo.Enviar(comandos);
                Assert.Equal(alerta, dispositivo.Alerta);
                dispositivo.Enviar("answer Ok");
            }

            pantalla = dispositivo.Enviar("tap Condiciones del servicio y manejo de datos");
            Assert.StartsWith("== TerminosCondiciones ==", pantalla);
            Assert.Contains("POLÍTICA DE PRIVACIDAD Y DE PROTECCIÓN DE DATOS PERSONALES", pantalla);
            dispositivo.Enviar("back", "type Email carmen.flores@correo.pe", "tap Registrarme");
            Assert.Equal("Registro Exitoso | Se registró satisfactoriamente su usuario con el correo carmen.flores@correo.pe | [Ok]", dispositivo.Alerta);
            Assert.StartsWith("== Login ==", dispositivo.Enviar("answer Ok"));

            // Registered with this device, Carmen signs in straight to her financing.
            pantalla = Usuario.Ingresar(dispositivo, "carmen.flores@correo.pe", "Carmen2024x");
            Assert.StartsWith("== MisFinanciamientos ==", pantalla);
            Assert.Contains("TCHN50001", pantalla);
        }
    }

    public class RecuperarContrasenaTests
    {
        [Fact]
        public void Recuperar_contrasena_valida_email_codigo_y_clave_nueva()
        {
            using var servidor = new ServidorStandIn();
            var carpeta = Usuario.CarpetaConDispositivo("equipo-ana-01");
            try
            {
                using var dispositivo = new DispositivoStandIn(servidor, carpeta);
                var casos = new[]
                {
                    ("type Email", "Atención | Debe ingresar el email. | [Ok]"),
                    ("type Email ana.torres@", "Atención | El email debe tener un formato valido. | [Ok]"),
                    ("type Email nadie@correo.pe", "Atención | El correo que ingreso no pertenece a ningun usuario | [Ok]"),
                };
                dispositivo.Enviar("tap contraseña");
                foreach (var (comando, alerta) in casos)
                {
                    dispositivo.Enviar(comando, "tap Confirmar");
                    Assert.Equal(alerta, dispositivo.Alerta);
                    dispositivo.Enviar("answer Ok");
                }

                var pantalla = dispositivo.Enviar("type Email " + Usuario.Ana, "tap Confirmar");
                Assert.StartsWith("== ValidarRecuperarContrasena ==", pantalla);
                Assert.Contains("Label LblEmail: an*********@correo.pe", pantalla);
                dispositivo.Enviar("tap Confirmar");
                Assert.Equal("Atención | Debe ingresar el codigo de validación. | [Ok]", dispositivo.Alerta);
                dispositivo.Enviar("answer Ok", "type SecurityCode 000000", "tap Confirmar");
                Assert.Equal("Atención | El codigo no coincide con el enviado a su correo. | [Ok]", dispositivo.Alerta);
                pantalla = dispositivo.Enviar("answer Ok", "type SecurityCode " + Usuario.Codigo(servidor, Usuario.Ana), "tap Confirmar");
                Assert.StartsWith("== CambiarContrasena ==", pantalla);

                var claves = new[]
                {
                    ("type NewPass Nueva2024x", "Atención | Debe completar los campos requeridos. | [Ok]"),
                    ("type ConfirmNewPass nueva2024x", "Atención | La constraseña debe tener al menos 8 caracteres, una letra mayúscula, una letra minúscula y un número. | [Ok]"),
                    ("type ConfirmNewPass Nueva2024y", "Atención | Las contraseñas deben coincidir. | [Ok]"),
                };
                foreach (var (comando, alerta) in claves)
                {
                    dispositivo.Enviar(comando, "tap Confirmar");
                    Assert.Equal(alerta, dispositivo.Alerta);
                    dispositivo.Enviar("answer Ok");
                }
                dispositivo.Enviar("type ConfirmNewPass Nueva2024x", "tap Confirmar");
                Assert.Equal("Registro Exitoso | Su contraseña fue cambiada exitosamente. | [Ok]", dispositivo.Alerta);
                Assert.StartsWith("== Login ==", dispositivo.Enviar("answer Ok"));

                Usuario.Ingresar(dispositivo, Usuario.Ana, Usuario.ClaveAna);
                Assert.Equal("Credenciales incorrectas | Su email o contraseña son incorrectos. | [Ok]", dispositivo.Alerta);
                dispositivo.Enviar("answer Ok");
                Assert.StartsWith("== MisFinanciamientos ==", Usuario.Ingresar(dispositivo, Usuario.Ana, "Nueva2024x"));
            }
            finally
            {
                Directory.Delete(carpeta, true);
            }
        }
    }

    public class CodigoRecuperacionExpiradoTests
    {
        [Fact]
        public void Codigo_de_recuperacion_expirado_y_codigo_nuevo()
        {
            using var servidor = new ServidorStandIn();
            using var dispositivo = new DispositivoStandIn(servidor);
            dispositivo.Enviar("tap contraseña", "type Email " + Usuario.Ana, "tap Confirmar", "wait 62");
            dispositivo.Enviar("type SecurityCode " + Usuario.Codigo(servidor, Usuario.Ana), "tap Confirmar");
            Assert.Equal("Atención | El codigo ya expiro, solicite otro. | [Ok]", dispositivo.Alerta);
            dispositivo.Enviar("answer Ok", "tap Solicitar Nuevo Código");
            Assert.Equal("Atención | Su codigo de validacion ha sido renovado y enviado a su correo. | [Ok]", dispositivo.Alerta);
            var pantalla = dispositivo.Enviar("answer Ok", "type SecurityCode " + Usuario.Codigo(servidor, Usuario.Ana, 2), "tap Confirmar");
            Assert.StartsWith("== CambiarContrasena ==", pantalla);
        }
    }

    public class SesionTests
    {
        [Fact]
        public void Sesion_expira_tras_los_minutos_de_inactividad()
        {
            using var servidor = new ServidorStandIn();
            var carpeta = Usuario.CarpetaConDispositivo("equipo-ana-01");
            try
            {
                using var dispositivo = new DispositivoStandIn(servidor, carpeta);
                Usuario.Ingresar(dispositivo, Usuario.Ana, Usuario.ClaveAna);
                dispositivo.Enviar("answer Ok", "sleep", "wait 15");
                var pantalla = dispositivo.Enviar("resume");
                Assert.StartsWith("== MisFinanciamientos ==", pantalla);
                Assert.Null(dispositivo.Alerta);

                dispositivo.Enviar("sleep", "wait 61");
                pantalla = dispositivo.Enviar("resume");
                Assert.StartsWith("== [modal] Login ==", pantalla);
                Assert.Equal("Atención | La sesión expiró, ingrese sus datos nuevamente | [Ok]", dispositivo.Alerta);
            }
            finally
            {
                Directory.Delete(carpeta, true);
            }
        }
    }
}
