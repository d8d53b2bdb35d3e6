// Tests of the back end's stand-in (stubs/Server, standing in for the app's REST back end): the
// branches the app's jobs rest on, over HTTP against a started server, one fresh server a test.
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalriMex.Tests
{
    public class ServidorTests
    {
        // Claves como las envía el app (Encrypt.EncryptKey de la contraseña en claro).
        private const string ClaveAna = "e3gEXYmv6Mp6LCZnwmTaWQ==";      // Clave2024x
        private const string ClaveLuis = "P32tM41AgbihdLWWYdf5eg==";     // Inactivo2024
        private const string ClaveJorge = "HWvu2zYmL0ahdLWWYdf5eg==";    // SinFinan2024
        private const string ClaveCarmen = "66AOTG5tuG8vSp8HvnUsrg==";   // Carmen2025x
        private const string ClaveNueva = "HtJ0Z8f+xA0QPdDcYXDdtA==";    // Nueva2025xy
        private const string ClaveErrada = "f4j9f8VkXEu8LxVSyvll/Q==";   // Errada2024x
        private const string Ana = "ana.torres@correo.pe";

        private static HttpClient Cliente(ServidorStandIn s) => new HttpClient { BaseAddress = new Uri(s.BaseUrl + "/dalvobex/") };

        private static Task<HttpResponseMessage> Post(HttpClient c, string ruta, object cuerpo) =>
            c.PostAsync(ruta, new StringContent(JsonConvert.SerializeObject(cuerpo), Encoding.UTF8, "application/json"));

        private static Task<HttpResponseMessage> Login(HttpClient c, string email, string clave, string dispositivo) =>
            Post(c, "usuario/logincliente", new { Email = email, Clave = clave, Remember = false, Dispositivo = dispositivo });

        private static async Task<JToken> Json(HttpResponseMessage r) =>
            JsonConvert.DeserializeObject<JToken>(await r.Content.ReadAsStringAsync(), new JsonSerializerSettings { FloatParseHandling = FloatParseHandling.Decimal });

        [Fact]
        public async Task Login_ramas_bloqueo_y_dispositivo_nuevo()
        {
            using var s = new ServidorStandIn();
            using var c = Cliente(s);

            Assert.Equal(HttpStatusCode.Unauthorized, (await Login(c, "nadie@correo.pe", ClaveAna, "equipo-ana-01")).StatusCode);
            Assert.Equal(HttpStatusCode.Conflict, (await Login(c, "rosa.vargas@correo.pe", "xmpvJk3VsSHtABpqgg7huQ==", "equipo-rosa-01")).StatusCode);

            var inactivo = await Login(c, "luis.ramos@correo.pe", ClaveLuis, "equipo-luis-01");
            Assert.Equal(HttpStatusCode.OK, inactivo.StatusCode);
            Assert.False((bool)(await Json(inactivo))["Estado"]);

            var ana = await Login(c, Ana, ClaveAna, "equipo-ana-01");
            Assert.Equal(HttpStatusCode.OK, ana.StatusCode);
            var us = await Json(ana);
            Assert.True((bool)us["Estado"]);
            Assert.Equal(1, (int)us["IdUsuario"]);
            Assert.Equal(1001, (int)us["V_CODIGO_CLIENTE"]);

            // Dispositivo nuevo: 404 con un código de 6 dígitos, el mismo que se "envía" por correo.
            var appId = Guid.NewGuid().ToString();
            var nuevo = await Login(c, Ana, ClaveAna, appId);
            Assert.Equal(HttpStatusCode.NotFound, nuevo.StatusCode);
            var val = await Json(nuevo);
            var codigo = (string)val["CodigoValidacion"];
            Assert.Matches("^[0-9]{6}$", codigo);
            Assert.Equal(1, (int)val["IdUsuario"]);
            Assert.Equal(1001, (int)val["IdCliente"]);
            s.EsperarLinea(l => l == $"Código {codigo} enviado a {Ana}");

            Assert.Equal(HttpStatusCode.NotFound, (await Post(c, "usuario/registrardispositivo", new { NombreDispositivo = appId, IdUsuario = 99 })).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await Post(c, "usuario/registrardispositivo", new { NombreDispositivo = appId, IdUsuario = 1 })).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await Login(c, Ana, ClaveAna, appId)).StatusCode);

            // Un ingreso correcto reinicia los intentos: dos errados, uno bueno, dos errados más no bloquean.
            for (var i = 0; i < 2; i++)
            {
                Assert.Equal(HttpStatusCode.Unauthorized, (await Login(c, Ana, ClaveErrada, appId)).StatusCode);
            }
            Assert.Equal(HttpStatusCode.OK, (await Login(c, Ana, ClaveAna, appId)).StatusCode);
            for (var i = 0; i < 2; i++)
            {
                Assert.Equal(HttpStatusCode.Unauthorized, (await Login(c, Ana, ClaveErrada, appId)).StatusCode);
            }
            Assert.Equal(HttpStatusCode.OK, (await Login(c, Ana, ClaveAna, appId)).StatusCode);

            // Tres claves erradas (el límite de los datos) bloquean: luego 409 aun con la clave buena.
            for (var i = 0; i < 3; i++)
            {
                Assert.Equal(HttpStatusCode.Unauthorized, (await Login(c, "jorge.castillo@correo.pe", ClaveErrada, "equipo-jorge-01")).StatusCode);
            }
            Assert.Equal(HttpStatusCode.Conflict, (await Login(c, "jorge.castillo@correo.pe", ClaveJorge, "equipo-jorge-01")).StatusCode);
        }

        [Fact]
        public async Task ValidarCliente_y_registro_de_usuario()
        {
            using var s = new ServidorStandIn();
            using var c = Cliente(s);
            Task<HttpResponseMessage> Validar(string tipo, string nro, string cod) =>
                Post(c, "cliente/validarcliente", new { TipoDoc = tipo, NroDoc = nro, CodFinanciamiento = cod });

            Assert.Equal(HttpStatusCode.NotFound, (await Validar("1", "99999999", "TCHN50001")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Validar("4", "41234567", "TCHN50001")).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await Validar("1", "41234567", "TCHN10001")).StatusCode);
            var registrado = await Validar("1", "45678912", "TCHN10001");
            Assert.Equal(HttpStatusCode.Conflict, registrado.StatusCode);
            Assert.Equal("Usted ya se encuentra registrado, ingrese con su email y contraseña.", await registrado.Content.ReadAsStringAsync());

            var ok = await Validar("1", "41234567", "TCHN50001");
            Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
            var cliente = await Json(ok);
            Assert.Equal(1005, (int)cliente["CodigoCliente"]);
            Assert.Equal("Carmen", (string)cliente["Nombres"]);

            object Nuevo(string email, string telefono) => new
            {
                V_CODIGO_CLIENTE = 1005, Email = email, Clave = ClaveCarmen, Telefono = telefono, Dispositivo = "equipo-carmen-01",
                Nombres = "Carmen", ApellidoPaterno = "Flores", ApellidoMaterno = "Rojas", TipoDocumento = "1", NroDocumento = "41234567",
                FechaAfiliacion = DateTime.Today, IntentosFallidos = (int?)null,
            };
            Assert.Equal(HttpStatusCode.Conflict, (await Post(c, "usuario/registrarusuario", Nuevo(Ana, "986000111"))).StatusCode);
            Assert.Equal(HttpStatusCode.Conflict, (await Post(c, "usuario/registrarusuario", Nuevo("carmen.flores@correo.pe", "987654321"))).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await Post(c, "usuario/registrarusuario", Nuevo("carmen.flores@correo.pe", "986000111"))).StatusCode);

            // El nuevo usuario ingresa desde el dispositivo con que se registró, y ya no puede registrarse de nuevo.
            var login = await Login(c, "carmen.flores@correo.pe", ClaveCarmen, "equipo-carmen-01");
            Assert.Equal(HttpStatusCode.OK, login.StatusCode);
            Assert.Equal(1005, (int)(await Json(login))["V_CODIGO_CLIENTE"]);
            Assert.Equal(HttpStatusCode.Conflict, (await Validar("1", "41234567", "TCHN50001")).StatusCode);
        }

        [Fact]
        public async Task Recuperar_contrasena_codigo_y_cambio()
        {
            using var s = new ServidorStandIn();
            using var c = Cliente(s);

            var token = await c.GetAsync("usuario/renovartoken?email=" + Ana);
            Assert.Equal(HttpStatusCode.OK, token.StatusCode);
            var codigo = await token.Content.ReadAsStringAsync();
            Assert.Matches("^[0-9]{6}$", codigo);
            s.EsperarLinea(l => l == $"Código {codigo} enviado a {Ana}");
            Assert.Equal(HttpStatusCode.NotFound, (await c.GetAsync("usuario/renovartoken?email=nadie@correo.pe")).StatusCode);

            Assert.Equal(HttpStatusCode.NotFound, (await Post(c, "usuario/cambiarcontrasena", new { Contrasena = ClaveNueva, Email = "nadie@correo.pe" })).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await Post(c, "usuario/cambiarcontrasena", new { Contrasena = ClaveNueva, Email = Ana })).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await Login(c, Ana, ClaveAna, "equipo-ana-01")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await Login(c, Ana, ClaveNueva, "equipo-ana-01")).StatusCode);
        }

        [Fact]
        public async Task Financiamientos_coinciden_con_su_cronograma()
        {
            using var s = new ServidorStandIn();
            using var c = Cliente(s);
            var hoy = DateTime.Today;
            var parametros = await Json(await c.GetAsync("parametros/cargarparametros"));
            Assert.Equal("", (string)parametros["TiposDeDocumentos"][0]["ValorParametro"]);
            var limite = (int)parametros["CuotasAtradas"];

            Assert.Equal(HttpStatusCode.NotFound, (await c.GetAsync("finaciamiento/obtenerfinanciemientos?CodigoCliente=1004")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await c.GetAsync("finaciamiento/obtenercronograma?CodigoFinanciamiento=TCHN99999")).StatusCode);
            var r = await c.GetAsync("finaciamiento/obtenerfinanciemientos?CodigoCliente=1001");
            Assert.Equal(HttpStatusCode.OK, r.StatusCode);
            var lista = (JArray)await Json(r);
            Assert.Equal(new[] { "0001", "0003" }, lista.Select(f => (string)f["Fondo"]["CodigoFondo"]).ToArray());
            Assert.Equal(new[] { "0001", "0003" }, lista.Select(f => (string)f["V_CODIGO_FONDO"]).ToArray());

            foreach (var f in lista)
            {
                var cod = (string)f["CodigoFinanciamiento"];
                var todo = (JArray)await Json(await c.GetAsync("finaciamiento/obtenercronogramapdf?CodigoFinanciamiento=" + cod));
                var porVencer = (JArray)await Json(await c.GetAsync("finaciamiento/obtenercronograma?CodigoFinanciamiento=" + cod));
                var calculos = await Json(await c.GetAsync("finaciamiento/obtenercalculossimulador?CodigoFinanciamiento=" + cod));

                Assert.Equal(todo.Count, (int)f["CuotasTotales"]);
                Assert.Equal(todo.Count, (int)f["CuotasPagadas"] + (int)f["CuotasAtrasadas"] + porVencer.Count);
                Assert.All(porVencer, x => Assert.True((DateTime)x["FechaPago"] >= hoy));
                Assert.Equal((decimal)porVencer[0]["Cuota"], (decimal)f["ProximoPago"]);
                Assert.Equal((DateTime)porVencer[0]["FechaPago"], (DateTime)f["FechaVencimiento"]);
                // Lo vencido sin pagar (simulador) más lo por vencer es el saldo de capital.
                Assert.Equal((decimal)f["SaldoCapital"], (decimal)calculos["SaldoCapital"] + porVencer.Sum(x => (decimal)x["Capital"]));
                Assert.Equal((decimal)f["DeudaAtrasada"], (decimal)calculos["SaldoCapital"] + (decimal)calculos["Intereses"]);
                Assert.Equal((decimal)f["TotalDedua"], (decimal)f["SaldoCapital"] + (decimal)calculos["Intereses"] + (decimal)f["Mora"]);
                Assert.Equal(hoy.AddDays(-1), (DateTime)f["FechaCierre"]);
            }

            var atrasado = lista[0];
            var alDia = lista[1];
            Assert.True((int)atrasado["CuotasAtrasadas"] > limite);
            Assert.True((decimal)atrasado["Mora"] > 0);
            Assert.True((DateTime)atrasado["FechaAnterior"] < hoy);
            Assert.Equal("S", (string)atrasado["FlagCalc8515"]);
            Assert.True((int)alDia["CuotasAtrasadas"] <= 1);
            Assert.Equal("N", (string)alDia["FlagCalc8515"]);
        }

        [Fact]
        public async Task Estado_de_cuenta_filtros_anios_y_auditoria()
        {
            using var s = new ServidorStandIn();
            using var c = Cliente(s);
            async Task<JToken> Estado(int mes, int anio) =>
                await Json(await c.GetAsync($"finaciamiento/obtenerestadocuenta?CodigoFinanciamiento=TCHN10001&Mes={mes}&Anio={anio}"));

            var todo = (JArray)await Json(await c.GetAsync("finaciamiento/obtenerestadocuentapdf?CodigoFinanciamiento=TCHN10001"));
            var sinFiltro = await Estado(0, 0);
            var anios = sinFiltro["Anios"].Select(a => (int)a).ToList();
            Assert.Equal(todo.Count, sinFiltro["Lista"].Count());
            Assert.Equal(todo.Select(m => ((DateTime)m["FechaOperacion"]).Year).Distinct().OrderBy(a => a), anios);
            Assert.True(anios.Count >= 2);

            // Cargo negativo (desembolso), abonos positivos: uno por cuota pagada.
            Assert.Contains(todo, m => (string)m["TipoMovimiento"] == "0001" && (decimal)m["MontoCargo"] < 0);
            var abonos = todo.Where(m => (string)m["TipoMovimiento"] == "0002").ToList();
            Assert.All(abonos, m => Assert.True((decimal)m["MontoAbono"] > 0));
            var financiamiento = ((JArray)await Json(await c.GetAsync("finaciamiento/obtenerfinanciemientos?CodigoCliente=1001")))[0];
            Assert.Equal((int)financiamiento["CuotasPagadas"], abonos.Count);

            var porAnio = 0;
            foreach (var anio in anios)
            {
                var lista = (await Estado(0, anio))["Lista"];
                Assert.All(lista, m => Assert.Equal(anio, ((DateTime)m["FechaOperacion"]).Year));
                porAnio += lista.Count();
            }
            Assert.Equal(todo.Count, porAnio);
            var primero = (DateTime)todo[0]["FechaOperacion"];
            var delMes = (await Estado(primero.Month, primero.Year))["Lista"];
            Assert.NotEmpty(delMes);
            Assert.All(delMes, m => Assert.Equal(primero.Month, ((DateTime)m["FechaOperacion"]).Month));
            Assert.Empty((await Estado(0, 1999))["Lista"]);

            // La auditoría se guarda y se imprime en una línea.
            var accion = "Se dirigió a la opción de Estado de cuenta.";
            var audit = await Post(c, "usuario/registrarauditoria", new { Accion = accion, V_ID_USUARIO = 1, TipoUsuario = 2, Fecha = DateTime.Now });
            Assert.Equal(HttpStatusCode.OK, audit.StatusCode);
            s.EsperarLinea(l => l == "Auditoria: usuario=1 tipo=2 accion=" + accion);
        }
    }
}
