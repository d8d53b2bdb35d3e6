using System;
using System.Diagnostics;
using System.Threading.Tasks;
using CalriMex.Helpers;
using CalriMex.Infrastructure;
using CalriMex.ViewModels;
using CalriMex.Views.Usuario;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CalriMex
{
    public partial class App : Application
    {
        /// <summary>
        /// Shared by OnSleep and OnResume; it runs only while a signed-in user has the app in the
        /// background.
        /// </summary>
        private static readonly Stopwatch stopWatch = new Stopwatch();
        public App()
        {
            InitializeComponent();

            var vm = new ParametrosViewModel();

            var appId = Preferences.Get("AppId", string.Empty);
            // A missing or blank value counts as absent, so the identifier is generated once and
            // reused on later launches.
            if (string.IsNullOrWhiteSpace(appId))
            {
                appId = Guid.NewGuid().ToString();
                Preferences.Set("AppId", appId);
            }

            MainPage = new NavigationPage(new Login());
        }

        protected async override void OnStart()
        {            
            await Task.Delay(TimeSpan.FromSeconds(10));
        }

        protected override void OnSleep()
        {
            // Solo inicia la medición del tiempo de inactividad si el usuario ya inició sesión y el reloj está detenido
            if (SesionHelper.GetObject("IsLoggedIn", false) && !stopWatch.IsRunning)
                stopWatch.Restart();
            else
                stopWatch.Stop();
        }

        protected override void OnResume()
        {
            // Si la APP estaba funcionando normalmente, se debe cargar el tiempo máximo de inactividad
            Parametros vm = SesionHelper.GetObject<Parametros>("Parametros");

            // Si se detiene la APP y el tiempo de inactividad es superior o igual al máximo indicado, saca al usuario de la sesión
            if (stopWatch.IsRunning)
            {
                // Elapsed minutes are fractional: with a limit of 5, 4.9 keeps the session and 5.0
                // ends it.
                if (stopWatch.Elapsed.TotalMinutes >= vm.MinutosInactividadMovil)
                {
                    // With the flag cleared, later sleeps do not start timing until the user logs
                    // in again.
                    SesionHelper.SetObject("IsLoggedIn", false);
                    Application.Current.MainPage.DisplayAlert("Atención", Mensajes.SesionExpridada, "Ok");
                    Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new Login()));
                }
            }

            // Y deja detenido el reloj
            stopWatch.Stop();
        }
    }
}
