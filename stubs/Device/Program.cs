// Stand-in for the Android phone (no phone, emulator or Android workload here). It starts the app's
// MainLauncher activity as Android does, runs everything on one main thread, reads one command a line
// from standard input and prints the screen after each: see the README for the commands.
// Settings: CALRIMEX_DISPOSITIVO (device folder), CALRIMEX_API (API level), CALRIMEX_PERMISO
// ("denied" refuses runtime permissions), CALRIMEX_BASE_URL (the back end).
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace CalriMex.Device
{
    public static class Program
    {
        private static readonly TimeSpan Calma = TimeSpan.FromMilliseconds(300);
        private static readonly TimeSpan Limite = TimeSpan.FromSeconds(20);
        private static HiloPrincipal hilo;
        private static long propias;
        private static int peticionesHttp;

        public static int Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            // The phone's language: Spanish (Peru).
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("es-PE");
            ContarPeticionesHttp();
            hilo = new HiloPrincipal();
            hilo.Send(_ =>
            {
                // The Xamarin.SendAlert message that DisplayAlert sends is caught here, and the
                // alert is only kept in a list for printing and for the answer command, instead of
                // Android showing a dialog.
                MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Program), "Xamarin.SendAlert", (pagina, alerta) => Pantalla.Alertas.Add(alerta));
                var actividad = Assembly.Load("CalriMex.Droid").GetTypes().First(t =>
                    t.GetCustomAttribute<Android.App.ActivityAttribute>()?.MainLauncher == true);
                // Only OnCreate is called, with a null bundle, while Android goes on to call
                // OnStart and OnResume, which are never called here.
                var instancia = Activator.CreateInstance(actividad);
                actividad.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(instancia, new object[] { null });
            }, null);
            Mostrar();

            string linea;
            while ((linea = Console.ReadLine()) != null)
            {
                linea = linea.Trim();
                if (linea.Length == 0)
                    continue;
                Console.WriteLine("> " + linea);
                if (linea == "quit")
                    return 0;
                var partes = linea.Split(' ', 2);
                if (partes[0] == "wait" && double.TryParse(partes.ElementAtOrDefault(1), System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out var segundos))
                {
                    Thread.Sleep(TimeSpan.FromSeconds(segundos));
                }
                else
                {
                    string respuesta = null;
                    hilo.Send(_ =>
                    {
                        try
                        {
                            respuesta = Comandos.Ejecutar(partes[0], partes.ElementAtOrDefault(1) ?? string.Empty);
                        }
                        catch (Exception ex)
                        {
                            Console.Error.WriteLine("FATAL EXCEPTION: main " + ex);
                        }
                    }, null);
                    if (respuesta != null)
                        Console.WriteLine(respuesta);
                }
                Mostrar();
            }
            return 0;
        }

        /// <summary>Runs the main thread until the app is idle, then prints the screen.</summary>
        private static void Mostrar()
        {
            var reloj = Stopwatch.StartNew();
            var desde = TimeSpan.Zero;
            long vistas = -1;
            while (reloj.Elapsed < Limite)
            {
                var cambio = false;
                hilo.Send(_ => cambio = Pantalla.Actualizar(), null);
                propias++;
                var otras = hilo.Ejecutadas - propias;
                if (cambio || otras != vistas || hilo.Pendientes > 0 || Volatile.Read(ref peticionesHttp) > 0)
                {
                    vistas = otras;
                    desde = reloj.Elapsed;
                }
                else if (reloj.Elapsed - desde >= Calma)
                {
                    break;
                }
                Thread.Sleep(20);
            }
            string texto = null;
            hilo.Send(_ => texto = Pantalla.Texto(), null);
            propias++;
            Console.WriteLine(texto);
            Console.WriteLine("== fin ==");
            Console.Out.Flush();
        }

        /// <summary>Counts the HTTP requests in flight, so the screen waits for the server's answer.</summary>
        private static void ContarPeticionesHttp()
        {
            DiagnosticListener.AllListeners.Subscribe(new Observador<DiagnosticListener>(escucha =>
            {
                if (escucha.Name == "HttpHandlerDiagnosticListener")
                    escucha.Subscribe(new Observador<KeyValuePair<string, object>>(evento =>
                    {
                        if (evento.Key == "System.Net.Http.Request")
                            Interlocked.Increment(ref peticionesHttp);
                        else if (evento.Key == "System.Net.Http.Response")
                            Interlocked.Decrement(ref peticionesHttp);
                    }), nombre => nombre == "System.Net.Http.Request" || nombre == "System.Net.Http.Response");
            }));
        }

        private sealed class Observador<T> : IObserver<T>
        {
            private readonly Action<T> alSiguiente;
            public Observador(Action<T> alSiguiente) { this.alSiguiente = alSiguiente; }
            public void OnCompleted() { }
            public void OnError(Exception error) { }
            public void OnNext(T value) => alSiguiente(value);
        }
    }

    /// <summary>What Android's platform does with the pages: shows them, raises Appearing and
    /// Disappearing, enables them, runs the renderers and keeps the open alerts and date dialogs.</summary>
    internal static class Pantalla
    {
        public static readonly List<AlertArguments> Alertas = new List<AlertArguments>();
        public static DatePicker DialogoFecha;
        private static readonly List<Page> aparecidas = new List<Page>();
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        private static readonly ConditionalWeakTable<object, View> celdas = new ConditionalWeakTable<object, View>();

        public static IReadOnlyList<PopupPage> Popups => PopupNavigation.Instance.PopupStack;

        /// <summary>The chain of pages on screen, outermost first: the top modal page (or MainPage),
        /// a NavigationPage's current page, a TabbedPage's current tab.</summary>
        public static List<Page> Cadena()
        {
            var cadena = new List<Page>();
            var principal = Application.Current?.MainPage;
            if (principal == null)
                return cadena;
            var modales = principal.Navigation.ModalStack;
            Page pagina = modales.Count > 0 ? modales[modales.Count - 1] : principal;
            while (pagina != null)
            {
                cadena.Add(pagina);
                pagina = pagina is IPageContainer<Page> contenedor ? contenedor.CurrentPage : null;
            }
            return cadena;
        }

        public static Page Hoja => Cadena().LastOrDefault();

        public static bool Actualizar()
        {
            var cambio = false;
            var cadena = Cadena();
            foreach (var pagina in cadena.Concat(Popups))
            {
                if (!pagina.IsPlatformEnabled)
                {
                    pagina.IsPlatformEnabled = true;
                    cambio = true;
                }
            }
            foreach (var pagina in aparecidas.Where(p => !cadena.Contains(p)).ToList())
            {
                aparecidas.Remove(pagina);
                pagina.SendDisappearing();
                cambio = true;
            }
            foreach (var pagina in cadena.Where(p => !aparecidas.Contains(p)).ToList())
            {
                aparecidas.Add(pagina);
                pagina.SendAppearing();
                cambio = true;
            }
            // As on Android, hidden elements get their renderers too.
            foreach (var elemento in Visibles(Hoja, true).Concat(Popups.SelectMany(p => Visibles(p, true))))
                cambio |= Conectar(elemento);
            return cambio;
        }

        /// <summary>Creates the registered renderer of a newly shown element, and hooks date pickers
        /// so that focusing one opens its dialog.</summary>
        private static bool Conectar(Element elemento)
        {
            if (!(elemento is VisualElement visual) || renderers.TryGetValue(visual, out _))
                return false;
            var tipo = Registrar.Registered.GetHandlerType(visual.GetType());
            IVisualElementRenderer renderer = null;
            if (tipo != null && typeof(IVisualElementRenderer).IsAssignableFrom(tipo))
            {
                renderer = (IVisualElementRenderer)Activator.CreateInstance(tipo, Android.App.Application.Context);
                renderer.SetElement(visual);
            }
            renderers.Add(visual, renderer);
            if (visual is DatePicker fecha)
            {
                // On Android the date picker's renderer opens a date dialog, while here focusing
                // only records the picker in DialogoFecha, and the date command stands in for
                // choosing a day in that dialog.
                fecha.FocusChangeRequested += (s, e) =>
                {
                    DialogoFecha = e.Focus ? fecha : null;
                    Enfocar(fecha, e.Focus);
                    e.Result = true;
                };
            }
            return true;
        }

        public static void Enfocar(VisualElement elemento, bool foco)
        {
            var clave = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
            ((IVisualElementController)elemento).SetValueFromRenderer(clave, foco);
        }

        /// <summary>Every visible element under the given one, depth first, list items included.</summary>
        public static IEnumerable<Element> Visibles(Element raiz, bool ocultos = false)
        {
            if (raiz == null || (!ocultos && raiz is VisualElement v && !v.IsVisible))
                yield break;
            yield return raiz;
            foreach (var hijo in Hijos(raiz))
                foreach (var e in Visibles(hijo, ocultos))
                    yield return e;
        }

        public static IEnumerable<Element> Hijos(Element elemento)
        {
            if (elemento is ItemsView lista)
            {
                var items = Items(lista);
                if (items.Count == 0)
                {
                    var vacio = Vacio(lista);
                    if (vacio != null)
                        yield return vacio;
                }
                foreach (var item in items)
                    yield return Celda(lista, item);
                yield break;
            }
            if (elemento is Label etiqueta && etiqueta.FormattedText != null)
            {
                foreach (var span in etiqueta.FormattedText.Spans)
                    yield return span;
                yield break;
            }
            foreach (var hijo in ((IElementController)elemento).LogicalChildren)
                yield return hijo;
        }

        public static List<object> Items(ItemsView lista) =>
            (lista.ItemsSource as System.Collections.IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        private static View Vacio(ItemsView lista)
        {
            if (lista.EmptyView is View vista)
                return vista;
            if (lista.EmptyView is string texto)
                return Celda(lista, texto, new Label { Text = texto });
            if (lista.EmptyViewTemplate != null)
                return Celda(lista, lista, null, lista.EmptyViewTemplate);
            return null;
        }

        /// <summary>The view of a list item, made once from the item template.</summary>
        public static View Celda(ItemsView lista, object item, View hecha = null, DataTemplate plantilla = null)
        {
            if (!celdas.TryGetValue(item, out var vista) || vista.Parent != lista)
            {
                plantilla = plantilla ?? lista.ItemTemplate;
                if (plantilla is DataTemplateSelector selector)
                    plantilla = selector.SelectTemplate(item, lista);
                vista = hecha ?? (plantilla?.CreateContent() as View) ?? new Label { Text = item?.ToString() };
                vista.BindingContext = item;
                vista.Parent = lista;
                celdas.AddOrUpdate(item, vista);
            }
            return vista;
        }

        public static string Texto()
        {
            var lineas = new List<string>();
            var cadena = Cadena();
            var hoja = cadena.LastOrDefault();
            var modales = Application.Current?.MainPage?.Navigation.ModalStack.Count ?? 0;
            lineas.Add("== " + (modales > 0 ? "[modal] " : "") + Titulo(hoja) + " ==");
            var pestanas = cadena.OfType<TabbedPage>().LastOrDefault();
            if (pestanas != null)
                lineas.Add("Pestañas: " + string.Join(" ", pestanas.Children.Select(p => p == pestanas.CurrentPage ? "[*" + p.Title + "*]" : "[" + p.Title + "]")));
            if (hoja != null)
                Escribir(hoja, hoja, 0, lineas);
            foreach (var popup in Popups)
            {
                lineas.Add("-- popup " + popup.GetType().Name + " --");
                Escribir(popup, popup, 1, lineas);
            }
            if (DialogoFecha != null)
                lineas.Add("[diálogo de fecha " + Nombre(DialogoFecha) + ": " + DialogoFecha.Date.ToString("dd/MM/yyyy")
                    + " (entre " + DialogoFecha.MinimumDate.ToString("dd/MM/yyyy") + " y " + DialogoFecha.MaximumDate.ToString("dd/MM/yyyy") + ")]");
            foreach (var alerta in Alertas)
                lineas.Add("[ALERTA] " + alerta.Title + " | " + alerta.Message + " | " + string.Join(" ", new[] { alerta.Accept, alerta.Cancel }.Where(b => b != null).Select(b => "[" + b + "]")));
            return string.Join(Environment.NewLine, lineas);
        }

        private static string Titulo(Page pagina) =>
            pagina == null ? "(sin pantalla)" : string.IsNullOrEmpty(pagina.Title) ? pagina.GetType().Name : pagina.Title + " (" + pagina.GetType().Name + ")";

        /// <summary>The x:Name of an element, from the name scopes above it, or the field of a
        /// code-built page that holds it.</summary>
        public static string Nombre(Element elemento)
        {
            for (var e = elemento; e != null; e = e.Parent)
            {
                if (NameScope.GetNameScope(e) is NameScope ambito)
                {
                    var nombres = (Dictionary<string, object>)typeof(NameScope).GetField("_names", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ambito);
                    var par = nombres.FirstOrDefault(n => ReferenceEquals(n.Value, elemento));
                    if (par.Key != null)
                        return par.Key;
                }
                if (e is Page pagina)
                    return pagina.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                        .FirstOrDefault(f => typeof(Element).IsAssignableFrom(f.FieldType) && ReferenceEquals(f.GetValue(pagina), elemento))?.Name;
            }
            return null;
        }

        private static void Escribir(Element elemento, Page pagina, int nivel, List<string> lineas)
        {
            if (elemento is VisualElement v && !v.IsVisible)
                return;
            var propia = Linea(elemento);
            if (propia != null)
            {
                lineas.Add(new string(' ', nivel * 2) + propia);
                nivel++;
            }
            if (elemento is ItemsView lista)
            {
                var items = Items(lista);
                if (items.Count == 0)
                {
                    var vacio = Vacio(lista);
                    if (vacio != null)
                        Escribir(vacio, pagina, nivel, lineas);
                }
                for (var i = 0; i < items.Count; i++)
                {
                    lineas.Add(new string(' ', nivel * 2) + "#" + (i + 1));
                    Escribir(Celda(lista, items[i]), pagina, nivel + 1, lineas);
                }
                return;
            }
            if (elemento is Grid grid)
            {
                foreach (var fila in grid.Children.Where(c => c.IsVisible).GroupBy(Grid.GetRow).OrderBy(g => g.Key))
                {
                    var sublineas = new List<string>();
                    foreach (var hijo in fila)
                        Escribir(hijo, pagina, 0, sublineas);
                    if (sublineas.Count > 1 && fila.Count() == sublineas.Count)
                        lineas.Add(new string(' ', nivel * 2) + string.Join("  |  ", sublineas.Select(s => s.Trim())));
                    else
                        lineas.AddRange(sublineas.Select(s => new string(' ', nivel * 2) + s));
                }
                return;
            }
            if (elemento is Label)
                return;
            foreach (var hijo in Hijos(elemento))
                Escribir(hijo, pagina, nivel, lineas);
        }

        private static string Linea(Element elemento)
        {
            var nombre = Nombre(elemento);
            var conNombre = nombre == null ? "" : " " + nombre;
            var estado = elemento is VisualElement ve && !ve.IsEnabled ? " (deshabilitado)" : "";
            switch (elemento)
            {
                case Label etiqueta:
                    var texto = etiqueta.FormattedText != null ? string.Concat(etiqueta.FormattedText.Spans.Select(s => s.Text)) : etiqueta.Text;
                    return string.IsNullOrWhiteSpace(texto) ? null : "Label" + conNombre + ": " + texto;
                case Entry entrada:
                    var valor = entrada.IsPassword ? new string('*', entrada.Text?.Length ?? 0) : entrada.Text;
                    return "Entry" + conNombre + " [" + entrada.Placeholder + "]: " + valor + estado + NativoAndroid(entrada);
                case Picker selector:
                    return "Picker" + conNombre + " [" + selector.Title + "]: " + (selector.SelectedIndex >= 0 && selector.SelectedIndex < selector.Items.Count ? selector.Items[selector.SelectedIndex] : "")
                        + " (opciones: " + string.Join(" | ", selector.Items) + ")" + estado + NativoAndroid(selector);
                case DatePicker fecha:
                    return "DatePicker" + conNombre + ": " + fecha.Date.ToString(string.IsNullOrEmpty(fecha.Format) ? "dd/MM/yyyy" : fecha.Format) + estado;
                case Button boton:
                    return "Button" + conNombre + ": " + boton.Text + estado;
                case ImageButton imagenBoton:
                    return "ImageButton" + conNombre + ": " + Fuente(imagenBoton.Source) + estado;
                case Image imagen:
                    return "Image" + conNombre + ": " + Fuente(imagen.Source);
                case ActivityIndicator indicador:
                    return indicador.IsRunning ? "ActivityIndicator (cargando)" : null;
                case ProgressBar barra:
                    return "ProgressBar: " + Math.Round(barra.Progress * 100) + "%";
                case WebView web:
                    var html = (web.Source as HtmlWebViewSource)?.Html ?? (web.Source as UrlWebViewSource)?.Url ?? "";
                    var lineasWeb = System.Text.RegularExpressions.Regex.Replace(html, "<[^>]+>", "\n").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0);
                    return "WebView:" + string.Concat(lineasWeb.Select(l => Environment.NewLine + "  | " + l));
                default:
                    return null;
            }
        }

        private static string Fuente(ImageSource fuente) => (fuente as FileImageSource)?.File ?? fuente?.ToString() ?? "";

        /// <summary>What the element's Android renderer set on its native control.</summary>
        private static string NativoAndroid(VisualElement elemento)
        {
            if (!renderers.TryGetValue(elemento, out var renderer) || renderer == null)
                return "";
            var control = renderer.GetType().GetProperty("Control")?.GetValue(renderer) as Android.Widget.EditText;
            var partes = new List<string> { renderer.GetType().Name };
            if (control != null)
            {
                partes.Add("fondo " + control.Background);
                var lados = new[] { "izquierda", "arriba", "derecha", "abajo" };
                for (var i = 0; i < 4; i++)
                    if (control.CompoundDrawables[i] != null)
                        partes.Add("icono " + lados[i] + " " + control.CompoundDrawables[i]);
            }
            return " {" + string.Join(", ", partes) + "}";
        }
    }

    /// <summary>The user's commands, run on the main thread.</summary>
    internal static class Comandos
    {
        public static string Ejecutar(string comando, string argumento)
        {
            var app = Application.Current;
            // An open alert is modal, as on the phone.
            if (Pantalla.Alertas.Count > 0 && new[] { "type", "tap", "pick", "date", "select", "tab" }.Contains(comando))
                return "Hay una alerta abierta: answer BUTTON";
            switch (comando)
            {
                case "type":
                    {
                        var partes = argumento.Split(' ', 2);
                        if (!(Buscar(partes[0]) is InputView entrada))
                            return "No hay un campo " + partes[0];
                        if (!entrada.IsEnabled)
                            return "El campo está deshabilitado";
                        var texto = partes.ElementAtOrDefault(1) ?? "";
                        // The whole text is replaced in one step and cut to MaxLength, instead of
                        // being typed key by key at a cursor as on the phone, and the field is
                        // never focused.
                        entrada.Text = entrada.MaxLength >= 0 && texto.Length > entrada.MaxLength ? texto.Substring(0, entrada.MaxLength) : texto;
                        return null;
                    }
                case "pick":
                    {
                        var partes = argumento.Split(' ', 2);
                        if (!(Buscar(partes[0]) is Picker selector))
                            return "No hay una lista " + partes[0];
                        if (!selector.IsEnabled)
                            return "La lista está deshabilitada";
                        var indice = selector.Items.IndexOf(selector.Items.FirstOrDefault(i => string.Equals(i, partes.ElementAtOrDefault(1), StringComparison.OrdinalIgnoreCase)));
                        if (indice < 0)
                            return "No hay la opción " + partes.ElementAtOrDefault(1);
                        // The choice is set straight on SelectedIndex, and no selection dialog
                        // opens as it would on an Android picker.
                        selector.SelectedIndex = indice;
                        return null;
                    }
                case "date":
                    {
                        var partes = argumento.Split(' ', 2);
                        var fecha = Pantalla.DialogoFecha;
                        if (fecha == null || (partes[0].Length > 0 && Pantalla.Nombre(fecha) != partes[0]))
                            return "No hay un diálogo de fecha abierto para " + partes[0];
                        if (!DateTime.TryParseExact(partes.ElementAtOrDefault(1), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var dia))
                            return "Fecha no válida: " + partes.ElementAtOrDefault(1);
                        if (dia < fecha.MinimumDate || dia > fecha.MaximumDate)
                            return "El diálogo no permite esa fecha";
                        fecha.Date = dia;
                        Pantalla.DialogoFecha = null;
                        Pantalla.Enfocar(fecha, false);
                        return null;
                    }
                case "tap":
                    return Tocar(argumento);
                case "select":
                    {
                        var lista = Pantalla.Visibles(Pantalla.Hoja).OfType<SelectableItemsView>().FirstOrDefault(l => l.SelectionMode != SelectionMode.None);
                        var items = lista == null ? new List<object>() : Pantalla.Items(lista);
                        if (!int.TryParse(argumento, out var n) || n < 1 || n > items.Count)
                            return "No hay el elemento " + argumento;
                        lista.SelectedItem = items[n - 1];
                        return null;
                    }
                case "tab":
                    {
                        var pestanas = Pantalla.Cadena().OfType<TabbedPage>().LastOrDefault();
                        var pagina = pestanas?.Children.FirstOrDefault(p => string.Equals(p.Title, argumento, StringComparison.OrdinalIgnoreCase));
                        if (pagina == null)
                            return "No hay la pestaña " + argumento;
                        pestanas.CurrentPage = pagina;
                        return null;
                    }
                case "back":
                    {
                        var popup = Pantalla.Popups.LastOrDefault();
                        if (popup != null)
                        {
                            if (!popup.SendBackButtonPressed())
                                PopupNavigation.Instance.PopAsync();
                            return null;
                        }
                        var principal = app.MainPage;
                        var modales = principal.Navigation.ModalStack;
                        if (modales.Count > 0)
                        {
                            if (!modales[modales.Count - 1].SendBackButtonPressed())
                                principal.Navigation.PopModalAsync();
                            return null;
                        }
                        // When the root page does not handle Back, only a message is returned and
                        // the app keeps running, whereas Android would close the activity.
                        return principal.SendBackButtonPressed() ? null : "(Android cierra la aplicación)";
                    }
                case "answer":
                    {
                        var alerta = Pantalla.Alertas.LastOrDefault();
                        if (alerta == null || (argumento != alerta.Accept && argumento != alerta.Cancel))
                            return "No hay una alerta con el botón " + argumento;
                        Pantalla.Alertas.Remove(alerta);
                        alerta.SetResult(argumento == alerta.Accept);
                        return null;
                    }
                case "sleep":
                    // SendSleep and SendResume are called directly here, instead of coming from
                    // the activity's lifecycle callbacks as on Android.
                    app.SendSleep();
                    return null;
                case "resume":
                    app.SendResume();
                    return null;
                default:
                    return "Comandos: type NAME TEXT, tap TEXT-OR-NAME, pick NAME ITEM, date NAME dd/MM/yyyy, select N, tab TITLE, back, answer BUTTON, sleep, resume, wait SECONDS, quit";
            }
        }

        /// <summary>An element on screen by its x:Name: the top popup first, then the page.</summary>
        private static Element Buscar(string nombre)
        {
            var raiz = (Element)Pantalla.Popups.LastOrDefault() ?? Pantalla.Hoja;
            return Pantalla.Visibles(raiz).FirstOrDefault(e => Pantalla.Nombre(e) == nombre);
        }

        private static string Tocar(string objetivo)
        {
            var raiz = (Element)Pantalla.Popups.LastOrDefault() ?? Pantalla.Hoja;
            var visibles = Pantalla.Visibles(raiz).ToList();
            var elemento = visibles.FirstOrDefault(e => Pantalla.Nombre(e) == objetivo)
                ?? visibles.FirstOrDefault(e => Texto(e) == objetivo)
                ?? visibles.FirstOrDefault(e => e is Label && Texto(e)?.Contains(objetivo) == true);
            if (elemento == null)
                return "No se encontró " + objetivo;
            if (elemento is IButtonController boton && elemento is VisualElement ve && ve.IsEnabled)
            {
                // Only Clicked is raised, while a real touch on Android also raises Pressed and
                // Released around it.
                boton.SendClicked();
                return null;
            }
            if (elemento is Label etiqueta && etiqueta.FormattedText != null)
                elemento = etiqueta.FormattedText.Spans.FirstOrDefault(s => s.GestureRecognizers.Count > 0 && objetivo.Contains(s.Text)) ?? elemento;
            View vista = elemento as View ?? (elemento.Parent as View);
            if (elemento is Span span && span.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                foreach (var toque in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                    toque.SendTapped(vista);
                return null;
            }
            for (var e = elemento; e != null; e = e.Parent)
            {
                if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    foreach (var toque in v.GestureRecognizers.OfType<TapGestureRecognizer>())
                        toque.SendTapped(v);
                    return null;
                }
                if (e is VisualElement habilitado && habilitado.IsEnabled && (e is Button || e is ImageButton))
                    break;
            }
            return "No pasa nada al tocar " + objetivo;
        }

        private static string Texto(Element elemento)
        {
            switch (elemento)
            {
                case Button b: return b.Text;
                case ImageButton ib: return (ib.Source as FileImageSource)?.File;
                case Span s: return s.Text;
                case Label l: return l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;
                default: return null;
            }
        }
    }
}
