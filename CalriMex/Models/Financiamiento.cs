/*
 * Represents one financing with its fund, client and advisor, its amounts, its installment counts
 * and its rates, and exposes display strings and derived values built from them. Amounts are
 * formatted with the invariant culture and two decimals, and exact zeros show as "0". Some
 * properties change state as they are read: Image reads Parametros from the session and sets
 * ColorProximoPago, while DeudaFechaStr and TotalMoraDeudaAtrasada reset a negative DeudaAtrasada
 * to zero. ImageNeg builds on Image.
 */
namespace CalriMex.Models
{
    using CalriMex.Helpers;
    using CalriMex.Infrastructure;
    using System;
    using System.Globalization;

    public class Financiamiento
    {
        public string CodigoFinanciamiento { get; set; }
        public string V_CODIGO_FONDO { get; set; }
        public Fondo Fondo { get; set; }
        public int V_CODIGO_CLIENTE { get; set; }
        public Cliente Cliente { get; set; }
        public string V_CODIGO_ASESOR { get; set; }
        public Asesor Asesor { get; set; }
        public decimal MontoFinanciamiento { get; set; }
        public string MontoFinanciamientoStr
        {
            get
            {
                if (MontoFinanciamiento != 0.00m)
                {
                    return MontoFinanciamiento.ToString("#,##0.00", CultureInfo.InvariantCulture);
                }
                return "0";
            }
        }
        public int CuotasPagadas { get; set; }
        public int CuotasAtrasadas { get; set; }
        public int CuotasTotales { get; set; }
        public string PosicionDeuda { get; set; }
        public decimal TotalDedua { get; set; }
        public string TotalDeduaStr
        {
            get
            {
                if (TotalDedua != 0.00m)
                {
                    return TotalDedua.ToString("#,##0.00", CultureInfo.InvariantCulture);
                }
                return "0";
            }
        }
        public decimal SaldoCapital { get; set; }
        public string SaldoCapitalStr
        {
            get
            {
                if (SaldoCapital != 0.00m)
                {
                    return SaldoCapital.ToString("#,##0.00", CultureInfo.InvariantCulture);
                }
                return "0";
            }
        }
        public decimal TasaInteres { get; set; }
        /// <summary>
        /// The "#.##" format has no fixed digits, so 12.5 shows as "12.5" and 0.75 shows as ".75",
        /// without a leading zero.
        /// </summary>
        public string TasaInteresStr
        {
            get
            {
                if (TasaInteres != 0.00m)
                {
                    return TasaInteres.ToString("#.##", CultureInfo.InvariantCulture);
                }
                return "0";
            }
        }

        public decimal DeudaAtrasada { get; set; }
        public DateTime? FechaVencimiento { get; set; }
        public decimal ProximoPago { get; set; }
        /// <summary>
        /// Adds the next payment, the overdue debt and the late charge. A negative DeudaAtrasada is
        /// first set to zero on the object itself. For example, ProximoPago 500, DeudaAtrasada -20
        /// and Mora 12.5 give "512.50" and leave DeudaAtrasada at 0.
        /// </summary>
        public string DeudaFechaStr
        {
            get
            {
                if (DeudaAtrasada < 0)
                    DeudaAtrasada = 0;
                var deuda = ProximoPago + DeudaAtrasada + Mora;
                if (deuda != 0.00m)
                {
                    return deuda.ToString("#,##0.00", CultureInfo.InvariantCulture);
                }
                return "0";
            }
        }
        public string ProximoPagoStr
        {
            get
            {
                if (ProximoPago != 0.00m)
                {
                    return ProximoPago.ToString("#,##0.00", CultureInfo.InvariantCulture);
                }
                return "0";
            }
        }
        public string UsuarioAdd { get; set; }
        public DateTime? FechaUsuarioAdd { get; set; }
        public string UsuarioMod { get; set; }
        public DateTime? FechaUsuarioMod { get; set; }

        public decimal Mora { get; set; }
        public DateTime FechaAnterior { get; set; }

        public decimal TotalPagado { get; set; }
        public string TotalPagadoStr
        {
            get
            {
                if (TotalPagado != 0.00m)
                {
                    return TotalPagado.ToString("#,##0.00", CultureInfo.InvariantCulture);
                }
                return "0";
            }
        }

        /// <summary>
        /// Grades overdue installments against Parametros.CuotasAtradas: zero or fewer gives the
        /// positive icon, one up to the threshold gives the middle icon, and more than the
        /// threshold gives the negative icon. With a threshold of 3, two overdue installments give
        /// Medio and four give Negativo. It also sets ColorProximoPago, which is red only in the
        /// negative case. Parametros must be in the session whenever CuotasAtrasadas is positive.
        /// </summary>
        public string Image {
            get {
                var parametros = SesionHelper.GetObject<Parametros>("Parametros");
                if (CuotasAtrasadas <= 0)
                {
                    ColorProximoPago = Constantes.Black;
					return Constantes.Positivo;
                }
                else if (CuotasAtrasadas > 0 && CuotasAtrasadas <= parametros.CuotasAtradas)
                {
					ColorProximoPago = Constantes.Black;
					return Constantes.Medio;
                }
                else if (CuotasAtrasadas > parametros.CuotasAtradas)
                {
					ColorProximoPago = Constantes.Red;
					return Constantes.Negativo;
                }
				ColorProximoPago = Constantes.Black;
				return Constantes.Positivo;
            }
        }
        /// <summary>
        /// Reads Image again, which repeats its session lookup and color update. It then maps
        /// Positivo and Negativo to their alternate icons; any other result maps to MedioNeg.
        /// </summary>
        public string ImageNeg
        {
            get
            {
                if (Image.Equals(Constantes.Positivo))
                {
                    return Constantes.PositivoNeg;
                }
                else if (Image.Equals(Constantes.Negativo))
                {
                    return Constantes.NegativoNeg;
                }
                return Constantes.MedioNeg;
            }
        }
        /// <summary>
        /// Returns a fraction, not a percentage: 2500 paid of 10000 gives 0.25. A zero financing
        /// amount returns 0 instead of dividing by zero.
        /// </summary>
        public decimal PorcentajePagado
        {
            get
            {
                if (MontoFinanciamiento == 0)
                    return 0;
                return TotalPagado / MontoFinanciamiento;
            }
        }

        public string ColorProximoPago { get; set; }
        /// <summary>
        /// Counts installments that are neither paid nor overdue: 24 in total with 10 paid and 2
        /// overdue leaves 12.
        /// </summary>
        public int CuotasPorVencer {
            get
            {
                return CuotasTotales - (CuotasPagadas + CuotasAtrasadas);
            }
        }

        /// <summary>
        /// Applies the same clamping of a negative DeudaAtrasada as DeudaFechaStr, but leaves out
        /// the next payment. DeudaAtrasada 300 and Mora 15 give "315.00".
        /// </summary>
        public string TotalMoraDeudaAtrasada
            {
            get
            {
                if (DeudaAtrasada < 0)
                    DeudaAtrasada = 0;
                var deuda = DeudaAtrasada + Mora;
                if (deuda != 0.00m)
                {
                    return deuda.ToString("#,##0.00", CultureInfo.InvariantCulture);
                }
                return "0";
            }
        }
        public string FlagCalc8515 { get; set; }
        public decimal TasaMora { get; set; }
        public decimal DeudaMora { get; set; }
        public DateTime FechaGene { get; set; }
        public decimal DobleCuota { get; set; }
		public string Cmoneda { get; set; }

		public string Simbolo { get; set; }
		public DateTime FechaCierre { get; set; }
    }
}
