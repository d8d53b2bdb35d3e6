/*
 * Data for a fund: its string code, its name, and audit fields for its creation and last change.
 */
using System;

namespace CalriMex.Models
{
    public class Fondo
    {
        public string CodigoFondo { get; set; }
        public string NombreFondo { get; set; }
        public string UsuarioAdd { get; set; }
        public DateTime? FechaUsuarioAdd { get; set; }
        public string UsuarioMod { get; set; }
        public DateTime? FechaUsuarioMod { get; set; }
    }
}
