/*
 * Looks up a city's name by its id. DefineParameters stores the id and returns the same instance
 * so the calls can be chained, Where filters cities to that id and projects the name, and Order
 * sorts the names.
 */
using selsalio.infraestrutura.especificacoes;
using System.Linq;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class CidadeNomePorIdSpec : LgFullSelectSpecification<Cidade, string>
    {
        private int Id { get; set; }

        public CidadeNomePorIdSpec DefineParameters(int id)
        {
            this.Id = id;
            return this;
        }
        /// <summary>
        /// This yields an empty sequence when no city has the id, and Id stays 0 unless
        /// DefineParameters ran first.
        /// </summary>
        public override IQueryable<string> Where(IQueryable<Cidade> query)
        {
            return query
                .Where(x => x.Id == Id)
                .Select(x => x.Nome);
        }

        public override System.Linq.IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
