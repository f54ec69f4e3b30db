/*
 * Filters course-instructor link rows by optional course ids, instructor ids, user ids and a
 * lowercase name fragment, returning the rows themselves ordered by instructor name.
 * DefineParameters turns null lists into empty ones so the Any checks in Where never meet null,
 * and each empty list or empty name leaves its filter off.
 */
using System.Collections.Generic;
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;

namespace LgEspecificacoes
{
    public class InstrutorExtracurricularPorTermoSpec : LgFullSpecification<CursoExtracurricularInstrutor>
    {
        private string Nome { get; set; }
        private List<int> IdCursos { get; set; }
        private List<int> IdUsuarios { get; set; }
        private List<int> IdInstrutores { get; set; }

        public InstrutorExtracurricularPorTermoSpec DefineParameters(string nome = "", List<int> idCursos = null, List<int> idUsuarios = null, List<int> idInstrutores = null)
        {
            Nome = nome?.ToLower();
            IdCursos = idCursos ?? new List<int>();
            IdInstrutores = idInstrutores ?? new List<int>();
            IdUsuarios = idUsuarios ?? new List<int>();
            return this;
        }

        public override IQueryable<CursoExtracurricularInstrutor> Where(IQueryable<CursoExtracurricularInstrutor> query)
        {
            if (IdCursos.Any())
            {
                query = query.Where(instrutor => IdCursos.Contains(instrutor.IdCursoExtracurricular));
            }
            // When both id lists are given they combine with OR rather than AND: a row matches as
            // an instructor-only link in IdInstrutores or as a user-only link in IdUsuarios.
            if (IdInstrutores.Any() && IdUsuarios.Any())
            {
                // && binds tighter than ||, so this reads as (instructor set, listed, no user) or
                // (user set, listed, no instructor); a row with both ids set matches neither
                // branch.
                query = query.Where(instrutor => instrutor.IdInstrutor != null && IdInstrutores.Contains((int)instrutor.IdInstrutor) && instrutor.IdUsuario == null || instrutor.IdUsuario != null && IdUsuarios.Contains((int)instrutor.IdUsuario) && instrutor.IdInstrutor == null) ;
            }
            else
            {
                // With only one list given, that id must be non-null and listed, and the other id
                // is not checked.
                if (IdInstrutores.Any())
                {
                    query = query.Where(instrutor => instrutor.IdInstrutor != null && IdInstrutores.Contains((int)instrutor.IdInstrutor));
                }
                if (IdUsuarios.Any())
                {
                    query = query.Where(instrutor => instrutor.IdUsuario != null && IdUsuarios.Contains((int)instrutor.IdUsuario));
                }
            }
            if (!string.IsNullOrEmpty(Nome))
            {
                query = query.Where(instrutor => instrutor.NomeInstrutor.ToLower().Contains(Nome));
            }

            return query;
        }

        public override IOrderedQueryable<CursoExtracurricularInstrutor> Order(IQueryable<CursoExtracurricularInstrutor> query)
        {
            return query.OrderBy(x => x.NomeInstrutor);
        }
    }
}
