// Test helper for the device stand-in (stubs/Device, which plays the Android phone): starts the
// launcher as a separate process with its own device folder, pointed at a server stand-in, sends it
// one command a line as a user types and returns the screen printed after each.
using System.Diagnostics;
using Xunit;

namespace CalriMex.Tests
{
    public sealed class DispositivoStandIn : IDisposable
    {
        private readonly Process proceso;
        private readonly List<string> errores = new List<string>();
        private readonly bool carpetaPropia;

        public string Carpeta { get; }

        /// <summary>The last screen printed.</summary>
        public string Pantalla { get; private set; }

        public DispositivoStandIn(ServidorStandIn servidor, string carpeta = null, int api = 34, bool permiso = true)
        {
            carpetaPropia = carpeta == null;
            Carpeta = carpeta ?? Directory.CreateTempSubdirectory("calrimex-dispositivo-").FullName;
            var inicio = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8,
            };
            inicio.ArgumentList.Add(ServidorStandIn.RutaSalida("Device", "CalriMex.Device.dll"));
            inicio.Environment["CALRIMEX_BASE_URL"] = servidor.BaseUrl;
            inicio.Environment["CALRIMEX_DISPOSITIVO"] = Carpeta;
            inicio.Environment["CALRIMEX_API"] = api.ToString();
            inicio.Environment["CALRIMEX_PERMISO"] = permiso ? "granted" : "denied";
            proceso = new Process { StartInfo = inicio };
            proceso.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (errores) errores.Add(e.Data); };
            proceso.Start();
            proceso.StandardInput.AutoFlush = true;
            proceso.BeginErrorReadLine();
            Pantalla = Leer(60);
        }

        /// <summary>What the app wrote on the error stream (crashes, permission answers).</summary>
        public string Errores
        {
            get { lock (errores) return string.Join("\n", errores); }
        }

        /// <summary>Sends one command and returns the screen printed after it.</summary>
        public string Enviar(string comando)
        {
            proceso.StandardInput.WriteLine(comando);
            Pantalla = Leer(comando.StartsWith("wait ") ? 60 + double.Parse(comando.Substring(5), System.Globalization.CultureInfo.InvariantCulture) : 60);
            Assert.DoesNotContain("FATAL EXCEPTION", Errores);
            return Pantalla;
        }

        /// <summary>Sends the commands in order and returns the last screen.</summary>
        public string Enviar(params string[] comandos)
        {
            foreach (var comando in comandos)
                Enviar(comando);
            return Pantalla;
        }

        /// <summary>The screen's open alert, "Title | Message | [buttons]", or null.</summary>
        public string Alerta =>
            Pantalla.Split('\n').Select(l => l.TrimEnd('\r')).LastOrDefault(l => l.StartsWith("[ALERTA] "))?.Substring(9);

        private string Leer(double segundos)
        {
            var lineas = new List<string>();
            var tarea = Task.Run(() =>
            {
                string linea;
                while ((linea = proceso.StandardOutput.ReadLine()) != null && linea != "== fin ==")
                {
                    if (!linea.StartsWith("> "))
                        lineas.Add(linea);
                }
            });
            if (!tarea.Wait(TimeSpan.FromSeconds(segundos)))
                throw new TimeoutException("The device printed no screen:\n" + string.Join("\n", lineas) + "\n" + Errores);
            return string.Join("\n", lineas);
        }

        public void Dispose()
        {
            try
            {
                if (!proceso.HasExited)
                {
                    proceso.StandardInput.WriteLine("quit");
                    if (!proceso.WaitForExit(5000))
                        proceso.Kill(entireProcessTree: true);
                }
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is IOException)
            {
                // Ya terminó.
            }
            proceso.Dispose();
            if (carpetaPropia)
                Directory.Delete(Carpeta, true);
        }
    }
}
