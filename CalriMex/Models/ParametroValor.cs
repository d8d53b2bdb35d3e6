/*
 * One value of a Parametro, with an optional table code, value text, description and active flag.
 * Parametros.TiposDeDocumentos holds a list of these.
 */
namespace CalriMex.Models
{
    public class ParametroValor
    {
        public int IdParametroValor { get; set; }
        public int? CodigoTabla { get; set; }
        public string ValorParametro { get; set; }
        public string Descripcion { get; set; }
        public bool Estado { get; set; }
        public int V_ID_PARAMETRO { get; set; }
        public Parametro Parametro { get; set; }
    }
}
