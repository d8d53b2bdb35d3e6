using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using CalriMex.Helpers;
using CalriMex.Infrastructure;
using CalriMex.Services;
using CalriMex.Models;
using System.Net.Http;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;

namespace CalriMex.ViewModels
{
    //Aca obetengo los datos de la simulacion
    public class SimuladorViewModel : BaseViewModel
    {
        /// <summary>
        /// Every simulator figure is formatted with InvariantCulture and "#,##0.00", so the strings
        /// exposed to the view always use a comma group separator and a dot decimal point, e.g.
        /// 1234.5 shows as "1,234.50".
        /// </summary>
        private readonly IRestService rest;
        private readonly IPDFService pdfService;
        private DateTime _fechaMinima;
        private DateTime _fechaMaxima;
        private string _textoFecha;
        private Financiamiento _financiamiento;
        private string _interesMoratorio;
        private string _interesCompensado;
        private string _saldoCapital;
        private string _intereses;
        private string _totalDeuda;
        private bool _verMensaje;
        private bool _verInfo;
        private int _cuotas;
        private readonly Parametros param;
        public DateTime FechaMinima
        {
            get { return _fechaMinima; }
            set => SetProperty(ref _fechaMinima, value);

        }
        public DateTime FechaMaxima
        {
            get { return _fechaMaxima; }
            set => SetProperty(ref _fechaMaxima, value);

        }
        public string TextoFecha { get => _textoFecha; set => SetProperty(ref _textoFecha, value); }
        public Financiamiento Financiamiento { get => _financiamiento; set => SetProperty(ref _financiamiento, value); }
        public string InteresMoratorio { get => _interesMoratorio; set => SetProperty(ref _interesMoratorio, value); }
        public string InteresCompensado { get => _interesCompensado; set => SetProperty(ref _interesCompensado, value); }
        public string SaldoCapital { get => _saldoCapital; set => SetProperty(ref _saldoCapital, value); }
        public string Intereses { get => _intereses; set => SetProperty(ref _intereses, value); }
        public string TotalDeuda { get => _totalDeuda; set => SetProperty(ref _totalDeuda, value); }
        public bool VerMensaje { get => _verMensaje; set => SetProperty(ref _verMensaje, value); }
        public bool VerInfo { get => _verInfo; set => SetProperty(ref _verInfo, value); }
        public int Cuotas { get => _cuotas; set => SetProperty(ref _cuotas, value); }

        /// <summary>
        /// Reads "Parametros" from the session in the constructor, so that object must be stored
        /// before this view model is built, because its MaximoDiasSimulacion and CuotasAtradas are
        /// read here.
        /// </summary>
        public SimuladorViewModel()
        {
            pdfService = DependencyService.Get<IPDFService>();
            rest = DependencyService.Get<IRestService>();
            param = SesionHelper.GetObject<Parametros>("Parametros");
            Financiamiento = new Financiamiento();
            _fechaMinima = DateTime.Today;
            // Sets the backing fields directly, so no property-changed notification is raised
            // while the object is being built.
            _fechaMaxima = DateTime.Today.AddDays(param.MaximoDiasSimulacion);
            _textoFecha = "00/00/0000";
            _cuotas = param.CuotasAtradas;
            _totalDeuda = "0";
            _intereses = "0";
            _saldoCapital = "0";
        }

