/*
 * Builds one list of TextId entries from two sources: active instructors that have no linked user,
 * and all users from the Usuario set obtained through Get. Both sources are optionally narrowed by
 * a case-insensitive name fragment and then concatenated, so Order sorts the combined list by
 * text.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;
using LgEnumeradores;
using LgVModel;

namespace LgEspecificacoes
{
    public class InstrutorEUsuarioTextIdPorTermoSpec : LgFullSelectSpecification<Instrutor, TextId>
    {
        private string Termo { get; set; }

        public InstrutorEUsuarioTextIdPorTermoSpec DefineParameters(string termo = "")
        {
            Termo = termo?.ToLower();
            return this;
        }

        public override IQueryable<TextId> Where(IQueryable<Instrutor> query)
        {
            var queryUsuario = Get<Usuario>();
            // Instructors with an IdUsuario are left out here; users are taken from the Usuario
            // source instead.
            query = query.Where(instrutor => instrutor.Status.Equals(EnumTipoStatus.Ativo.ToString()) && instrutor.IdUsuario == null);

            var queryInstrutoresComNomesId = query
                .Select(instrutor => new TextId 
                    { 
                        Id = instrutor.Id,
                        Text = instrutor.Nome
                    });

            var queryUsuariosComNomesId = queryUsuario.Select(usuario => new TextId
                {
                    Id = usuario.IdPessoa,
                    Text = usuario.Nome
                });

            if (!string.IsNullOrEmpty(Termo))
            {
                queryInstrutoresComNomesId = queryInstrutoresComNomesId.Where(instrutor => instrutor.Text.ToLower().Contains(Termo));
                queryUsuariosComNomesId = queryUsuariosComNomesId.Where(usuario => usuario.Text.ToLower().Contains(Termo));
            }

            // Concat keeps duplicates, so a name present in both sources appears twice.
            queryInstrutoresComNomesId = queryInstrutoresComNomesId.Concat(queryUsuariosComNomesId);

            return queryInstrutoresComNomesId;
        }

        public override IOrderedQueryable<TextId> Order(IQueryable<TextId> query)
        {
            return query.OrderBy(x => x.Text);
        }
    }
}
