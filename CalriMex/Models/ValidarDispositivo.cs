/*
 * Carries a validation code with the client and user ids for device validation.
 */
namespace CalriMex.Models
{
    public class ValidarDispositivo
    {
        public string CodigoValidacion { get; set; }
        public int IdCliente { get; set; }
        public int IdUsuario { get; set; }
    }
}
