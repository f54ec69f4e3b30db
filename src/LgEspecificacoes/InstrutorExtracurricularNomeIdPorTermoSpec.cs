/*
 * Filters course-instructor link rows by optional course ids, instructor ids, user ids and a name
 * fragment, then projects them to NomeId pairs sorted by name. DefineParameters replaces null
 * lists with empty ones so Where can test Any without null checks; an empty list or empty name
 * leaves that filter off.
 */
using System.Collections.Generic;
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class InstrutorExtracurricularNomeIdPorTermoSpec : LgFullSelectSpecification<CursoExtracurricularInstrutor, NomeId>
    {
        private string Nome { get; set; }
        private List<int> IdCursos { get; set; }
        private List<int> IdUsuarios { get; set; }
        private List<int> IdInstrutores { get; set; }

        public InstrutorExtracurricularNomeIdPorTermoSpec DefineParameters(string nome = "", List<int> idCursos = null, List<int> idUsuarios = null, List<int> idInstrutores = null)
        {
            Nome = nome?.ToLower();
            IdCursos = idCursos ?? new List<int>();
            IdInstrutores = idInstrutores ?? new List<int>();
            IdUsuarios = idUsuarios ?? new List<int>();
            return this;
        }

        public override IQueryable<NomeId> Where(IQueryable<CursoExtracurricularInstrutor> query)
        {
            if (IdCursos.Any())
            {
                query = query.Where(instrutor => IdCursos.Contains(instrutor.IdCursoExtracurricular));
            }
            if (IdInstrutores.Any())
            {
                // Each non-empty list adds its own Where, so the filters combine with AND: giving
                // both instructor and user ids keeps only rows whose IdInstrutor and IdUsuario are
                // both listed. The null test keeps rows without that id out.
                query = query.Where(instrutor => instrutor.IdInstrutor != null && IdInstrutores.Contains((int)instrutor.IdInstrutor));
            }
            if (IdUsuarios.Any())
            {
                query = query.Where(instrutor => instrutor.IdUsuario != null && IdUsuarios.Contains((int)instrutor.IdUsuario));
            }
            if (!string.IsNullOrEmpty(Nome))
            {
                query = query.Where(instrutor => instrutor.NomeInstrutor.ToLower().Contains(Nome));
            }

            var queryComNomesId = query
                .Select(instrutor => new NomeId { Id = instrutor.Id, Nome = instrutor.NomeInstrutor });

            return queryComNomesId;
        }

        public override IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
