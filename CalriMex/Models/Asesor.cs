/*
 * Plain data for an advisor: names, phone details and audit fields, plus a derived two-letter
 * initials value.
 */
namespace CalriMex.Models
{
    using System;
    
    public class Asesor
    {
        public string CodigoAsesor { get; set; }
        public string Nombres { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
        public string TipoTel { get; set; }
        public string Numero { get; set; }
        public string Anexo { get; set; }
        public string UsuarioAdd { get; set; }
        public Nullable<System.DateTime> FechaUsuarioAdd { get; set; }
        public string UsuarioMod { get; set; }
        public Nullable<System.DateTime> FechaUsuarioMod { get; set; }

        /// <summary>
        /// Joins the first letter of Nombres and the first letter of ApellidoPaterno, so names
        /// starting with "M" and "R" give "MR". If either is null or empty it returns an empty
        /// string instead of letting Substring throw.
        /// </summary>
        public string InicialesCirculo {
            get {
                if (Nombres != null && Nombres != string.Empty && ApellidoPaterno != null && ApellidoPaterno != string.Empty)
                {
                    return Nombres.Substring(0, 1) + ApellidoPaterno.Substring(0, 1);
                }
                return string.Empty;
            }
         }
    }
}
