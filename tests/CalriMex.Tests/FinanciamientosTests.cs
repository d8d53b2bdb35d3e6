// My financings, Resumen, Movimientos, Cronograma and Simulador, with their audit lines, driven on
// the device stand-in against the server stand-in: what the screen shows is compared with what the
// server answers, the PDFs written in the device's Download folder are read back, and the audit
// lines the server printed are checked.
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UglyToad.PdfPig;
using Xunit;

namespace CalriMex.Tests
{
    public sealed class FinanciamientosTests : IDisposable
    {
        /// <summary>
        /// Dates and amounts are formatted with the invariant culture so the expected strings do
        /// not depend on the machine's culture, for example "04/08/2025" and "12,000.00".
        /// </summary>
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// These are the month picker's options, indexed by month number minus one: month 8 gives
        /// Meses[7], "Agosto".
        /// </summary>
        private static readonly string[] Meses = { "Enero", "Febrero", "Marzo", "Abril", "Mayo", "Junio", "Julio", "Agosto", "Septiembre", "Octubre", "Noviembre", "Diciembre" };
        /// <summary>
        /// Device folders created by Dispositivo during the current test, deleted in Dispose.
        /// </summary>
        private readonly List<string> carpetas = new List<string>();

        /// <summary>
        /// The devices are disposed by their using statements before this runs, so their processes
        /// have already been told to quit.
        /// </summary>
        public void Dispose()
        {
            foreach (var carpeta in carpetas)
                Directory.Delete(carpeta, true);
        }

        /// <summary>
        /// A logged-in user sees one card per financing in server order, and the tabs lead back to
        /// the list. Logout asks for confirmation, and a user without financings sees the empty
        /// view.
        /// </summary>
        [Fact]
        public void MisFinanciamientos_tarjetas_pestanas_cierre_de_sesion_y_vista_vacia()
        {
            using var s = new ServidorStandIn();
            // The expected cards come from the server directly, before any device exists, so the
            // screen is compared with the server's own answer.
            var lista = (JArray)Get(s, "obtenerfinanciemientos?CodigoCliente=1001");
            using (var d = IngresarAna(s))
            {
                var p = d.Pantalla.Replace("\r", "");
                Assert.Contains("Label LblStart: Mis Financiamientos", p);
                // Items counts the "#n" header lines, one for each card.
                Assert.Equal(2, Items(p));
                // These are the expected icons, by card position.
                var iconos = new[] { "negativo.png", "positivo.png" };
                for (var i = 0; i < 2; i++)
                {
                    var f = lista[i];
                    // The whole card is matched as one block, including the newline and the
                    // two-space indent. The index, icon, fund name, code and the "paid of total"
                    // line must therefore appear in this order.
                    Assert.Contains($"#{i + 1}\n  Image: {iconos[i]}  |  Label: {f["Fondo"]["NombreFondo"]}  |  Label: {f["CodigoFinanciamiento"]}\n"
                        + $"  Label: {Soles((decimal)f["TotalPagado"])} de {Soles((decimal)f["MontoFinanciamiento"])} pagados", p);
                }
                // The literal names and codes pin the fixture data, so a change in the server's
                // data also fails here and not only a display fault.
                Assert.Contains("Fondo Capital Emprendedor  |  Label: TCHN10001", p);
                Assert.Contains("Fondo MYPE TCHN  |  Label: TCHN10002", p);

                // "select n" opens the n-th card on the Resumen tab. The active tab is the one
                // wrapped in asterisks.
                p = d.Enviar("select 1");
                Assert.StartsWith("== Resumen (Detalle) ==", p);
                Assert.Contains("Pestañas: [Financiamiento] [*Resumen*] [Movimientos] [Cronograma] [Simulador]", p);
                Assert.StartsWith("== MisFinanciamientos ==", d.Enviar("tab Financiamiento"));

                d.Enviar("tap cerrar_sesion.png");
                // Alerta returns the last alert line without its "[ALERTA] " prefix, as title,
                // message and buttons.
                Assert.Equal("Cerrar Sesión | ¿Quieres cerrar sesión? | [Sí] [Cancelar]", d.Alerta);
                // Cancel keeps the session and closes the alert.
                Assert.StartsWith("== MisFinanciamientos ==", d.Enviar("answer Cancelar"));
                Assert.Null(d.Alerta);
                d.Enviar("tap cerrar_sesion.png");
                Assert.StartsWith("== Login ==", d.Enviar("answer Sí"));
            }

            // This second user gets a separate device with its own AppId. The first device's
            // process has already been closed by the using block above, while the same server
            // keeps running.
            using var jorge = Dispositivo(s, "equipo-jorge-01");
            Ingresar(jorge, "jorge.castillo@correo.pe", "SinFinan2024");
            // With no financings, the empty message is shown and no "#n" items appear.
            Assert.Contains("Label: No posee financiamientos actualmente", jorge.Pantalla);
            Assert.Equal(0, Items(jorge.Pantalla));
        }

