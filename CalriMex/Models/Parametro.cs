/*
 * A named parameter with its id and an active flag.
 */
namespace CalriMex.Models
{
    public class Parametro
    {
        public int IdParametro { get; set; }
        public string NombreParametro { get; set; }
        public bool Estado { get; set; }
    }
}
