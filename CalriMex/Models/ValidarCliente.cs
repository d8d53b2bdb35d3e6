/*
 * Carries the document type, document number and financing code used to check a client.
 */
namespace CalriMex.Models
{
    public class ValidarCliente
    {
        public string TipoDoc { get; set; }
        public string NroDoc { get; set; }
        public string CodFinanciamiento { get; set; }
    }
}