        /// <summary>
        /// For each financing, every Resumen label is checked against the server's fields. The
        /// screen is left through the Financiamiento tab so the next "select" numbers refer to the
        /// list again.
        /// </summary>
        [Fact]
        public void Resumen_muestra_las_cifras_del_servidor_para_cada_financiamiento()
        {
            using var s = new ServidorStandIn();
            var lista = (JArray)Get(s, "obtenerfinanciemientos?CodigoCliente=1001");
            using var d = IngresarAna(s);
            var pantallas = new List<string>();
            for (var i = 0; i < lista.Count; i++)
            {
                var f = lista[i];
                var cod = (string)f["CodigoFinanciamiento"];
                // The count of obtenercronograma entries is what "Cuotas por vencer" must show.
                // The Cronograma test checks that these entries are dated today or later.
                var porVencer = (JArray)Get(s, "obtenercronograma?CodigoFinanciamiento=" + cod);
                var p = d.Enviar("select " + (i + 1));
                pantallas.Add(p);
                Assert.Contains("[*Resumen*]", p);
                Assert.Contains("Label LblStart: " + f["Fondo"]["NombreFondo"], p);
                Assert.Contains("Código de financiamiento: " + cod, p);
                Assert.Equal(Soles((decimal)f["MontoFinanciamiento"]), Valor(p, "Monto original"));
                Assert.Equal(Soles((decimal)f["SaldoCapital"]), Valor(p, "Saldo de capital"));
                Assert.Equal(Soles((decimal)f["TotalDedua"]), Valor(p, "Monto total de deuda"));
                // TasaInteres arrives as a fraction. For example, 0.18 becomes 18 and prints as
                // "18%", and 0.125 prints as "12.5%", because "0.##" drops trailing zeros.
                Assert.Equal(((decimal)f["TasaInteres"] * 100).ToString("0.##", Inv) + "%", Valor(p, "Tasa de interés efectiva anual"));
                Assert.Equal(((DateTime)f["FechaVencimiento"]).ToString("dd/MM/yyyy", Inv), Valor(p, "Fecha de vencimiento"));
                Assert.Equal(Soles((decimal)f["ProximoPago"]), Valor(p, "Monto del próximo pago"));
                Assert.Equal(((int)f["CuotasAtrasadas"]).ToString(), Valor(p, "Cuotas atrasadas"));
                Assert.Equal(porVencer.Count.ToString(), Valor(p, "Cuotas por vencer"));
                var asesor = f["Asesor"];
                Assert.Contains($"  |  Label: {asesor["Nombres"]} {asesor["ApellidoPaterno"]} {asesor["ApellidoMaterno"]}  |  Label: {asesor["Numero"]}", p);
                Assert.StartsWith("== MisFinanciamientos ==", d.Enviar("tab Financiamiento"));
            }
            // After the loop, fixed values pin the first financing's rate, overdue count and
            // adviser, and the second financing's zero overdue count.
            Assert.Equal("18%", Valor(pantallas[0], "Tasa de interés efectiva anual"));
            Assert.Equal("3", Valor(pantallas[0], "Cuotas atrasadas"));
            Assert.Contains("María Elena Gutiérrez Salas", pantallas[0]);
            Assert.Equal("0", Valor(pantallas[1], "Cuotas atrasadas"));
        }

