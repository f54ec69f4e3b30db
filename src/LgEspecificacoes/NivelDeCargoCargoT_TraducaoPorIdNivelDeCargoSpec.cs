/*
 * Fetches the T_NivelDeCargoTraducao rows of one job level, matched on IdEmpresaCargoNivel, either
 * in one language or in all of them, ordered by that level id.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class NivelDeCargoCargoT_TraducaoPorIdNivelDeCargoSpec : LgFullSpecification<T_NivelDeCargoTraducao>
    {
        private int Id { get; set; }
        private int IdIdioma { get; set; }
        /// <summary>
        /// This has a public setter, so changing it after DefineParameters overrides the choice
        /// made there.
        /// </summary>
        public bool IdIdiomaIgualNull { get; set; }

        /// <summary>
        /// Leaving idIdioma null sets the flag so that Where drops the language condition. For
        /// example, (4) returns every translation of level 4, and (4, 1) returns only language 1.
        /// </summary>
        public NivelDeCargoCargoT_TraducaoPorIdNivelDeCargoSpec DefineParameters(int id, int? idIdioma = null)
        {
            Id = id;

            IdIdioma = idIdioma ?? IdiomaCorrenteId;
            IdIdiomaIgualNull = !idIdioma.HasValue;

            return this;
        }

        public override IQueryable<T_NivelDeCargoTraducao> Where(IQueryable<T_NivelDeCargoTraducao> query)
        {
            if (IdIdiomaIgualNull)
                return query.Where(x => x.IdEmpresaCargoNivel == Id);
            else
                return query.Where(x => x.IdEmpresaCargoNivel == Id && x.IdIdioma == IdIdioma);
        }

        public override IOrderedQueryable<T_NivelDeCargoTraducao> Order(IQueryable<T_NivelDeCargoTraducao> query)
        {
            return query.OrderBy(x => x.IdEmpresaCargoNivel);
        }
    }
}
