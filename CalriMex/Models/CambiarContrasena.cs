/*
 * Carries the email and the new password sent to change a password.
 */
namespace CalriMex.Models
{
    public class CambiarContrasena
    {
        public string Contrasena { get; set; }
        public string Email { get; set; }
    }
}