        /// <summary>
        /// The statement list starts unfiltered. Picking a year and then a month narrows it the
        /// same way the server's filtered endpoint does, and a month with no data shows the empty
        /// message.
        /// </summary>
        [Fact]
        public void Movimientos_filtros_por_anio_y_mes_PDF_y_auditoria()
        {
            using var s = new ServidorStandIn();
            // The unfiltered list is what the tab shows before any filter is picked, in the same
            // order.
            var todos = (JArray)Get(s, "obtenerestadocuentapdf?CodigoFinanciamiento=TCHN10001");
            using var d = IngresarAna(s);
            d.Enviar("select 1");
            var p = d.Enviar("tab Movimientos");
            Assert.Contains("[*Movimientos*]", p);
            Assert.Equal(todos.Count, Items(p));
            Assert.Equal(Fechas(todos, "FechaOperacion"), FechasMovimientos(p));

            // Choosing a month before a year is refused with an alert.
            d.Enviar("tap TipoMesPicker");
            Assert.Equal("Atención | Debe seleccionar un año | [Ok]", d.Alerta);
            d.Enviar("answer Ok");

            // The year of the first movement is used. The screen after a year-only pick is
            // compared with Estado called with month 0.
            var anio = ((DateTime)todos[0]["FechaOperacion"]).Year;
            p = d.Enviar("pick TipoAnioPicker " + anio);
            var delAnio = Estado(s, 0, anio);
            // The range requires movements outside the chosen year, so the year filter must
            // actually remove some.
            Assert.InRange(delAnio.Count, 1, todos.Count - 1);
            Assert.Equal(Fechas(delAnio, "FechaOperacion"), FechasMovimientos(p));

            // These are the months of that year that have movements. The last one in list order is
            // picked.
            var conDatos = todos.Select(m => (DateTime)m["FechaOperacion"]).Where(f => f.Year == anio).Select(f => f.Month).Distinct().ToList();
            var mes = conDatos.Last();
            p = d.Enviar("pick TipoMesPicker " + Meses[mes - 1]);
            var delMes = Estado(s, mes, anio);
            Assert.NotEmpty(delMes);
            Assert.Equal(Fechas(delMes, "FechaOperacion"), FechasMovimientos(p));

            // First throws if all twelve months have data. The server must also return nothing for
            // the chosen month, so the empty view is not a screen-only fault.
            var sinDatos = Enumerable.Range(1, 12).First(m => !conDatos.Contains(m));
            Assert.Empty(Estado(s, sinDatos, anio));
            p = d.Enviar("pick TipoMesPicker " + Meses[sinDatos - 1]);
            Assert.Contains("Label: No existe información para la fecha", p);
            Assert.Equal(0, Items(p));

            // A month with data is picked again before downloading. The PDF is then checked for
            // every movement date, not only that month's.
            d.Enviar("pick TipoMesPicker " + Meses[mes - 1]);
            d.Enviar("tap descargar_pdf.png");
            Assert.Equal("Atención | Su estado de cuenta EstadoDeCuentaTCHN10001.pdf se encuentra en su carpeta de descargas | [Ok]", d.Alerta);
            d.Enviar("answer Ok");

            // The app writes the PDF into the Download folder inside the device folder.
            using (var pdf = PdfDocument.Open(Path.Combine(d.Carpeta, "Download", "EstadoDeCuentaTCHN10001.pdf")))
            {
                // Whitespace is removed from both the extracted text and the expected strings, so
                // the comparison does not depend on how the PDF text is spaced.
                var texto = TextoPdf(pdf);
                foreach (var esperado in new[] { "ESTADO DE CUENTA", "Ana Torres Quispe", "Fondo Capital Emprendedor", "TCHN10001", "S/ 12,000.00" }
                    .Concat(Fechas(todos, "FechaOperacion")))
                    Assert.Contains(SinEspacios(esperado), texto);
                Assert.True(pdf.GetPage(1).GetImages().Any(), "the statement PDF has no logo image");
            }

            // EsperarLinea waits for each audit line in turn: opening the list, the detail, the
            // statement tab and the download.
            foreach (var accion in new[] { "Se dirigió a la opción de Resumen de financiamientos.", "Se dirigió al detalle de un financiamiento.",
                "Se dirigió a la opción de Estado de cuenta.", "Se descargó en PDF el estado de cuenta" })
                s.EsperarLinea(l => l == Auditoria(accion));
            // Exactly one download line must have been printed, so a second audit of the same tap
            // fails here.
            Assert.Single(s.Lineas, l => l == Auditoria("Se descargó en PDF el estado de cuenta"));
        }

