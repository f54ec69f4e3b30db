/*
 * Restricts content restriction rows to one IdConteudoBase value. DefineParameters stores the
 * value and returns this so the configuration can be chained.
 */
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class ConteudoBaseRestritoParaPorIdConteudoSpec : LgFullSpecification<ConteudoBaseRestritoPara>
    {
        /// <summary>
        /// The Where lambda reads this property rather than a copy, so its value when the query
        /// runs decides the filter. It defaults to 0.
        /// </summary>
        private int IdConteudo { get; set; }

        public ConteudoBaseRestritoParaPorIdConteudoSpec DefineParameters(int idDoConteudo)
        {
            IdConteudo = idDoConteudo;

            return this;

        }

        public override IQueryable<ConteudoBaseRestritoPara> Where(IQueryable<ConteudoBaseRestritoPara> query)
        {
            return query.Where(x => x.IdConteudoBase == IdConteudo);
        }

        public override IOrderedQueryable<ConteudoBaseRestritoPara> Order(IQueryable<ConteudoBaseRestritoPara> query)
        {
            return query.OrderBy(x => x.IdConteudoBase);
        }
    }
}
