/*
 * Carries the capital balance and the optional interest produced by a simulation.
 */
namespace CalriMex.Models
{
    public class CalculosSimulador
    {
		public decimal SaldoCapital { get; set; }
		public decimal? Intereses { get; set; }

	}
}
