/*
 * Fetches the NivelDeCargoTraducao rows for one level, matched on IdEmpresaCargoNivel, in one
 * language. DefineParameters sets the level id and the language, falling back to IdiomaCorrenteId
 * when none is given; for example, DefineParameters(4) filters level 4 in the current language.
 * Where applies both conditions together, and Order sorts by the level id.
 */
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System.Linq;

namespace LgEspecificacoes
{
    public class NivelDeCargoTraducaoPorIdNivelDeCargoSpec
        : LgFullSpecification<LgModel.NivelDeCargoTraducao>
    {
        private int Id { get; set; }

        private int IdIdioma { get; set; }
        public NivelDeCargoTraducaoPorIdNivelDeCargoSpec DefineParameters(int id, int? idIdioma = null)
        {
            Id = id;
            IdIdioma = idIdioma ?? IdiomaCorrenteId;
            return this;
        }

        public override IQueryable<LgModel.NivelDeCargoTraducao> Where(IQueryable<LgModel.NivelDeCargoTraducao> query)
        {
            return query.Where(x => x.IdEmpresaCargoNivel == Id && x.IdIdioma == IdIdioma);
        }

        public override IOrderedQueryable<LgModel.NivelDeCargoTraducao> Order(IQueryable<LgModel.NivelDeCargoTraducao> query)
        {
            return query.OrderBy(x => x.IdEmpresaCargoNivel);
        }
    }
}
