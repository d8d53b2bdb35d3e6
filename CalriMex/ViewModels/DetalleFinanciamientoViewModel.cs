/*
 * Exposes the financing stored in the session under "SelectedFinanciamiento" for the detail page.
 * It scales its TasaInteres by Constantes.Cien and records an audit entry without waiting for it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using CalriMex.ViewModels;
using CalriMex.Models;
using CalriMex.Helpers;
using CalriMex.Services;
using CalriMex.Infrastructure;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace CalriMex.ViewModels
{
    public class DetalleFinanciamientoViewModel : BaseViewModel
    {
        private Financiamiento _financiamiento;
        public Financiamiento Financiamiento
        {
            get { return _financiamiento; }
            set { SetProperty(ref this._financiamiento, value, nameof(Financiamiento)); }
        }

        public DetalleFinanciamientoViewModel()
        {
            Financiamiento = SesionHelper.GetObject<Financiamiento>("SelectedFinanciamiento");
            // A missing session entry throws here, in the constructor. The rate is multiplied on
            // the object GetObject returned, once per view model built.
            Financiamiento.TasaInteres = Financiamiento.TasaInteres * Constantes.Cien;

            this.RegistrarAuditoria();
        }

        /// <summary>
        /// Because this is async void, the constructor cannot await it, and any failure is only
        /// logged.
        /// </summary>
        private async void RegistrarAuditoria()
        {
            try
            {
                var rest = DependencyService.Get<IRestService>();
                await rest.RegistrarAuditoria(Mensajes.DetalleFinanciamiento);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }

}