        [Fact]
        public void Cronograma_cuotas_por_vencer_PDF_completo_y_permiso_bajo_API_33()
        {
            using var s = new ServidorStandIn();
            var porVencer = (JArray)Get(s, "obtenercronograma?CodigoFinanciamiento=TCHN10001");
            var todo = (JArray)Get(s, "obtenercronogramapdf?CodigoFinanciamiento=TCHN10001");
            // Instalments not yet due must be today or later. The range requires at least one past
            // instalment, so the screen list is shorter than the PDF.
            Assert.All(porVencer, c => Assert.True((DateTime)c["FechaPago"] >= DateTime.Today));
            Assert.InRange(porVencer.Count, 1, todo.Count - 1);
            // This is the audit line expected once for each schedule download.
            var pdfCronograma = Auditoria("Se descargó en PDF el cronograma de pagos");

            using (var d = IngresarAna(s))
            {
                d.Enviar("select 1");
                var p = d.Enviar("tab Cronograma");
                Assert.Contains("[*Cronograma*]", p);
                Assert.Equal(porVencer.Count, Items(p));
                // Each instalment item reads "Pagar el" followed by its date. The dates must match
                // the server's list in order.
                Assert.Equal(Fechas(porVencer, "FechaPago"), Regex.Matches(p, @"Label: Pagar el  \|  Label: (\d\d/\d\d/\d{4})").Select(m => m.Groups[1].Value));

                s.EsperarLinea(l => l == Auditoria("Se dirigió a la opción de Cronograma de pagos."));
                // The count is taken before the tap because EsperarCuenta demands an exact total.
                // One tap must add exactly one line.
                var antes = s.Lineas.Count(l => l == pdfCronograma);
                d.Enviar("tap descargar_pdf.png");
                Assert.Equal("Atención | Su cronograma de pagos CronogramaDePagoTCHN10001.pdf se encuentra en su carpeta de descargas | [Ok]", d.Alerta);
                d.Enviar("answer Ok");
                EsperarCuenta(s, l => l == pdfCronograma, antes + 1);

                using var pdf = PdfDocument.Open(Path.Combine(d.Carpeta, "Download", "CronogramaDePagoTCHN10001.pdf"));
                var texto = TextoPdf(pdf);
                Assert.Contains(SinEspacios("CRONOGRAMA DE PAGOS"), texto);
                Assert.Contains("TCHN10001", texto);
                // The PDF holds the full schedule, including instalments already past.
                Assert.All(Fechas(todo, "FechaPago"), f => Assert.Contains(f, texto));
            }

            // API 30: the storage permission is asked first; both PDF buttons answer a refusal and write nothing.
            using (var d = IngresarAna(s, api: 30, permiso: false))
            {
                // Both tabs are tried. Each answers the refusal alert, which must be dismissed
                // before the next command.
                d.Enviar("select 1");
                foreach (var tab in new[] { "Cronograma", "Movimientos" })
                {
                    // The params overload sends the tab and the tap in order, so Alerta reads the
                    // screen after the tap.
                    d.Enviar("tab " + tab, "tap descargar_pdf.png");
                    Assert.Equal("Permiso Denegado | No hay acceso a tu almacenamiento. | [Ok]", d.Alerta);
                    d.Enviar("answer Ok");
                }
                var descargas = Path.Combine(d.Carpeta, "Download");
                // The check passes if the Download folder is missing or empty.
                Assert.False(Directory.Exists(descargas) && Directory.EnumerateFileSystemEntries(descargas).Any(), "a PDF was written without permission");
            }
            // With permission granted on API 30, each tab writes its own file.
            using (var d = IngresarAna(s, api: 30, permiso: true))
            {
                d.Enviar("select 1", "tab Cronograma", "tap descargar_pdf.png");
                Assert.Equal("Atención | Su cronograma de pagos CronogramaDePagoTCHN10001.pdf se encuentra en su carpeta de descargas | [Ok]", d.Alerta);
                Assert.True(File.Exists(Path.Combine(d.Carpeta, "Download", "CronogramaDePagoTCHN10001.pdf")));
                d.Enviar("answer Ok", "tab Movimientos", "tap descargar_pdf.png");
                Assert.StartsWith("Atención | Su estado de cuenta EstadoDeCuentaTCHN10001.pdf", d.Alerta);
                Assert.True(File.Exists(Path.Combine(d.Carpeta, "Download", "EstadoDeCuentaTCHN10001.pdf")));
            }

            // With the server gone, a financing still opens on every tab and the app does not crash.
            using (var d = IngresarAna(s))
            {
                // The server is stopped after login, so the tab requests reach no server. Each
                // Enviar still asserts that no "FATAL EXCEPTION" appeared on the error stream.
                s.Dispose();
                d.Enviar("select 1", "tab Movimientos");
                Assert.Contains("[*Cronograma*]", d.Enviar("tab Cronograma"));
            }
        }

