using System;
using System.Collections.Generic;

namespace br.ixvanor.produto.core.infra.Linq
{
    public static class LinqExtensions
    {
        /// <summary>
        /// Items with distinct keys, each the first of its key, in the source order (lazy).
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var vistos = new HashSet<TKey>();
            foreach (var item in source)
            {
                if (vistos.Add(keySelector(item)))
                    yield return item;
            }
        }
    }
}
