/*
 * Returns instructor entities whose lowercased name contains the term, limited to active ones
 * unless inactive entries are requested, ordered by name.
 */
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;
using System.Linq;


namespace LgEspecificacoes
{
    public class InstrutorPorTermoSpec : LgFullSpecification<Instrutor>
    {
        private string Termo { get; set; }
        private bool ExibirInativos { get; set; }
        public InstrutorPorTermoSpec DefineParameters(string termo = "", bool exibirInativos = false)
        {
            // A null term stays null and an empty term stays empty; both skip the name filter, so
            // calling DefineParameters() with no arguments yields every active instructor.
            Termo = termo?.ToLower();
            ExibirInativos = exibirInativos;
            return this;
        }

        public override IQueryable<Instrutor> Where(IQueryable<Instrutor> query)
        {
            if (!string.IsNullOrEmpty(Termo))
            {
                query = query.Where(instrutor => instrutor.Nome.ToLower().Contains(Termo));
            }
            if (!ExibirInativos)
            {
                query = query.Where(instrutor => instrutor.Status.Equals(EnumTipoStatus.Ativo.ToString()));
            }

            return query;
        }

        public override IOrderedQueryable<Instrutor> Order(IQueryable<Instrutor> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