        /// <summary>
        /// The simulated totals must equal capital plus interest, and interest must not fall as the
        /// date moves later. Each simulation is audited with the date in es-PE short format.
        /// </summary>
        [Fact]
        public void Simulador_capital_intereses_total_aviso_de_atraso_y_auditoria()
        {
            using var s = new ServidorStandIn();
            var lista = (JArray)Get(s, "obtenerfinanciemientos?CodigoCliente=1001");
            // This is the next due date: the first entry of the not-yet-due schedule.
            var proxima = (DateTime)Get(s, "obtenercronograma?CodigoFinanciamiento=TCHN10001")[0]["FechaPago"];
            var hoy = DateTime.Today;
            var fechas = new List<DateTime> { hoy };
            // Tomorrow is added only if it falls before the next due date. The due date itself is
            // added only if it is after today and at most 60 days away. For example, with today
            // the 10th and the due date the 12th, the dates are the 10th, 11th and 12th; with the
            // due date the 11th, only the 10th and 11th remain. Either way, all the dates are
            // distinct.
            if (hoy.AddDays(1) < proxima)
                fechas.Add(hoy.AddDays(1));
            if (proxima > hoy && proxima <= hoy.AddDays(60))
                fechas.Add(proxima);
            Assert.True(fechas.Count >= 2, "no date after today to simulate");

            using var d = IngresarAna(s);
            d.Enviar("select 1", "tab Simulador");
            // The previous interest starts at MinValue so the first date always passes the
            // non-decreasing check.
            var interesAnterior = decimal.MinValue;
            foreach (var fecha in fechas)
            {
                var (saldo, intereses, total) = Simular(d, fecha);
                Assert.Equal(saldo + intereses, total);
                Assert.True(intereses >= interesAnterior, $"interest on {fecha:d} ({intereses}) is lower than for an earlier date ({interesAnterior})");
                interesAnterior = intereses;
                // On today's date, the simulated capital must equal the server's SaldoCapital.
                if (fecha == hoy)
                    Assert.Equal((decimal)lista[0]["SaldoCapital"], saldo);
                // The first financing's simulator shows the overdue warning. The second financing
                // must not show it.
                Assert.Contains("cuotas atrasadas", d.Pantalla);
            }

            d.Enviar("tab Financiamiento", "select 2", "tab Simulador");
            var (saldo2, intereses2, total2) = Simular(d, hoy);
            Assert.Equal(saldo2 + intereses2, total2);
            Assert.Equal((decimal)lista[1]["SaldoCapital"], saldo2);
            Assert.DoesNotContain("cuotas atrasadas", d.Pantalla);
            Assert.Contains($"Label: {Soles((decimal)lista[1]["TotalPagado"])} de {Soles((decimal)lista[1]["MontoFinanciamiento"])} pagados", d.Pantalla);

            // Audit dates use es-PE's short date pattern.
            var esPE = CultureInfo.GetCultureInfo("es-PE");
            foreach (var fecha in fechas.Distinct())
                s.EsperarLinea(l => l == Auditoria("Realizó una simulación a la fecha " + fecha.ToString("d", esPE)));
            // The expected count is one line per date simulated on the first financing, plus the
            // second financing's simulation at today, whose line repeats today's text.
            EsperarCuenta(s, l => l.StartsWith(Auditoria("Realizó una simulación a la fecha ")), fechas.Count + 1);

            // Marco's TCHN60001 has nothing left to fall due (both unpaid instalments are overdue): a
            // later date never lowers the total nor counts the capital twice.
            using var m = Dispositivo(s, "equipo-marco-01");
            // A third user logs in on another device, sharing the same server.
            Ingresar(m, "marco.silva@correo.pe", "Marco2024x");
            m.Enviar("select 1", "tab Simulador");
            var totalHoy = Simular(m, hoy).Total;
            var totalAnterior = totalHoy;
            foreach (var fecha in new[] { hoy.AddDays(1), hoy.AddDays(30) })
            {
                var (saldoM, interesesM, totalM) = Simular(m, fecha);
                Assert.Equal(saldoM + interesesM, totalM);
                // Each later total must be at least the previous one and at most 10% above today's
                // total. For example, with 1,000.00 today, a later total must lie between the last
                // total and 1,100.00.
                Assert.InRange(totalM, totalAnterior, totalHoy * 1.1m);
                totalAnterior = totalM;
            }

            // The last instalment of his TCHN60002 falls due before the latest date allowed.
            m.Enviar("tab Financiamiento", "select 2", "tab Simulador");
            // Only the sum identity is checked at the latest date, 60 days ahead.
            var (saldoU, interesesU, totalU) = Simular(m, hoy.AddDays(60));
            Assert.Equal(saldoU + interesesU, totalU);
        }

