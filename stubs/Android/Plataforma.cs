// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android), which needs a
// phone: Forms.Init, FormsAppCompatActivity, the renderer base classes and the phone's main thread.
// The main thread is a single-thread loop with its own SynchronizationContext that runs taps, async
// continuations, Device.BeginInvokeOnMainThread and Device.StartTimer ticks, as Android's looper does.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new Platform.Android.ServiciosAndroid();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new Platform.Android.RecursosSistema());
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>The phone's main thread.</summary>
    public sealed class HiloPrincipal : SynchronizationContext
    {
        private readonly BlockingCollection<Action> cola = new BlockingCollection<Action>();
        private readonly Thread hilo;
        private long ejecutadas;
        private volatile bool ocupado;

        public HiloPrincipal()
        {
            Actual = this;
            hilo = new Thread(Ciclo) { IsBackground = true, Name = "main" };
            hilo.Start();
        }

        public static HiloPrincipal Actual { get; private set; }

        public bool EsHiloPrincipal => Thread.CurrentThread == hilo;

        /// <summary>Actions queued and not yet run, or running now.</summary>
        public int Pendientes => cola.Count + (ocupado ? 1 : 0);

        /// <summary>How many actions have run so far.</summary>
        public long Ejecutadas => Interlocked.Read(ref ejecutadas);


        private void Ciclo()
        {
            SetSynchronizationContext(this);
            foreach (var accion in cola.GetConsumingEnumerable())
            {
                ocupado = true;
                try
                {
                    accion();
                }
                catch (Exception ex)
                {
                    // The exception is logged and the loop goes on with the next action, whereas
                    // on Android an uncaught exception on the main thread ends the app's process.
                    Console.Error.WriteLine("FATAL EXCEPTION: main " + ex);
                }
                finally
                {
                    ocupado = false;
                    Interlocked.Increment(ref ejecutadas);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state) => cola.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (EsHiloPrincipal)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var hecho = new ManualResetEventSlim())
            {
                cola.Add(() =>
                {
                    try { d(state); }
                    catch (Exception ex) { error = ex; }
                    finally { hecho.Set(); }
                });
                hecho.Wait();
            }
            if (error != null)
                throw new TargetInvocationException(error);
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    internal sealed class ServiciosAndroid : IPlatformServices
    {
        private static readonly HttpClient http = new HttpClient();

        private static HiloPrincipal Hilo => HiloPrincipal.Actual ?? new HiloPrincipal();

        public bool IsInvokeRequired => !Hilo.EsHiloPrincipal;

        /// <summary>
        /// Always Light here, while on Android the theme follows the device's night-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Hilo.Post(_ => action(), null);

        public Ticker CreateTicker() => new TickerAndroid();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>
        /// These are fixed sizes that ignore targetElementType and useOldSizes, both of which the
        /// Android platform uses to pick a size.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Subtitle: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() =>
            throw new NotSupportedException("Isolated storage is not part of the device stand-in.");

        /// <summary>
        /// The URI is only logged, whereas Android starts an activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.Error.WriteLine("I/ActivityManager: START " + uri);

        /// <summary>Like Android's Handler.PostDelayed: each tick runs on the main thread and the
        /// next one is scheduled only while the callback returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer temporizador = null;
            temporizador = new Timer(_ =>
            {
                temporizador.Dispose();
                Hilo.Post(__ =>
                {
                    if (callback())
                        StartTimer(interval, callback);
                }, null);
            });
            temporizador.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Environment.Exit(0);

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(double.IsInfinity(widthConstraint) ? 100 : widthConstraint, 40));
    }

    internal sealed class TickerAndroid : Ticker
    {
        private Timer temporizador;

        protected override void EnableTimer()
        {
            var inicio = Stopwatch.StartNew();
            temporizador = new Timer(_ => HiloPrincipal.Actual?.Post(__ => SendSignals((int)inicio.ElapsedMilliseconds), null), null, 0, 16);
        }

        protected override void DisableTimer()
        {
            temporizador?.Dispose();
            temporizador = null;
        }
    }

    internal sealed class RecursosSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>Makes the app current and starts it once OnCreate has returned, as Android's
        /// OnStart does.</summary>
        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before LoadApplication.");
            Application.SetCurrentApplication(application);
            Device.BeginInvokeOnMainThread(application.SendStart);
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.View, IVisualElementRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(global::Android.Content.Context context) : base(context) { }

        public TView Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control) => Control = control;

        public void SetElement(VisualElement element)
        {
            var anterior = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(anterior, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText>
    {
        public EntryRenderer(global::Android.Content.Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
                SetNativeControl(new global::Android.Widget.EditText(Context));
        }
    }

    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        public PickerRenderer(global::Android.Content.Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
                SetNativeControl(new global::Android.Widget.EditText(Context));
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            int Canal(double valor) => (int)(255 * Math.Max(0, Math.Min(1, valor)));
            return new global::Android.Graphics.Color(Canal(self.A), Canal(self.R), Canal(self.G), Canal(self.B));
        }
    }
}
