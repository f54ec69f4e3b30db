/*
 * Keeps only banner restriction rows for one banner id. The id is set beforehand through
 * DefineParameters, which returns this so the call can be chained.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class BannerRestritoParaPorIdBannerSpec : LgFullSpecification<BannerRestritoPara>
    {
        /// <summary>
        /// Defaults to 0, so skipping DefineParameters filters on IdBanner 0.
        /// </summary>
        private Int32 IdDoBanner { get; set; }

        public BannerRestritoParaPorIdBannerSpec DefineParameters(Int32 idDoBanner)
        {
            this.IdDoBanner = idDoBanner;

            return this;

        }

        public override IQueryable<BannerRestritoPara> Where(IQueryable<BannerRestritoPara> query)
        {
            return query.Where(x => x.IdBanner == IdDoBanner);
        }

        public override IOrderedQueryable<BannerRestritoPara> Order(IQueryable<BannerRestritoPara> query)
        {
            // All filtered rows share this key, so their relative order is left to the query
            // provider.
            return query.OrderBy(x => x.IdBanner);
        }
    }
}
