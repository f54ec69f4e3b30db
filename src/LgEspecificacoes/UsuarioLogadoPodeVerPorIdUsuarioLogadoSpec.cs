/*
 * Narrows a query of UsuarioLogadoPodeVer records to those whose UsuarioLogadoId matches one given
 * id, and orders the result by UsuarioId.
 */
using selsalio.infraestrutura.especificacoes;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace LgEspecificacoes
{
    public class UsuarioLogadoPodeVerPorIdUsuarioLogadoSpec : LgFullSpecification<LgModel.UsuarioLogadoPodeVer>
    {
        private int IdUsuarioLogado { get; set; }

        /// <summary>
        /// Returns the same instance so the call can be chained; if it is never called,
        /// IdUsuarioLogado stays 0 and Where matches only records with UsuarioLogadoId 0.
        /// </summary>
        public UsuarioLogadoPodeVerPorIdUsuarioLogadoSpec DefineParameters(int idUsuarioLogado)
        {
            this.IdUsuarioLogado = idUsuarioLogado;
            return this;
        }
        public override IQueryable<LgModel.UsuarioLogadoPodeVer> Where(IQueryable<LgModel.UsuarioLogadoPodeVer> query)
        {
            query = query.Where(registro => registro.UsuarioLogadoId == this.IdUsuarioLogado);
            return query;
        }
        public override IOrderedQueryable<LgModel.UsuarioLogadoPodeVer> Order(IQueryable<LgModel.UsuarioLogadoPodeVer> query)
        {
            // Sorts ascending by UsuarioId.
            return query.OrderBy(x => x.UsuarioId);
        }
    }
}
