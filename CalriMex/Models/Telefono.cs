/*
 * A client's phone record with number, type, extension and audit fields. Default is an int rather
 * than a bool, so the code that reads it decides which value marks the default phone.
 */
namespace CalriMex.Models
{
    using System;
    
    public class Telefono
    {
        public int IdTelefono { get; set; }
        public int V_CODIGO_CLIENTE { get; set; }
        public Cliente Cliente { get; set; }
        public string NroTelefono { get; set; }
        public string TipoTel { get; set; }
        public int Default { get; set; }
        public string NroAnexo { get; set; }
        public string UsuarioAdd { get; set; }
        public Nullable<System.DateTime> FechaUsuarioAdd { get; set; }
        public string UsuarioMod { get; set; }
        public Nullable<System.DateTime> FechaUsuarioMod { get; set; }
    }
}