        // --- helpers ---

        private DispositivoStandIn Dispositivo(ServidorStandIn s, string appId, int api = 34, bool permiso = true)
        {
            // The folder is recorded for deletion in Dispose, and preferences.json is written
            // before the process starts so the device launches with the given AppId.
            var carpeta = Directory.CreateTempSubdirectory("calrimex-financiamientos-").FullName;
            carpetas.Add(carpeta);
            File.WriteAllText(Path.Combine(carpeta, "preferences.json"), "{\"AppId\":\"" + appId + "\"}");
            return new DispositivoStandIn(s, carpeta, api, permiso);
        }

        /// <summary>
        /// This opens a device for the first user and logs in, leaving it on the list with the
        /// reminder alert dismissed.
        /// </summary>
        private DispositivoStandIn IngresarAna(ServidorStandIn s, int api = 34, bool permiso = true)
        {
            var d = Dispositivo(s, "equipo-ana-01", api, permiso);
            Ingresar(d, "ana.torres@correo.pe", "Clave2024x");
            return d;
        }

        /// <summary>
        /// A successful login lands on the list with a reminder alert. That alert must be answered
        /// with Ok before other taps, and afterwards no alert may remain.
        /// </summary>
        private static void Ingresar(DispositivoStandIn d, string email, string clave)
        {
            d.Enviar("type Email " + email, "type Password " + clave, "tap Ingresar");
            Assert.StartsWith("== MisFinanciamientos ==", d.Pantalla);
            Assert.StartsWith("¡Te recordamos que! |", d.Alerta);
            d.Enviar("answer Ok");
            Assert.Null(d.Alerta);
        }

        // Opens the date dialog, chooses the date and reads Saldo capital, Intereses corridos and Total.
        private static (decimal Saldo, decimal Intereses, decimal Total) Simular(DispositivoStandIn d, DateTime fecha)
        {
            // Tapping the button must open the date dialog. The "date" command chooses the date
            // and must close the dialog.
            Assert.Contains("[diálogo de fecha FechaSimular:", d.Enviar("tap Seleccionar fecha"));
            var p = d.Enviar("date FechaSimular " + fecha.ToString("dd/MM/yyyy", Inv));
            Assert.DoesNotContain("[diálogo de fecha", p);
            return (Monto(Valor(p, "Saldo capital")), Monto(Valor(p, "Intereses corridos")), Monto(Valor(p, "Total de la deuda")));
        }

