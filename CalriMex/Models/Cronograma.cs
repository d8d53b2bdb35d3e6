/*
 * Represents one row of a payment schedule: payment date, capital, interest, installment and
 * remaining balance, plus fields for display colors and a currency symbol. Each amount has a Str
 * property that formats it for display with the invariant culture. The output therefore always
 * uses a comma for thousands and a dot for decimals, whatever the device language.
 */
namespace CalriMex.Models
{
    using System;
    using System.Globalization;

    public class Cronograma
    {
        public int IdCronograma { get; set; }
        public string V_CODIGO_FINANCIAMIENTO { get; set; }
        public Financiamiento Financiamiento { get; set; }
        public string CodigoFondo { get; set; }
        public int Movimiento { get; set; }
        public System.DateTime FechaPago { get; set; }
        public decimal Capital { get; set; }
        /// <summary>
        /// Formats with two fixed decimals, so 1234.5 shows as "1,234.50". An exact zero returns
        /// "0" rather than "0.00"; the other Str properties below follow the same rule.
        /// </summary>
        public string CapitalStr
        {
            get
            {
                if (Capital != 0.00m)
                {
                    return Capital.ToString("#,##0.00", CultureInfo.InvariantCulture);
                }
                return "0";
            }
        }
        public decimal Interes { get; set; }
        public string InteresStr
        {
            get
            {
                if (Interes != 0.00m)
                {
                    return Interes.ToString("#,##0.00", CultureInfo.InvariantCulture);
                }
                return "0";
            }
        }
        public decimal Cuota { get; set; }
        public string CuotaStr
        {
            get
            {
                if (Cuota != 0.00m)
                {
                    return Cuota.ToString("#,##0.00", CultureInfo.InvariantCulture);
                }
                return "0";
            }
        }
        public decimal SaldoTotal { get; set; }
        public string SaldoTotalStr
        {
            get
            {
                if (SaldoTotal != 0.00m)
                {
                    return SaldoTotal.ToString("#,##0.00", CultureInfo.InvariantCulture);
                }
                return "0";
            }
        }
        public string UsuarioAdd { get; set; }
        public Nullable<System.DateTime> FechaUsuarioAdd { get; set; }
        public string UsuarioMod { get; set; }
        public Nullable<System.DateTime> FechaUsuarioMod { get; set; }

		/// <summary>
		/// Display-only values with no logic here. They stay null until some other code assigns
		/// them.
		/// </summary>
		public string NroCuota { get; set; }
		public string ColorCirculo { get; set; }
		public string ColorLetras { get; set; }
		public string ColorLetrasCirculo { get; set; }
		public string ColorFondo { get; set; }

		public string Simbolo { get; set; }
	}
}
