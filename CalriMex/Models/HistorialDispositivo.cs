/*
 * Links a device name to a user through both the user id and a Usuario object.
 */
namespace CalriMex.Models
{
    public class HistorialDispositivo
    {
        public int IdHistorialDispositivo { get; set; }
        public string Dispositivo { get; set; }
        public int V_ID_USUARIO { get; set; }
        public Usuario Usuario { get; set; }
    }
}