        /// <summary>
        /// This is a synchronous GET on the server's financing routes. Floats are parsed as decimal
        /// so the (decimal) casts keep amounts such as 5486.17 exact for comparison with the
        /// screen.
        /// </summary>
        private static JToken Get(ServidorStandIn s, string ruta)
        {
            using var c = new HttpClient();
            var texto = c.GetStringAsync(s.BaseUrl + "/dalvobex/finaciamiento/" + ruta).GetAwaiter().GetResult();
            return JsonConvert.DeserializeObject<JToken>(texto, new JsonSerializerSettings { FloatParseHandling = FloatParseHandling.Decimal });
        }

        /// <summary>
        /// The filtered statement endpoint wraps its rows in a "Lista" property.
        /// </summary>
        private static JArray Estado(ServidorStandIn s, int mes, int anio) =>
            (JArray)Get(s, $"obtenerestadocuenta?CodigoFinanciamiento=TCHN10001&Mes={mes}&Anio={anio}")["Lista"];

        private static string[] Fechas(JArray lista, string campo) =>
            lista.Select(x => ((DateTime)x[campo]).ToString("dd/MM/yyyy", Inv)).ToArray();

        // The date line of each movement item ("  Label: 04/08/2025").
        private static string[] FechasMovimientos(string pantalla) =>
            Regex.Matches(pantalla, @"^  Label: (\d\d/\d\d/\d{4})\r?$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// This counts lines that hold only "#n", with an optional trailing carriage return.
        /// </summary>
        private static int Items(string pantalla) => Regex.Matches(pantalla, @"^#\d+\r?$", RegexOptions.Multiline).Count;

        // "Label: Saldo capital  |  Label: S/ 5,486.17" gives "S/ 5,486.17".
        private static string Valor(string pantalla, string etiqueta)
        {
            // Only the first match is used. The value stops at a pipe or line end and is trimmed.
            var m = Regex.Match(pantalla, "Label: " + Regex.Escape(etiqueta) + @"  \|  Label: ([^\r\n|]*)");
            Assert.True(m.Success, $"'{etiqueta}' is not on the screen:\n{pantalla}");
            return m.Groups[1].Value.Trim();
        }

        /// <summary>
        /// For example, "S/ 5,486.17" becomes "5,486.17" and parses to 5486.17, since
        /// NumberStyles.Number allows the thousands separator.
        /// </summary>
        private static decimal Monto(string texto) =>
            decimal.Parse(texto.Replace("S/", "").Trim(), NumberStyles.Number, Inv);

        /// <summary>
        /// For example, 12000 gives "S/ 12,000.00".
        /// </summary>
        private static string Soles(decimal valor) => "S/ " + valor.ToString("#,##0.00", Inv);

        /// <summary>
        /// This is the exact audit line, with the fixed usuario=1 and tipo=2 prefix.
        /// </summary>
        private static string Auditoria(string accion) => "Auditoria: usuario=1 tipo=2 accion=" + accion;

        private static string SinEspacios(string texto) => Regex.Replace(texto, @"\s+", "");

        /// <summary>
        /// Text from all pages is joined and then stripped of whitespace.
        /// </summary>
        private static string TextoPdf(PdfDocument pdf) => SinEspacios(string.Concat(pdf.GetPages().Select(p => p.Text)));

        /// <summary>
        /// This polls every 50 ms for up to 10 seconds until enough lines match. It then requires
        /// the count to be exactly cuantas, so extra lines fail as well as missing ones.
        /// </summary>
        private static void EsperarCuenta(ServidorStandIn s, Func<string, bool> linea, int cuantas)
        {
            var limite = DateTime.UtcNow.AddSeconds(10);
            while (s.Lineas.Count(linea) < cuantas && DateTime.UtcNow < limite)
                Thread.Sleep(50);
            Assert.True(s.Lineas.Count(linea) == cuantas, $"expected {cuantas} matching lines. Server output:\n" + string.Join("\n", s.Lineas));
        }
    }
}
