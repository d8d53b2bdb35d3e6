/*
 * Represents one account statement movement with its date, description, credit, debit and balance
 * amounts. MontoStr and Imagen decide between a credit and a debit by comparing TipoMovimiento
 * with Constantes.TipoMovimientoAbono.
 */
namespace CalriMex.Models
{
    using Helpers;
    using System;
    using System.Globalization;

    public class EstadoCuenta
    {
        public int IdEstadoCuenta { get; set; }
        public string V_CODIGO_FINANCIAMIENTO { get; set; }
        public Financiamiento Financiamiento { get; set; }
        public string CodigoFondo { get; set; }
        public Nullable<int> Movimiento { get; set; }
        public Nullable<int> NroCuota { get; set; }
        public DateTime FechaOperacion { get; set; }
        public string Descripcion { get; set; }
        public decimal MontoAbono { get; set; }
        public decimal MontoCargo { get; set; }
        public decimal MontoSaldo { get; set; }
        /// <summary>
        /// A credit shows "+ " followed by MontoAbono; anything else shows "- " followed by
        /// MontoCargo negated. Both amounts are rounded to two decimals and formatted with optional
        /// digits, so with Simbolo "S/" a MontoCargo of -250.50 gives "- S/ 250.5".
        /// </summary>
        public string MontoStr
        {
            get
            {
                if (TipoMovimiento == Constantes.TipoMovimientoAbono)
                {
                    return "+ "+Simbolo +" "+Decimal.Round(MontoAbono,2).ToString("#,#.##", CultureInfo.InvariantCulture);
                }
                return "- " + Simbolo + " " + Decimal.Round(MontoCargo * -1, 2).ToString("#,#.##", CultureInfo.InvariantCulture);
            }
        }
        public string TipoMovimiento { get; set; }
        public string UsuarioAdd { get; set; }
        public Nullable<System.DateTime> FechaUsuarioAdd { get; set; }
        public string UsuarioMod { get; set; }
        public Nullable<System.DateTime> FechaUsuarioMod { get; set; }

        /// <summary>
        /// Reading this property also sets ColorCirculo and ColorLetrasCirculo: green for a credit,
        /// red otherwise. Those two colors therefore hold a value only after Imagen has been read.
        /// </summary>
        public string Imagen {
            get {
                if (TipoMovimiento==Constantes.TipoMovimientoAbono)
                {
					ColorLetrasCirculo = Constantes.Green;
					ColorCirculo = Constantes.Green;
					return Constantes.SumaSigno;
                }

				ColorLetrasCirculo = Constantes.Red;
				ColorCirculo = Constantes.Red;
				return Constantes.RestaSigno;
            }
        }

		public string ColorCirculo { get; set; }
		public string ColorLetras { get; set; }
		public string ColorLetrasCirculo { get; set; }
		public string ColorFondo { get; set; }
		public string Cmoneda { get; set; }
		public string Simbolo { get; set; }
		public DateTime FechaCierre { get; set; }
	}
}
