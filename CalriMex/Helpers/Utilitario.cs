/*
 * Builds ParametroValor lists for month and year pickers. Each list starts with a placeholder
 * entry whose IdParametroValor is 0, so an Id of 0 means nothing was chosen.
 */
using CalriMex.Models;
using System.Collections.Generic;

namespace CalriMex.Helpers
{
    public static class Utilitario
    {
        /// <summary>
        /// Ids 1 to 12 match calendar month numbers, so the selected Id can be used directly as the
        /// month. A new list is built on every call.
        /// </summary>
        public static List<ParametroValor> listarMeses()
        {
            var list = new List<ParametroValor>
                {
                    new ParametroValor (){IdParametroValor = 0, Descripcion = "Selecciona el mes"},
                    new ParametroValor (){IdParametroValor = 1, Descripcion = "Enero"},
                    new ParametroValor (){IdParametroValor = 2, Descripcion = "Febrero"},
                    new ParametroValor (){IdParametroValor = 3, Descripcion = "Marzo"},
                    new ParametroValor (){IdParametroValor = 4, Descripcion = "Abril"},
                    new ParametroValor (){IdParametroValor = 5, Descripcion = "Mayo"},
                    new ParametroValor (){IdParametroValor = 6, Descripcion = "Junio"},
                    new ParametroValor (){IdParametroValor = 7, Descripcion = "Julio"},
                    new ParametroValor (){IdParametroValor = 8, Descripcion = "Agosto"},
                    new ParametroValor (){IdParametroValor = 9, Descripcion = "Septiembre"},
                    new ParametroValor (){IdParametroValor = 10, Descripcion = "Octubre"},
                    new ParametroValor (){IdParametroValor = 11, Descripcion = "Noviembre"},
                    new ParametroValor (){IdParametroValor = 12, Descripcion = "Diciembre"}
                };
            return list;

        }

        /// <summary>
        /// Each input number becomes an entry whose Id is the number and whose Descripcion is its
        /// decimal text, keeping the input order. The placeholder is inserted at index 0 after the
        /// loop, so [7, 8] gives [0 "Selecciona el año", 7 "7", 8 "8"]. An empty list yields only
        /// the placeholder, a null list throws on the foreach, and an input 0 would share Id 0 with
        /// the placeholder.
        /// </summary>
        public static List<ParametroValor> ListarAnios(List<int> list)
        {
            var listAnios = new List<ParametroValor>();

            foreach (var item in list)
            {
                listAnios.Add(new ParametroValor() { IdParametroValor = item, Descripcion = item.ToString() });
            }

            listAnios.Insert(0, new ParametroValor() { IdParametroValor = 0, Descripcion = "Selecciona el año" });
            return listAnios;
        }
    }

}
