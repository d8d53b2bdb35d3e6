/*
 * Carries a device name and a user id for device registration.
 */
namespace CalriMex.Models
{
    public class RegistrarDispositivo
    {
        public string NombreDispositivo { get; set; }
        public int IdUsuario { get; set; }
    }
}
