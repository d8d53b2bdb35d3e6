/*
 * Pairs a bindable list of statement movements with a list of year numbers.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalriMex.Models
{
    public class EstadoCuentaAnios
    {
        public ObservableCollection<EstadoCuenta> Lista { get; set; }
        public List<int> Anios { get; set; }
    }
}
