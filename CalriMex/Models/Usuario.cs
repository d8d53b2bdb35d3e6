/*
 * Data for an app user: ids, email, credential, profile number, active and blocked flags, failed
 * attempt count, names, identity document, device, phone and affiliation date. The affiliation
 * date appears both as a DateTime and as a separate string, and nothing here keeps the two in
 * step. IntentosFallidos is nullable, so a missing count stays null rather than zero.
 */
namespace CalriMex.Models
{
    using System;
    
    public class Usuario
    {
        public int IdUsuario { get; set; }
        public int V_CODIGO_CLIENTE { get; set; }
        public string Email { get; set; }
        public string Clave { get; set; }
        public int Perfil { get; set; }
        public bool Estado { get; set; }
        public string Nombres { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
        public string TipoDocumento { get; set; }
        public string NroDocumento { get; set; }
        public string Dispositivo { get; set; }
        public System.DateTime FechaAfiliacion { get; set; }
        public bool Bloqueado { get; set; }
        public Nullable<int> IntentosFallidos { get; set; }
        public string FechaAFiliacionString { get; set; }
        public string Telefono { get; set; }
    }
}
