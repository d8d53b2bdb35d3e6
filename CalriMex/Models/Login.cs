/*
 * Carries login input: email, credential, a remember flag and the device name.
 */
namespace CalriMex.Models
{
    public class Login
    {
        public string Email { get; set; }
        public string Clave { get; set; }
        public bool Remember { get; set; }
        public string Dispositivo { get; set; }
    }
}
