/*
 * Returns the Valor of ConfiguracaoBanco rows as strings, sorted, after DefineParameters sets the
 * key to look up.
 */
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System.Linq;

namespace LgEspecificacoes
{
    public class ValorConfiguracaoPorChaveSpec
        : LgFullSelectSpecification<ConfiguracaoBanco, string>
    {
        private string Chave { get; set; }

        public ValorConfiguracaoPorChaveSpec DefineParameters(string chave)
        {
            Chave = chave;
            return this;
        }

        public override IQueryable<string> Where(IQueryable<ConfiguracaoBanco> query)
        {
            // A null, empty or blank key skips the filter, so Where returns the values of all rows
            // rather than none. With the key "X", only rows whose Chave equals "X" are kept.
            if(!string.IsNullOrWhiteSpace(Chave))
            {
                query = query.Where(configuracao => configuracao.Chave.Equals(Chave));
            }
            return query.Select(configuracao => configuracao.Valor);
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