        /// <summary>
        /// Recomputes capital, interest and total debt for the chosen date. Nothing is updated past
        /// the rate fields unless the server answers 200 OK, and VerInfo only turns true after a
        /// full calculation.
        /// </summary>
        public async Task CambiarFechaMaxima(DateTime dateSelected)
        {
            // The upper date limit is re-read from the session on every call, so a changed
            // MaximoDiasSimulacion is picked up without rebuilding the view model.
            FechaMaxima = DateTime.Today.AddDays(SesionHelper.GetObject<Parametros>("Parametros").MaximoDiasSimulacion);
            TextoFecha = dateSelected.ToString("dd/MM/yyyy");
            Financiamiento = SesionHelper.GetObject<Financiamiento>("SelectedFinanciamiento");
            string _FlagCalc8515 = Financiamiento.FlagCalc8515;
            decimal intc;
            // TasaInteres is held as a fraction and shown as a percentage, e.g. 0.12 becomes
            // "12.00".
            intc = (Financiamiento.TasaInteres * Constantes.Cien);
            InteresCompensado = intc.ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
            DateTime fanterior = Financiamiento.FechaGene;
            decimal dcuota = Financiamiento.DobleCuota;

            // The warning shows only when the loan is strictly more instalments behind than the
            // configured limit; equal to the limit does not show it.
            if (Financiamiento.CuotasAtrasadas > this.param.CuotasAtradas)
            {
                VerMensaje = true;
            }
            else
            {
                VerMensaje = false;
            }

            decimal intm;
            intm = (Financiamiento.TasaMora * Constantes.Cien);
            InteresMoratorio = intm.ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
            List<Cronograma> TablaCronograma = SesionHelper.GetObject<List<Cronograma>>("ListaCronograma");
            // First instalment due on or after the chosen date, taken in date order; the last one
            // when every instalment is earlier.
            var CuotaPosterior = TablaCronograma.OrderBy(m => m.FechaPago).FirstOrDefault(m => m.FechaPago >= dateSelected) ?? TablaCronograma.OrderBy(m => m.FechaPago).LastOrDefault();

            var responseCalculos = await rest.GetAsync(Urls.ObtenerCalculosSimulador + _financiamiento.CodigoFinanciamiento);
            
            if (responseCalculos.StatusCode.Equals(HttpStatusCode.OK))
            {
                var data = await responseCalculos.Content.ReadAsStringAsync();

                string json_asistencia = data;
                CalculosSimulador calculosResult = new CalculosSimulador();
                calculosResult = JsonConvert.DeserializeObject<CalculosSimulador>(json_asistencia);
                // Each part is rounded to cents before adding, e.g. 1000.004 + 25.005 gives
                // 1000.00 + 25.00 = 1025.00. Intereses is nullable and .Value is read directly.
                decimal totalProximaCuota = decimal.Round(calculosResult.SaldoCapital, 2) + decimal.Round((calculosResult.Intereses.Value), 2);
                decimal capital_aux = decimal.Round(calculosResult.SaldoCapital, 2);

                List<Cronograma> lCronicca = SesionHelper.GetObject<List<Cronograma>>("ListaCronograma");
                decimal p;
                p = default(decimal);
                var UltimaCuotaCronograma = lCronicca.OrderBy(m => m.FechaPago).LastOrDefault();
                // With a non-empty schedule the reference instalment is the next one due after
                // now, or the last one when none is; with an empty schedule it falls back to the
                // last entry stored under "ListaCronogramaUltCuota".
                if (lCronicca.Count != 0)
                {
                    UltimaCuotaCronograma = lCronicca.OrderBy(m => m.FechaPago).FirstOrDefault(m => m.FechaPago > DateTime.Now) ?? lCronicca.OrderBy(m => m.FechaPago).LastOrDefault();
                }
                else
                {
                    UltimaCuotaCronograma = SesionHelper.GetObject<List<Cronograma>>("ListaCronogramaUltCuota").OrderBy(m => m.FechaPago).LastOrDefault();
                }
                DateTime fechause = UltimaCuotaCronograma.FechaPago;

                decimal interesDiario = new decimal();
                // Flag "N" uses a 365-day year and any other value a 360-day year; the flag is
                // trimmed before comparing.
                if (_FlagCalc8515.Trim() == "N")
                {
                    interesDiario = decimal.Divide(1, 365);
                }
                else
                {
                    interesDiario = decimal.Divide(1, 360);
                }

                decimal bcalt0 = (1 + Financiamiento.TasaInteres);
                decimal candtl = (decimal)(dateSelected - fechause).TotalDays;

                decimal Interescorridos;
                // Compounds the annual rate over the elapsed days: (1 + rate)^(days/year) - 1,
                // rounded to 5 decimals. E.g. rate 0.12, 30 days, 360-day year gives about
                // 0.00949.
                decimal base_ESUR = decimal.Round((decimal)Math.Pow((double)bcalt0, (double)(candtl * interesDiario)), 5) - 1;

                // p stays at its default of zero, so Interescorridos is always zero here.
                Interescorridos = p * base_ESUR;
                decimal interesDiario0;
                if (_FlagCalc8515.Trim() == "N")
                {
                    interesDiario0 = decimal.Divide(1, 365);
                }
                else
                {
                    interesDiario0 = decimal.Divide(1, 360);
                }

                // Daily rate equivalent to the annual rate, e.g. 1.12^(1/360) - 1 is about
                // 0.000315 per day.
                decimal formPowVal = (decimal)(Math.Pow((double)(1 + (double)Financiamiento.TasaInteres), (double)interesDiario0) - 1);
                double fdiaselt0 = dateSelected.Subtract(fechause).TotalDays;
                // Length of the month before the reference instalment, found by stepping back 30
                // days; subtracting it gives the start of that instalment's period.
                int slt0 = DateTime.DaysInMonth(fechause.AddDays(-30).Year, fechause.AddDays(-30).Month);
                double fdias360 = dateSelected.Subtract(fechause.AddDays(-slt0)).TotalDays;
                double fdias360_2 = dateSelected.Subtract(fechause.AddDays(-slt0)).TotalDays;

                // With a double instalment the day count runs from FechaGene instead of from the
                // start of the reference instalment's period.
                if (dcuota > 1)
                {
                    fdias360_2 = dateSelected.Subtract(fanterior).TotalDays;
                }
                else
                {
                    fdias360_2 = dateSelected.Subtract(fechause.AddDays(-slt0)).TotalDays;
                }

                // With a schedule the day counts are measured against the first instalment due on
                // or after the chosen date; otherwise against the reference instalment.
                if (lCronicca.Count != 0)
                {
                    fdiaselt0 = dateSelected.Subtract(CuotaPosterior.FechaPago).TotalDays;
                    slt0 = System.DateTime.DaysInMonth(Convert.ToInt16(CuotaPosterior.FechaPago.AddDays(-30).Year), Convert.ToInt16(CuotaPosterior.FechaPago.AddDays(-30).Month));
                    fdias360 = dateSelected.Subtract(CuotaPosterior.FechaPago.AddDays(-slt0)).TotalDays;
                }
                else
                {
                    fdiaselt0 = dateSelected.Subtract(fechause).TotalDays;
                    slt0 = System.DateTime.DaysInMonth(Convert.ToInt16(fechause.AddDays(-30).Year), Convert.ToInt16(fechause.AddDays(-30).Month));
                    fdias360 = dateSelected.Subtract(fechause.AddDays(-slt0)).TotalDays;
                }
               
                double fdias360anterior = dateSelected.Subtract(Financiamiento.FechaAnterior).TotalDays;
                decimal formPowValInt = 1 + formPowVal;
                // A negative exponent here gives a discount factor; the branches below recompute
                // it with a positive exponent before use.
                double formPowValTMItelt0 = Math.Pow((double)formPowValInt, fdias360anterior * -1) - 1;

                decimal interesDiario0TMO;
                // The default-interest rate always uses a 360-day year, whatever the flag says.
                interesDiario0TMO = decimal.Divide(1, 360);
                decimal bca = decimal.Round((decimal)Math.Pow((double)((1) + (double)Financiamiento.TasaMora), (double)(candtl * interesDiario0TMO)), 8) - 1;
                decimal interesDiario0TMO_Aux;
                interesDiario0TMO_Aux = decimal.Divide(1, 360);
                decimal interesDiario0TMO2 = (decimal)(Math.Pow((double)(1 + Financiamiento.TasaMora), (double)interesDiario0TMO_Aux) - 1);
                decimal formPowValIntTMO = 1 + interesDiario0TMO2;
                double formPowValTMOelt0 = Math.Pow((double)formPowValIntTMO, fdias360anterior * -1) - 1;
                DateTime fechahoy = new DateTime();
                fechahoy = DateTime.Now;
                fechahoy.ToString("dd/MM/yyyy");
                var PrimeraCuotaCronograma = lCronicca.OrderBy(m => m.FechaPago).FirstOrDefault();
                // Start date of the schedule; with an empty schedule it is the stored last
                // instalment, same as the reference date.
                if (lCronicca.Count != 0)
                {
                    PrimeraCuotaCronograma = lCronicca.OrderBy(m => m.FechaPago).FirstOrDefault();
                }
                else
                {
                    PrimeraCuotaCronograma = SesionHelper.GetObject<List<Cronograma>>("ListaCronogramaUltCuota").OrderBy(m => m.FechaPago).LastOrDefault();
                }
                DateTime fechaoperacion = PrimeraCuotaCronograma.FechaPago;
                decimal textbox1;
                textbox1 = default(decimal);
                decimal textbox2;
                textbox2 = default(decimal);
                decimal textbox3;
                textbox3 = default(decimal);
                decimal textbox4;
                textbox4 = default(decimal);
                decimal textbox5;
                textbox5 = default(decimal);
                // Only flag "S" takes the default debt into account; every other flag leaves it at
                // zero, so it subtracts nothing.
                if (_FlagCalc8515.Trim() == "S")
                {
                    textbox5 = decimal.Round(Financiamiento.DeudaMora, 2);
                }
                // Three cases follow: a date up to now, a future date on or after the first
                // instalment, and a future date before it.
                if (DateTime.Now >= dateSelected)
                {
                    formPowValTMItelt0 = Math.Pow((double)formPowValInt, fdias360anterior) - 1;
                    SaldoCapital = decimal.Round(Financiamiento.SaldoCapital, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                    decimal deudmoratoria = Financiamiento.DeudaAtrasada;
                    // A negative DeudaAtrasada is read as a credit in the client's favour and
                    // turned positive; a zero or positive value counts as no credit.
                    if (deudmoratoria < 0)
                    {
                        deudmoratoria = deudmoratoria * -1;
                    }
                    else
                    {
                        deudmoratoria = 0;
                    }
                    textbox1 = (totalProximaCuota - textbox5) * (decimal)(formPowValTMItelt0);
                    formPowValTMOelt0 = Math.Pow((double)formPowValIntTMO, fdias360anterior) - 1;
                    if (_FlagCalc8515.Trim() == "N")
                    {
                        textbox2 = 0;
                    }
                    else
                    {
                        textbox2 = decimal.Round((totalProximaCuota - textbox5) * ((decimal)formPowValTMOelt0), 5);
                    }
                    // Capital still to fall due after the chosen date, summed from cents-rounded
                    // instalments.
                    textbox3 = lCronicca.Where(m => m.FechaPago > dateSelected).Sum(m => decimal.Round(m.Capital, 2));
                    formPowValTMItelt0 = Math.Pow((double)formPowValInt, fdias360_2) - 1;
                    decimal Variablev2 = decimal.Round(textbox3 * (decimal)(formPowValTMItelt0), 2);

                    // When the credit covers all accrued interest, interest shows as zero and the
                    // surplus is taken off the capital balance.
                    if (decimal.Round(calculosResult.Intereses.Value + textbox1 + Variablev2 + textbox2, 2) < deudmoratoria)
                    {
                        decimal difdeudmoratoria = deudmoratoria - decimal.Round(calculosResult.Intereses.Value + textbox1 + Variablev2 + textbox2, 2);
                        Intereses = "0";
                        SaldoCapital = decimal.Round(Financiamiento.SaldoCapital - difdeudmoratoria, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        Intereses = decimal.Round(calculosResult.Intereses.Value + textbox1 + Variablev2 + textbox2 - deudmoratoria, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    Decimal d = decimal.Round(Financiamiento.DeudaAtrasada - Financiamiento.Mora + textbox1 + textbox2 - deudmoratoria, 2);

                }
                else if (dateSelected >= fechaoperacion)
                {
                    textbox4 = decimal.Round(decimal.Zero, 2);
                    if (lCronicca.Count != 0)
                    {
                        // The interest up to the reference instalment is accrued from
                        // FechaAnterior to that instalment, and then from the instalment to the
                        // chosen date.
                        fdiaselt0 = fechause.Subtract(Financiamiento.FechaAnterior).TotalDays;
                        formPowValTMItelt0 = Math.Pow((double)formPowValInt, fdiaselt0) - 1;
                        textbox4 = decimal.Round((totalProximaCuota - textbox5) * ((decimal)formPowValTMItelt0), 2);
                        formPowValTMOelt0 = Math.Pow((double)formPowValIntTMO, fdiaselt0) - 1;
                        if (_FlagCalc8515.Trim() == "N")
                        {
                            textbox2 = 0;
                        }
                        else
                        {
                            textbox2 = decimal.Round((totalProximaCuota - textbox5) * (decimal)(formPowValTMOelt0), 2);
                        }


                        UltimaCuotaCronograma = lCronicca.OrderBy(m => m.FechaPago).FirstOrDefault(m => m.FechaPago > DateTime.Now) ?? lCronicca.OrderBy(m => m.FechaPago).LastOrDefault();
                        if (lCronicca.Count != 0)
                        {
                            UltimaCuotaCronograma = lCronicca.OrderBy(m => m.FechaPago).FirstOrDefault(m => m.FechaPago > DateTime.Now) ?? lCronicca.OrderBy(m => m.FechaPago).LastOrDefault();
                        }
                        else
                        {
                            UltimaCuotaCronograma = SesionHelper.GetObject<List<Cronograma>>("ListaCronogramaUltCuota").OrderBy(m => m.FechaPago).LastOrDefault();
                        }
                        fechaoperacion = UltimaCuotaCronograma.FechaPago;

                        decimal textboxdfv1 = Financiamiento.DeudaAtrasada;
                        decimal textboxdfv2 = Financiamiento.DeudaAtrasada * -1;
                        if (textboxdfv1 < 0)
                        {
                            textboxdfv1 = textboxdfv1 * -1;
                        }
                        else
                        {
                            textboxdfv1 = 0;
                        }


                        decimal corrido1;
                        corrido1 = default(decimal);
                        corrido1 = decimal.Round(UltimaCuotaCronograma.Interes, 2);
                        decimal corridom = decimal.Round(UltimaCuotaCronograma.Capital, 2);

                        decimal corridosmismomes = decimal.Round(UltimaCuotaCronograma.Interes, 2);

                        // The credit is applied to the reference instalment's interest first and
                        // then to its capital; whatever is left of either remains.
                        if (textboxdfv1 < corrido1)
                        {

                            corrido1 = decimal.Round(UltimaCuotaCronograma.Interes - textboxdfv1, 2);
                            textboxdfv1 = 0;
                        }
                        else
                        {
                            textboxdfv1 = textboxdfv1 - corrido1;
                            corrido1 = 0;
                        }
                        decimal corridom2 = decimal.Round(UltimaCuotaCronograma.Capital - textboxdfv1, 2);


                        // From here totalProximaCuota includes the reference instalment and the
                        // accrued amounts, and it is the base for the interest after that
                        // instalment.
                        totalProximaCuota = totalProximaCuota + corrido1 + corridom2 + textbox4 + textbox2;
                        textbox3 = lCronicca.Where(m => m.FechaPago > dateSelected).Sum(m => decimal.Round(m.Capital, 2));
                        decimal capi = textbox3;

                        SaldoCapital = decimal.Round(calculosResult.SaldoCapital + capi + corridom2, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);


                        fdiaselt0 = dateSelected.Subtract(fechaoperacion).TotalDays;
                        formPowValTMItelt0 = Math.Pow((double)formPowValInt, fdiaselt0) - 1;
                        decimal textboxm;
                        textboxm = default(decimal);

                        if (_FlagCalc8515.Trim() == "N")
                        {
                            textboxm = 0;
                        }
                        else
                        {
                            textboxm = decimal.Round(totalProximaCuota * (decimal)(formPowValTMItelt0), 2);
                        }
                        decimal textboxk = decimal.Round(capi * ((decimal)formPowValTMItelt0), 2);
                        formPowValTMOelt0 = Math.Pow((double)formPowValIntTMO, fdiaselt0) - 1;
                        if (_FlagCalc8515.Trim() == "N")
                        {
                            textbox1 = decimal.Round(((totalProximaCuota) * (decimal)(formPowValTMItelt0)), 2);
                        }
                        else
                        {
                            textbox1 = decimal.Round((totalProximaCuota - textbox5) * (decimal)(formPowValTMOelt0), 2);
                        }
                        decimal nn2 = decimal.Round((totalProximaCuota - textbox5) * (decimal)formPowValTMItelt0, 2);

                        // When the credit exceeds the reference instalment's capital and interest,
                        // what is left is taken off the remaining capital and every accrued term
                        // is cleared.
                        if (textboxdfv2 > corridom + corridosmismomes)
                        {
                            textboxdfv2 = textboxdfv2 - (corridom + corridosmismomes + textboxk);
                            SaldoCapital = decimal.Round(capi - textboxdfv2, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                            corrido1 = 0;
                            textbox4 = 0;
                            textbox1 = 0;
                            textbox2 = 0;
                            textboxk = 0;
                            textboxm = 0;
                        }
                        Intereses = decimal.Round(calculosResult.Intereses.Value + corrido1 + textbox4 + textbox1 + textbox2 + textboxm + textboxk, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);

                    }
                    else
                    {
                        fdiaselt0 = dateSelected.Subtract(Financiamiento.FechaAnterior).TotalDays;
                        formPowValTMItelt0 = Math.Pow((double)formPowValInt, fdiaselt0) - 1;
                        textbox4 = decimal.Round((totalProximaCuota - textbox5) * ((decimal)formPowValTMItelt0), 2);
                        formPowValTMOelt0 = Math.Pow((double)formPowValIntTMO, fdiaselt0) - 1;
                        if (_FlagCalc8515.Trim() == "N")
                        {
                            textbox2 = 0;
                        }
                        else
                        {
                            textbox2 = decimal.Round((totalProximaCuota - textbox5) * ((decimal)formPowValTMOelt0), 2);
                        }
                        // With no schedule the capital returned by the server is added into the
                        // interest figure, so SaldoCapital shows zero.
                        SaldoCapital = "0";
                        Intereses = (decimal.Round(calculosResult.Intereses.Value + calculosResult.SaldoCapital + textbox4 + textbox2, 2)).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);

                    }
                }
                else
                {
                    formPowValTMItelt0 = Math.Pow((double)formPowValInt, fdias360anterior) - 1;
                    SaldoCapital = decimal.Round(Financiamiento.SaldoCapital, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                    decimal textboxdfv1 = Financiamiento.DeudaAtrasada;
                    decimal textboxdfv2 = Financiamiento.DeudaAtrasada * -1;


                    if (textboxdfv1 < 0)
                    {
                        textboxdfv1 = textboxdfv1 * -1;
                    }
                    else
                    {
                        textboxdfv1 = 0;
                    }

                    // The credit is taken off the next instalment only if it fits whole; otherwise
                    // it stays and is handled below.
                    if (totalProximaCuota >= textboxdfv1)
                    {
                        totalProximaCuota = totalProximaCuota - textboxdfv1;
                        textboxdfv1 = 0;
                    }

                    textbox1 = (totalProximaCuota - textbox5) * (decimal)(formPowValTMItelt0);
                    formPowValTMOelt0 = Math.Pow((double)formPowValIntTMO, fdias360anterior) - 1;
                    if (_FlagCalc8515.Trim() == "N")
                    {
                        textbox2 = 0;
                    }
                    else if (totalProximaCuota >= textboxdfv1)
                    {
                        textbox2 = decimal.Round((totalProximaCuota - textbox5 - textboxdfv1) * ((decimal)formPowValTMOelt0), 2);
                    }
                    else
                    {
                        textbox2 = decimal.Round((totalProximaCuota - textbox5) * ((decimal)formPowValTMOelt0), 2);
                    }


                    textbox3 = lCronicca.Where(m => m.FechaPago > dateSelected).Sum(m => decimal.Round(m.Capital, 2));
                    formPowValTMItelt0 = Math.Pow((double)formPowValInt, fdias360) - 1;
                    decimal Variablev2 = decimal.Round(textbox3 * ((decimal)formPowValTMItelt0), 2);

                    if (Financiamiento.DeudaAtrasada - Financiamiento.Mora < 0 && textbox1 < (Financiamiento.DeudaAtrasada - Financiamiento.Mora) * -1)
                    {
                        textbox1 = 0;
                        if (totalProximaCuota >= textboxdfv1)
                        {
                            Variablev2 = Variablev2 - textboxdfv1 - Financiamiento.Mora - (textbox1 + textbox2);
                        }
                        else
                        {
                            Variablev2 = Variablev2 - Financiamiento.Mora - (textbox1 + textbox2);
                        }

                    }

                    // When the credit exceeds the interest accrued on future capital plus default
                    // interest, the rest is taken off the remaining capital and the interest terms
                    // are cleared.
                    if (textboxdfv2 > Variablev2 + textbox2)
                    {
                        textboxdfv2 = textboxdfv2 - (Variablev2 + textbox2);
                        SaldoCapital = decimal.Round(textbox3 - textboxdfv2, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                        textbox1 = 0;
                        Variablev2 = 0;
                        textbox2 = 0;
                        textbox4 = 0;
                    }

                    Intereses = (decimal.Round(calculosResult.Intereses.Value + textbox1 + Variablev2 + textbox2, 2)).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                    Decimal d = (decimal.Round(Financiamiento.DeudaAtrasada - Financiamiento.Mora + textbox1 + textbox2, 2));

                }


                // Parses back the invariant strings set above, so both must keep the
                // InvariantCulture format or the parse fails or misreads the group separator, e.g.
                // "1,234.50" + "56.00" gives "1,290.50".
                TotalDeuda = (decimal.Round(Convert.ToDecimal(SaldoCapital, System.Globalization.CultureInfo.InvariantCulture) + Convert.ToDecimal(Intereses, System.Globalization.CultureInfo.InvariantCulture), 2)).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);

                VerInfo = true;
                // Audit entry is written only after a successful calculation and uses the device's
                // short date format.
                await rest.RegistrarAuditoria(Helpers.Mensajes.RealizoSimulacion + dateSelected.ToShortDateString());
            }
        }
    }
}
