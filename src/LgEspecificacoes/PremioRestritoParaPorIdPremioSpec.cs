/*
 * Limits prize restriction rows to the IdPremio given to DefineParameters and orders them by that
 * id.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class PremioRestritoParaPorIdPremioSpec : LgFullSpecification<PremioRestritoPara>
    {
        /// <summary>
        /// Defaults to 0 until DefineParameters sets it. The Where lambda reads it when the query
        /// executes.
        /// </summary>
        private Int32 IdPremio { get; set; }

        public PremioRestritoParaPorIdPremioSpec DefineParameters(Int32 idPremio)
        {
            this.IdPremio = idPremio;

            return this;

        }

        public override IQueryable<PremioRestritoPara> Where(IQueryable<PremioRestritoPara> query)
        {
            return query.Where(x => x.IdPremio == IdPremio);
        }

        public override IOrderedQueryable<PremioRestritoPara> Order(IQueryable<PremioRestritoPara> query)
        {
            // The sort key equals the filter key, so ties among the returned rows are left to the
            // provider.
            return query.OrderBy(x => x.IdPremio);
        }
    }
}
