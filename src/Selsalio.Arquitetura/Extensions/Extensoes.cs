using System;
using System.Collections.Generic;
using System.Linq;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Services;

namespace Selsalio.Arquitetura.Extensions
{
    public static class ServiceExtension
    {
        public static TransactionalService GetServiceInstanceByServiceType(Type serviceType, UserSessionRequest sessionRequest)
        {
            return ServiceFactory.Create(serviceType, sessionRequest);
        }
    }

    public static class EnumerableExtensions
    {
        /// <summary>
        /// Divide a sequência em blocos de até tamanho itens.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Partition<T>(this IEnumerable<T> source, int tamanho)
        {
            var bloco = new List<T>(tamanho);
            foreach (var item in source)
            {
                bloco.Add(item);
                if (bloco.Count == tamanho)
                {
                    yield return bloco;
                    bloco = new List<T>(tamanho);
                }
            }
            if (bloco.Count > 0)
                yield return bloco;
        }

        public static bool IsLgNull(this int? valor) => !valor.HasValue;
    }
}
