using System;
using System.Data.Entity;
using System.Linq;
using selsalio.infraestrutura.Persistencia.EF;
using Selsalio.Arquitetura.Specifications;

namespace Selsalio.Arquitetura.Services
{
    /// <summary>
    /// O contexto do EF que os serviços de um mesmo pedido compartilham.
    /// </summary>
    public sealed class UnidadeDeTrabalho : IDisposable
    {
        private Contexto contexto;

        internal Contexto Contexto => contexto ?? (contexto = new Contexto());

        internal IQueryable<T> Consulta<T>() where T : class => new FonteDeConsulta<T>(Contexto.Set<T>());

        public void Dispose()
        {
            contexto?.Dispose();
            contexto = null;
        }
    }
}
