/*
 * Holds configurable limits loaded as one object: token lifetimes in minutes, inactivity timeouts,
 * the overdue-installment threshold and the list of document types. Financiamiento.Image and the
 * password recovery view model read this object from the session under the key "Parametros".
 */
using CalriMex.Models;
using System.Collections.Generic;

namespace CalriMex.Infrastructure
{
    public class Parametros
    {
        public int MinutosTokenNuevoDisposito { get; set; }
        public int MinutosTokenRecuperarContraseñaMovil { get; set; }
        public int MinutosInactividadMovil { get; set; }
        /// <summary>
        /// Threshold used by Financiamiento.Image. Overdue counts up to this value get the middle
        /// icon, and higher counts get the negative icon.
        /// </summary>
        public int CuotasAtradas { get; set; }
        public int MaximoDiasSimulacion { get; set; }
        public string NumeroSoporte { get; set; }
        public int MinutosTokenRecuperarContraseñaWeb { get; set; }
        public int MinutosInactividadWeb { get; set; }

        public List<ParametroValor> TiposDeDocumentos { get; set; }
    }
}
