/*
 * Computes a payoff simulation for the financing stored in the session at a date the user picks,
 * and exposes the results as InvariantCulture strings bound to the view. The constructor sets the
 * selectable date window and default values from the session's "Parametros". CambiarFechaMaxima
 * does all the work each time a date is chosen. It reloads the selected Financiamiento and the
 * instalment schedule ("ListaCronograma") from the session, fetches server figures for the
 * financing code, and picks one of three cases by where the chosen date falls: not after now, on
 * or after the first instalment, or between the two. Each case fills SaldoCapital and Intereses,
 * TotalDeuda is their sum parsed back from those strings, and the simulation is then recorded
 * through RegistrarAuditoria.
 */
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
        /// <summary>
        /// Parameters read once from the session in the constructor. Both the constructor and the
        /// arrears check in CambiarFechaMaxima read its fields directly, so it must be present.
        /// </summary>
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
        /// Resolves the PDF and REST services through DependencyService, and needs a Parametros
        /// object already stored in the session under "Parametros". Initial values go straight into
        /// the backing fields, so no change notifications fire during construction. The selectable
        /// range runs from today to MaximoDiasSimulacion days ahead; for example, 90 allows today
        /// through today plus 90 days.
        /// </summary>
        public SimuladorViewModel()
        {
            pdfService = DependencyService.Get<IPDFService>();
            rest = DependencyService.Get<IRestService>();
            param = SesionHelper.GetObject<Parametros>("Parametros");
            Financiamiento = new Financiamiento();
            _fechaMinima = DateTime.Today;
            _fechaMaxima = DateTime.Today.AddDays(param.MaximoDiasSimulacion);
            _textoFecha = "00/00/0000";
            _cuotas = param.CuotasAtradas;
            _totalDeuda = "0";
            _intereses = "0";
            _saldoCapital = "0";
        }

        /// <summary>
        /// Recomputes every figure for dateSelected. It needs "Parametros",
        /// "SelectedFinanciamiento" and "ListaCronograma" in the session, plus
        /// "ListaCronogramaUltCuota" when the schedule is empty. The rates and the arrears flag are
        /// set before the server call. The amounts, VerInfo and the audit entry change only when
        /// the server answers OK, so on any other status the previous amounts stay displayed.
        /// </summary>
        public async Task CambiarFechaMaxima(DateTime dateSelected)
        {
            FechaMaxima = DateTime.Today.AddDays(SesionHelper.GetObject<Parametros>("Parametros").MaximoDiasSimulacion);
            TextoFecha = dateSelected.ToString("dd/MM/yyyy");
            // Replaces the bound Financiamiento with the session copy. The URL below reads the
            // same backing field, so its CodigoFinanciamiento comes from this object.
            Financiamiento = SesionHelper.GetObject<Financiamiento>("SelectedFinanciamiento");
            // Trimmed before every comparison, this flag sets the day basis and which terms apply.
            // "N" uses a 365-day year and zeroes the mora terms; any other value uses 360. Only
            // "S" also brings DeudaMora into the calculation.
            string _FlagCalc8515 = Financiamiento.FlagCalc8515;
            decimal intc;
            // Rates are shown multiplied by Constantes.Cien with two decimals; TasaMora gets the
            // same treatment below.
            intc = (Financiamiento.TasaInteres * Constantes.Cien);
            InteresCompensado = intc.ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
            DateTime fanterior = Financiamiento.FechaGene;
            decimal dcuota = Financiamiento.DobleCuota;

            // The warning shows only when arrears strictly exceed the configured CuotasAtradas; an
            // equal count hides it.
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

            // The financing code is appended to the base URL. The reply's SaldoCapital and
            // Intereses are the starting amounts that every case below adds to.
            var responseCalculos = await rest.GetAsync(Urls.ObtenerCalculosSimulador + _financiamiento.CodigoFinanciamiento);
            
            if (responseCalculos.StatusCode.Equals(HttpStatusCode.OK))
            {
                var data = await responseCalculos.Content.ReadAsStringAsync();

                CalculosSimulador calculosResult = JsonConvert.DeserializeObject<CalculosSimulador>(data);
                // Capital and interest are rounded to cents separately before adding. For example,
                // 100.005 and 20.004 give 100.00 + 20.00 = 120.00, because decimal.Round rounds to
                // even. Intereses is nullable and read through Value, so the reply must include
                // it.
                decimal totalProximaCuota = decimal.Round(calculosResult.SaldoCapital, 2) + decimal.Round((calculosResult.Intereses.Value), 2);

                List<Cronograma> listaCronograma = SesionHelper.GetObject<List<Cronograma>>("ListaCronograma");
                decimal p;
                p = default(decimal);
                var CuotaReferencia = listaCronograma.OrderBy(m => m.FechaPago).LastOrDefault();
                // With a non-empty schedule the reference instalment is the next one due after
                // now, or the last one when none is; with an empty schedule it falls back to the
                // last entry stored under "ListaCronogramaUltCuota".
                if (listaCronograma.Count != 0)
                {
                    CuotaReferencia = listaCronograma.OrderBy(m => m.FechaPago).FirstOrDefault(m => m.FechaPago > DateTime.Now) ?? listaCronograma.OrderBy(m => m.FechaPago).LastOrDefault();
                }
                else
                {
                    CuotaReferencia = SesionHelper.GetObject<List<Cronograma>>("ListaCronogramaUltCuota").OrderBy(m => m.FechaPago).LastOrDefault();
                }
                // fechause anchors the day counts that follow. CuotaReferencia must not be null
                // here, so whichever list supplies it must hold at least one instalment.
                DateTime fechause = CuotaReferencia.FechaPago;

                decimal interesDiario = new decimal();
                if (_FlagCalc8515.Trim() == "N")
                {
                    interesDiario = decimal.Divide(1, 365);
                }
                else
                {
                    interesDiario = decimal.Divide(1, 360);
                }

                decimal baseInteres = (1 + Financiamiento.TasaInteres);
                decimal diasDesdeCuota = (decimal)(dateSelected - fechause).TotalDays;

                decimal Interescorridos;
                decimal tasaCompuesta = decimal.Round((decimal)Math.Pow((double)baseInteres, (double)(diasDesdeCuota * interesDiario)), 5) - 1;

                Interescorridos = p * tasaCompuesta;
                decimal interesDiario0;
                if (_FlagCalc8515.Trim() == "N")
                {
                    interesDiario0 = decimal.Divide(1, 365);
                }
                else
                {
                    interesDiario0 = decimal.Divide(1, 360);
                }

                // Daily equivalent of the compensatory rate: (1 + TasaInteres) raised to 1/365 or
                // 1/360, minus one. Compounding it over n days through formPowValInt gives (1 +
                // TasaInteres)^(n/360) - 1 on the 360 basis. For example, TasaInteres 0.21 over
                // 180 days gives 1.21^0.5 - 1 = 0.10.
                decimal formPowVal = (decimal)(Math.Pow(1 + (double)Financiamiento.TasaInteres, (double)interesDiario0) - 1);
                double fdias = dateSelected.Subtract(fechause).TotalDays;
                // diasMesAnterior is the length of the month that contains the day 30 days before
                // fechause, so fdias360 counts from about one instalment period earlier. For a due
                // day in March of a non-leap year, that month is February and 28 days are stepped
                // back.
                int diasMesAnterior = DateTime.DaysInMonth(fechause.AddDays(-30).Year, fechause.AddDays(-30).Month);
                double fdias360 = dateSelected.Subtract(fechause.AddDays(-diasMesAnterior)).TotalDays;
                double fdias360_2 = dateSelected.Subtract(fechause.AddDays(-diasMesAnterior)).TotalDays;

                // When DobleCuota is above 1, the period for capital still to fall due starts at
                // FechaGene instead of one month before the reference instalment. This count is
                // used only when the chosen date is not after now.
                if (dcuota > 1)
                {
                    fdias360_2 = dateSelected.Subtract(fanterior).TotalDays;
                }
                else
                {
                    fdias360_2 = dateSelected.Subtract(fechause.AddDays(-diasMesAnterior)).TotalDays;
                }

                // With a schedule, fdias360 is re-anchored one month before CuotaPosterior, the
                // first instalment on or after the chosen date. That value feeds the interest on
                // remaining capital in the last case.
                if (listaCronograma.Count != 0)
                {
                    fdias = dateSelected.Subtract(CuotaPosterior.FechaPago).TotalDays;
                    diasMesAnterior = System.DateTime.DaysInMonth(CuotaPosterior.FechaPago.AddDays(-30).Year, CuotaPosterior.FechaPago.AddDays(-30).Month);
                    fdias360 = dateSelected.Subtract(CuotaPosterior.FechaPago.AddDays(-diasMesAnterior)).TotalDays;
                }
                else
                {
                    fdias = dateSelected.Subtract(fechause).TotalDays;
                    diasMesAnterior = System.DateTime.DaysInMonth(fechause.AddDays(-30).Year, fechause.AddDays(-30).Month);
                    fdias360 = dateSelected.Subtract(fechause.AddDays(-diasMesAnterior)).TotalDays;
                }
               
                // Days from FechaAnterior to the chosen date. The first and last cases compound
                // the next instalment's interest and mora over this span.
                double fdias360anterior = dateSelected.Subtract(Financiamiento.FechaAnterior).TotalDays;
                decimal formPowValInt = 1 + formPowVal;
                double factorTMI = Math.Pow((double)formPowValInt, fdias360anterior * -1) - 1;

                decimal interesDiario0TMO;
                interesDiario0TMO = decimal.Divide(1, 360);
                decimal tasaCompuestaTMO = decimal.Round((decimal)Math.Pow(1 + (double)Financiamiento.TasaMora, (double)(diasDesdeCuota * interesDiario0TMO)), 8) - 1;
                decimal interesDiario0TMO_Aux;
                interesDiario0TMO_Aux = decimal.Divide(1, 360);
                // Mora compounds on a 360-day basis whatever the flag, and is built the same way
                // as formPowVal but from TasaMora.
                decimal formPowValTMO = (decimal)(Math.Pow((double)(1 + Financiamiento.TasaMora), (double)interesDiario0TMO_Aux) - 1);
                decimal formPowValIntTMO = 1 + formPowValTMO;
                double factorTMO = Math.Pow((double)formPowValIntTMO, fdias360anterior * -1) - 1;
                // fechaoperacion is the earliest scheduled instalment or, with an empty schedule,
                // the latest stored last instalment. It separates the second case from the third.
                var PrimeraCuotaCronograma = listaCronograma.OrderBy(m => m.FechaPago).FirstOrDefault();
                if (listaCronograma.Count != 0)
                {
                    PrimeraCuotaCronograma = listaCronograma.OrderBy(m => m.FechaPago).FirstOrDefault();
                }
                else
                {
                    PrimeraCuotaCronograma = SesionHelper.GetObject<List<Cronograma>>("ListaCronogramaUltCuota").OrderBy(m => m.FechaPago).LastOrDefault();
                }
                DateTime fechaoperacion = PrimeraCuotaCronograma.FechaPago;
                decimal interesProximaCuota;
                interesProximaCuota = default(decimal);
                decimal moraProximaCuota;
                moraProximaCuota = default(decimal);
                decimal capitalPorVencer;
                capitalPorVencer = default(decimal);
                decimal interesHastaCuota;
                interesHastaCuota = default(decimal);
                decimal deudaMora;
                deudaMora = default(decimal);
                // DeudaMora stays zero unless the flag is "S". When set, it is taken off
                // totalProximaCuota before the interest and mora factors are applied.
                if (_FlagCalc8515.Trim() == "S")
                {
                    deudaMora = decimal.Round(Financiamiento.DeudaMora, 2);
                }
                // Three cases by chosen date: not after the current moment, on or after
                // fechaoperacion, or between now and fechaoperacion. Today falls in the first
                // case, since a picked date has no time of day.
                if (DateTime.Now >= dateSelected)
                {
                    factorTMI = Math.Pow((double)formPowValInt, fdias360anterior) - 1;
                    SaldoCapital = decimal.Round(Financiamiento.SaldoCapital, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                    // The size of a negative DeudaAtrasada is deducted from the amounts below,
                    // while a zero or positive value contributes nothing. For example, -50 gives
                    // 50 and 30 gives 0.
                    decimal saldoFavor = Financiamiento.DeudaAtrasada;
                    if (saldoFavor < 0)
                    {
                        saldoFavor = saldoFavor * -1;
                    }
                    else
                    {
                        saldoFavor = 0;
                    }
                    // Interest on the next instalment's amount, net of deudaMora, compounded over
                    // fdias360anterior days. It stays unrounded until the totals below.
                    interesProximaCuota = (totalProximaCuota - deudaMora) * (decimal)(factorTMI);
                    factorTMO = Math.Pow((double)formPowValIntTMO, fdias360anterior) - 1;
                    if (_FlagCalc8515.Trim() == "N")
                    {
                        moraProximaCuota = 0;
                    }
                    else
                    {
                        moraProximaCuota = decimal.Round((totalProximaCuota - deudaMora) * ((decimal)factorTMO), 5);
                    }
                    // Capital of instalments due strictly after the chosen date, each rounded to
                    // cents before summing. An empty schedule gives zero.
                    capitalPorVencer = listaCronograma.Where(m => m.FechaPago > dateSelected).Sum(m => decimal.Round(m.Capital, 2));
                    factorTMI = Math.Pow((double)formPowValInt, fdias360_2) - 1;
                    decimal interesCapitalPorVencer = decimal.Round(capitalPorVencer * (decimal)(factorTMI), 2);

                    // When the interest total is smaller than saldoFavor, the excess reduces
                    // capital and interest shows zero; for example, interest 30 and saldoFavor 50
                    // take 20 off SaldoCapital. Otherwise saldoFavor is deducted from the
                    // interest.
                    if (decimal.Round(calculosResult.Intereses.Value + interesProximaCuota + interesCapitalPorVencer + moraProximaCuota, 2) < saldoFavor)
                    {
                        decimal difSaldoFavor = saldoFavor - decimal.Round(calculosResult.Intereses.Value + interesProximaCuota + interesCapitalPorVencer + moraProximaCuota, 2);
                        Intereses = "0";
                        SaldoCapital = decimal.Round(Financiamiento.SaldoCapital - difSaldoFavor, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        Intereses = decimal.Round(calculosResult.Intereses.Value + interesProximaCuota + interesCapitalPorVencer + moraProximaCuota - saldoFavor, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    Decimal d = decimal.Round(Financiamiento.DeudaAtrasada - Financiamiento.Mora + interesProximaCuota + moraProximaCuota - saldoFavor, 2);

                }
                else if (dateSelected >= fechaoperacion)
                {
                    interesHastaCuota = decimal.Round(decimal.Zero, 2);
                    if (listaCronograma.Count != 0)
                    {
                        // Interest and mora on the next instalment's amount are first accrued from
                        // FechaAnterior up to the reference instalment date.
                        fdias = fechause.Subtract(Financiamiento.FechaAnterior).TotalDays;
                        factorTMI = Math.Pow((double)formPowValInt, fdias) - 1;
                        interesHastaCuota = decimal.Round((totalProximaCuota - deudaMora) * ((decimal)factorTMI), 2);
                        factorTMO = Math.Pow((double)formPowValIntTMO, fdias) - 1;
                        if (_FlagCalc8515.Trim() == "N")
                        {
                            moraProximaCuota = 0;
                        }
                        else
                        {
                            moraProximaCuota = decimal.Round((totalProximaCuota - deudaMora) * (decimal)(factorTMO), 2);
                        }


                        CuotaReferencia = listaCronograma.OrderBy(m => m.FechaPago).FirstOrDefault(m => m.FechaPago > DateTime.Now) ?? listaCronograma.OrderBy(m => m.FechaPago).LastOrDefault();
                        if (listaCronograma.Count != 0)
                        {
                            CuotaReferencia = listaCronograma.OrderBy(m => m.FechaPago).FirstOrDefault(m => m.FechaPago > DateTime.Now) ?? listaCronograma.OrderBy(m => m.FechaPago).LastOrDefault();
                        }
                        else
                        {
                            CuotaReferencia = SesionHelper.GetObject<List<Cronograma>>("ListaCronogramaUltCuota").OrderBy(m => m.FechaPago).LastOrDefault();
                        }
                        // From here fechaoperacion is the reference instalment date, so the day
                        // count to the chosen date starts there.
                        fechaoperacion = CuotaReferencia.FechaPago;

                        decimal saldoFavor = Financiamiento.DeudaAtrasada;
                        // saldoFavorNeto keeps the negation of DeudaAtrasada, which is positive
                        // only when DeudaAtrasada is negative. It is tested below against the
                        // reference instalment's full capital and interest.
                        decimal saldoFavorNeto = Financiamiento.DeudaAtrasada * -1;
                        if (saldoFavor < 0)
                        {
                            saldoFavor = saldoFavor * -1;
                        }
                        else
                        {
                            saldoFavor = 0;
                        }


                        decimal interesCorrido;
                        interesCorrido = default(decimal);
                        interesCorrido = decimal.Round(CuotaReferencia.Interes, 2);
                        decimal capitalCorrido = decimal.Round(CuotaReferencia.Capital, 2);

                        decimal corridosmismomes = decimal.Round(CuotaReferencia.Interes, 2);

                        // saldoFavor goes first to the reference instalment's interest and any
                        // remainder to its capital. For example, interest 30 with saldoFavor 10
                        // leaves interest 20, while saldoFavor 50 clears the interest and takes 20
                        // off capital.
                        if (saldoFavor < interesCorrido)
                        {

                            interesCorrido = decimal.Round(CuotaReferencia.Interes - saldoFavor, 2);
                            saldoFavor = 0;
                        }
                        else
                        {
                            saldoFavor = saldoFavor - interesCorrido;
                            interesCorrido = 0;
                        }
                        decimal capitalCorridoNeto = decimal.Round(CuotaReferencia.Capital - saldoFavor, 2);


                        // totalProximaCuota now also carries the reference instalment's remaining
                        // interest and capital, plus the interest and mora accrued up to it. This
                        // sum is the base compounded to the chosen date.
                        totalProximaCuota = totalProximaCuota + interesCorrido + capitalCorridoNeto + interesHastaCuota + moraProximaCuota;
                        capitalPorVencer = listaCronograma.Where(m => m.FechaPago > dateSelected).Sum(m => decimal.Round(m.Capital, 2));

                        // Capital is the server capital, plus capital due after the chosen date,
                        // plus the reference instalment's net capital.
                        SaldoCapital = decimal.Round(calculosResult.SaldoCapital + capitalPorVencer + capitalCorridoNeto, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);


                        fdias = dateSelected.Subtract(fechaoperacion).TotalDays;
                        factorTMI = Math.Pow((double)formPowValInt, fdias) - 1;
                        decimal interesTotalCuota;
                        interesTotalCuota = default(decimal);

                        // Under "N", the compensatory interest on the total comes through
                        // interesProximaCuota with factorTMI, and interesTotalCuota stays zero.
                        // Otherwise interesTotalCuota uses factorTMI, and interesProximaCuota
                        // applies the mora factor to the amount net of deudaMora.
                        if (_FlagCalc8515.Trim() == "N")
                        {
                            interesTotalCuota = 0;
                        }
                        else
                        {
                            interesTotalCuota = decimal.Round(totalProximaCuota * (decimal)(factorTMI), 2);
                        }
                        decimal interesCapitalPorVencer = decimal.Round(capitalPorVencer * ((decimal)factorTMI), 2);
                        factorTMO = Math.Pow((double)formPowValIntTMO, fdias) - 1;
                        if (_FlagCalc8515.Trim() == "N")
                        {
                            interesProximaCuota = decimal.Round(((totalProximaCuota) * (decimal)(factorTMI)), 2);
                        }
                        else
                        {
                            interesProximaCuota = decimal.Round((totalProximaCuota - deudaMora) * (decimal)(factorTMO), 2);
                        }
                        decimal interesCompensatorioCuota = decimal.Round((totalProximaCuota - deudaMora) * (decimal)factorTMI, 2);

                        // When saldoFavorNeto exceeds the reference instalment's capital plus
                        // interest, the leftover, after also taking off interesCapitalPorVencer,
                        // comes off capital still to fall due. Every extra interest term is then
                        // cleared, so Intereses falls back to the server figure.
                        if (saldoFavorNeto > capitalCorrido + corridosmismomes)
                        {
                            saldoFavorNeto = saldoFavorNeto - (capitalCorrido + corridosmismomes + interesCapitalPorVencer);
                            SaldoCapital = decimal.Round(capitalPorVencer - saldoFavorNeto, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                            interesCorrido = 0;
                            interesHastaCuota = 0;
                            interesProximaCuota = 0;
                            moraProximaCuota = 0;
                            interesCapitalPorVencer = 0;
                            interesTotalCuota = 0;
                        }
                        Intereses = decimal.Round(calculosResult.Intereses.Value + interesCorrido + interesHastaCuota + interesProximaCuota + moraProximaCuota + interesTotalCuota + interesCapitalPorVencer, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);

                    }
                    else
                    {
                        // Without a schedule, interest and mora on the next instalment's amount
                        // run from FechaAnterior straight to the chosen date.
                        fdias = dateSelected.Subtract(Financiamiento.FechaAnterior).TotalDays;
                        factorTMI = Math.Pow((double)formPowValInt, fdias) - 1;
                        interesHastaCuota = decimal.Round((totalProximaCuota - deudaMora) * ((decimal)factorTMI), 2);
                        factorTMO = Math.Pow((double)formPowValIntTMO, fdias) - 1;
                        if (_FlagCalc8515.Trim() == "N")
                        {
                            moraProximaCuota = 0;
                        }
                        else
                        {
                            moraProximaCuota = decimal.Round((totalProximaCuota - deudaMora) * ((decimal)factorTMO), 2);
                        }
                        // With no schedule the capital returned by the server is added into the
                        // interest figure, so SaldoCapital shows zero.
                        SaldoCapital = "0";
                        Intereses = (decimal.Round(calculosResult.Intereses.Value + calculosResult.SaldoCapital + interesHastaCuota + moraProximaCuota, 2)).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);

                    }
                }
                else
                {
                    // The chosen date lies after now but before fechaoperacion. Capital is the
                    // financing's own SaldoCapital unless the credit check below replaces it.
                    factorTMI = Math.Pow((double)formPowValInt, fdias360anterior) - 1;
                    SaldoCapital = decimal.Round(Financiamiento.SaldoCapital, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                    decimal saldoFavor = Financiamiento.DeudaAtrasada;
                    decimal saldoFavorNeto = Financiamiento.DeudaAtrasada * -1;


                    if (saldoFavor < 0)
                    {
                        saldoFavor = saldoFavor * -1;
                    }
                    else
                    {
                        saldoFavor = 0;
                    }

                    // When the next instalment's amount covers saldoFavor, it is reduced by
                    // saldoFavor, which is then used up. Otherwise both stay as they are, and the
                    // mora branch below uses that to pick its base.
                    if (totalProximaCuota >= saldoFavor)
                    {
                        totalProximaCuota = totalProximaCuota - saldoFavor;
                        saldoFavor = 0;
                    }

                    interesProximaCuota = (totalProximaCuota - deudaMora) * (decimal)(factorTMI);
                    factorTMO = Math.Pow((double)formPowValIntTMO, fdias360anterior) - 1;
                    if (_FlagCalc8515.Trim() == "N")
                    {
                        moraProximaCuota = 0;
                    }
                    else if (totalProximaCuota >= saldoFavor)
                    {
                        moraProximaCuota = decimal.Round((totalProximaCuota - deudaMora - saldoFavor) * ((decimal)factorTMO), 2);
                    }
                    else
                    {
                        moraProximaCuota = decimal.Round((totalProximaCuota - deudaMora) * ((decimal)factorTMO), 2);
                    }


                    capitalPorVencer = listaCronograma.Where(m => m.FechaPago > dateSelected).Sum(m => decimal.Round(m.Capital, 2));
                    // Interest on capital still to fall due is compounded over fdias360, counted
                    // from one month before CuotaPosterior when a schedule exists.
                    factorTMI = Math.Pow((double)formPowValInt, fdias360) - 1;
                    decimal interesCapitalPorVencer = decimal.Round(capitalPorVencer * ((decimal)factorTMI), 2);

                    // This applies when DeudaAtrasada minus Mora is negative and larger in size
                    // than the next instalment's interest. That interest is then dropped, and
                    // Mora, moraProximaCuota and any saldoFavor not yet used are taken off
                    // interesCapitalPorVencer.
                    if (Financiamiento.DeudaAtrasada - Financiamiento.Mora < 0 && interesProximaCuota < (Financiamiento.DeudaAtrasada - Financiamiento.Mora) * -1)
                    {
                        interesProximaCuota = 0;
                        if (totalProximaCuota >= saldoFavor)
                        {
                            interesCapitalPorVencer = interesCapitalPorVencer - saldoFavor - Financiamiento.Mora - (interesProximaCuota + moraProximaCuota);
                        }
                        else
                        {
                            interesCapitalPorVencer = interesCapitalPorVencer - Financiamiento.Mora - (interesProximaCuota + moraProximaCuota);
                        }

                    }

                    // A saldoFavorNeto larger than the remaining interest plus mora is applied to
                    // capital still to fall due, and those interest terms are cleared.
                    if (saldoFavorNeto > interesCapitalPorVencer + moraProximaCuota)
                    {
                        saldoFavorNeto = saldoFavorNeto - (interesCapitalPorVencer + moraProximaCuota);
                        SaldoCapital = decimal.Round(capitalPorVencer - saldoFavorNeto, 2).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                        interesProximaCuota = 0;
                        interesCapitalPorVencer = 0;
                        moraProximaCuota = 0;
                        interesHastaCuota = 0;
                    }

                    Intereses = (decimal.Round(calculosResult.Intereses.Value + interesProximaCuota + interesCapitalPorVencer + moraProximaCuota, 2)).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
                    Decimal d = (decimal.Round(Financiamiento.DeudaAtrasada - Financiamiento.Mora + interesProximaCuota + moraProximaCuota, 2));

                }


                // TotalDeuda parses the two formatted strings back to numbers. InvariantCulture on
                // both sides lets the group separators round-trip; for example, "1,234.50" and
                // "10.00" give "1,244.50".
                TotalDeuda = (decimal.Round(Convert.ToDecimal(SaldoCapital, System.Globalization.CultureInfo.InvariantCulture) + Convert.ToDecimal(Intereses, System.Globalization.CultureInfo.InvariantCulture), 2)).ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);

                // VerInfo reveals the results only after a successful calculation. The audit
                // message appends the chosen date in the device's short date format.
                VerInfo = true;
                await rest.RegistrarAuditoria(Helpers.Mensajes.RealizoSimulacion + dateSelected.ToShortDateString());
            }
        }
    }
}
