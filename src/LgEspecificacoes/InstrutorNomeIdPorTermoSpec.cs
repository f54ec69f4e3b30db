/*
 * Searches instructors by a case-insensitive name fragment, optionally only those without a linked
 * user, and by default only active ones, returning NomeId pairs ordered by name. With an empty
 * term and the default flags, the active-status filter is the only one applied.
 */
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class InstrutorNomeIdPorTermoSpec : LgFullSelectSpecification<Instrutor, NomeId>
    {
        private string Termo { get; set; }
        private bool SomenteInstrutorSemIdUsuario { get; set; }
        private bool ExibirInativos { get; set; }

        public InstrutorNomeIdPorTermoSpec DefineParameters(string termo = "", bool somenteInstrutorSemIdUsuario = false, bool exibirInativos = false)
        {
            Termo = termo?.ToLower();
            SomenteInstrutorSemIdUsuario = somenteInstrutorSemIdUsuario;
            ExibirInativos = exibirInativos;
            return this;
        }

        public override IQueryable<NomeId> Where(IQueryable<Instrutor> query)
        {
            if (!string.IsNullOrEmpty(Termo))
            {
                query = query.Where(instrutor => instrutor.Nome.ToLower().Contains(Termo));
            }
            if (SomenteInstrutorSemIdUsuario)
            {
                // Keeps only instructors not linked to a user, when the caller asks for them.
                query = query.Where(instrutor => instrutor.IdUsuario == null);
            }
            if (!ExibirInativos)
            {
                // Status is stored as text, so it is compared with the name of the enum member.
                query = query.Where(instrutor => instrutor.Status.Equals(EnumTipoStatus.Ativo.ToString()));
            }

            var queryComNomesId = query
                .Select(instrutor => new NomeId { Id = instrutor.Id, Nome = instrutor.Nome });

            return queryComNomesId;
        }

        public override IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
