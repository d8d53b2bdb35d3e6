/*
 * Fetches application parameters when the view model is created. They are published both through
 * the Parametros property and in the session under "Parametros" for other code. The load starts
 * from the constructor without being awaited, so Parametros stays null until the response arrives.
 */
using Newtonsoft.Json;
using CalriMex.Helpers;
using CalriMex.Infrastructure;
using CalriMex.Services;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CalriMex.ViewModels
{
    public class ParametrosViewModel : BaseViewModel
    {
        private readonly IRestService restService;
        public ParametrosViewModel()
        {
            restService = DependencyService.Get<IRestService>();

            CargarParametros();
            Task.Delay(TimeSpan.FromSeconds(10));
        }

        private Parametros _parametros;
        public Parametros Parametros
        {
            get { return _parametros; }
            set { SetProperty(ref _parametros, value); }
        }

        private async void CargarParametros()
        {
            try
            {
                // Any exception from the request or from deserialisation is caught and written to
                // the console, which leaves Parametros unchanged.
                var result = await restService.GetAsync(Urls.CargarParametros);

                if (result.StatusCode.Equals(HttpStatusCode.OK))
                {
                    Parametros = JsonConvert.DeserializeObject<Parametros>(await result.Content.ReadAsStringAsync());

                    SesionHelper.SetObject("Parametros", Parametros);
                }
                else
                {
                    // A non-200 response clears the property but leaves any earlier session copy
                    // under "Parametros" untouched.
                    Parametros = null;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
