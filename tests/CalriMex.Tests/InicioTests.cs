// Start and the Android look: the launcher starts MainActivity, the app loads the
// parameters, keeps one AppId across launches, shows Login, and the project's renderers set the
// icons and borders of its custom controls.
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalriMex.Tests
{
    public class InicioTests
    {
        [Fact]
        public void Inicio_muestra_Login_carga_parametros_y_conserva_el_AppId()
        {
            using var servidor = new ServidorStandIn();
            var carpeta = Directory.CreateTempSubdirectory("calrimex-inicio-").FullName;
            try
            {
                string appId;
                using (var dispositivo = new DispositivoStandIn(servidor, carpeta))
                {
                    Assert.StartsWith("== Login ==", dispositivo.Pantalla);
                    Assert.Contains("Button BtnEntrar: Ingresar", dispositivo.Pantalla);
                    var preferencias = JObject.Parse(File.ReadAllText(Path.Combine(carpeta, "preferences.json")));
                    appId = (string)preferencias["AppId"];
                    Assert.True(Guid.TryParse(appId, out _));
                    Assert.Equal(2, (int)JObject.Parse((string)preferencias["Parametros"])["CuotasAtradas"]);
                }
                using (var otraVez = new DispositivoStandIn(servidor, carpeta))
                {
                    Assert.StartsWith("== Login ==", otraVez.Pantalla);
                    Assert.Equal(appId, (string)JObject.Parse(File.ReadAllText(Path.Combine(carpeta, "preferences.json")))["AppId"]);
                }
            }
            finally
            {
                Directory.Delete(carpeta, true);
            }
        }

        [Fact]
        public void Renderers_ponen_iconos_y_bordes_en_Login_y_ValidarCliente()
        {
            using var servidor = new ServidorStandIn();
            using var dispositivo = new DispositivoStandIn(servidor);

            Assert.Contains("Entry Email [Email]:  {AndroidRoundedEntry, fondo border_drawable_entry}", dispositivo.Pantalla);
            Assert.Contains("Entry Password [Contraseña]:  {AndroidRoundedEntry, fondo border_drawable_entry}", dispositivo.Pantalla);

            var pantalla = dispositivo.Enviar("tap Regístrate");
            Assert.Contains("{AndroidImageRoundedPicker, fondo border_drawable_entry, icono izquierda num_documento 30x16, icono derecha triangulo_plomo 36x16}", pantalla);
            Assert.Contains("Entry DocNumber [Documento de Identidad]:  {AndroidImagePlaceHolderEntry, fondo border_drawable_entry, icono izquierda num_documento 30x16}", pantalla);
            Assert.Contains("Entry CodFinan [Código de Financiamiento]: TCHN {AndroidImagePlaceHolderEntry, fondo border_drawable_entry, icono izquierda cod_financiamiento 30x16}", pantalla);
        }
    }
}
