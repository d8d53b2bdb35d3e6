/*
 * Data for an audit entry: an action text, the user id with its Usuario object, a user type number
 * and an optional date.
 */
namespace CalriMex.Models
{
    using System;
    
    public class Auditoria
    {
        public int IdAuditoria { get; set; }
        public string Accion { get; set; }
        public int V_ID_USUARIO { get; set; }
        public Usuario Usuario { get; set; }
        public int TipoUsuario { get; set; }
        public Nullable<System.DateTime> Fecha { get; set; }
    }
}
