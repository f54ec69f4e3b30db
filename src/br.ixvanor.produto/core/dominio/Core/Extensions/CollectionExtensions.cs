using System;
using System.Collections.Generic;

namespace br.ixvanor.produto.core.dominio.Core.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Runs the action on each item with its position, counted from indiceInicial (e.g. 1 for
        /// spreadsheet columns).
        /// </summary>
        public static void EachWithIndex<T>(this IEnumerable<T> source, Action<T, int> action, int indiceInicial = 0)
        {
            var indice = indiceInicial;
            foreach (var item in source)
                action(item, indice++);
        }
    }
}
