/*
 * Data for a client: numeric code, email, credential, person number, identity document type and
 * number, and names. It also holds a sync date and audit fields recording who created and last
 * changed the record, and when. The nullable dates stay null when no value was given.
 */
namespace CalriMex.Models
{
    using System;
    
    public class Cliente
    {
        public int CodigoCliente { get; set; }
        public string Email { get; set; }
        public string Clave { get; set; }
        public int NPersona { get; set; }
        public string TipoDocumento { get; set; }
        public string NDocumento { get; set; }
        public string Nombres { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
        public Nullable<System.DateTime> FechaSincronizacion { get; set; }
        public string UsuarioAdd { get; set; }
        public Nullable<System.DateTime> FechaUsuarioAdd { get; set; }
        public string UsuarioMod { get; set; }
        public Nullable<System.DateTime> FechaUsuarioMod { get; set; }
    }
}
