/*
 * Gets the IdPessoa of each user whose matricula equals the given one, with both sides lowercased,
 * ordered ascending.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;
using System;

namespace selsalio.infraestrutura.Escopos.usuario
{
    public class UsuarioPorMatriculaSpec : LgFullSelectSpecification<Usuario, int>
    {
        private string Matricula { get; set; }

        public UsuarioPorMatriculaSpec DefineParameters(string matricula)
        {
            // Null or empty input becomes an empty string, so it matches only users whose
            // lowercased matricula is empty. "AB12" is stored as "ab12".
            Matricula = string.IsNullOrEmpty(matricula) ? string.Empty : matricula.ToLower();
            return this;
        }

        public override IQueryable<int> Where(IQueryable<LgModel.Usuario> query)
        {
            query = query.Where(x => x.Matricula.ToLower().Equals(Matricula));
            return query.Select(usuario => usuario.IdPessoa);
        }

        public override IOrderedQueryable<int> Order(IQueryable<int> query)
        {
            return query.OrderBy(idUsuario => idUsuario);
        }
    }
}
