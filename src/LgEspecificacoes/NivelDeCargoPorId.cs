namespace LgEspecificacoes
{
    using Lg.Arquitetura.Specifications;
    using Lg.Core.DTOs.Lg;
    using LgModel;
    using LgVModel;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;
    using selsalio.infraestrutura.especificacoes;

    public class NivelDeCargoPorId : LgFullSelectSpecification<NivelDeCargo, PrioridadeNomeIdEmpresa>
    {
        private int IdNivelDeCargo { get; set; }

        private int IdIdioma { get; set; }

        public NivelDeCargoPorId DefineParameters(int id, int? idIdioma = null)
        {
            IdNivelDeCargo = id;
            IdIdioma = idIdioma.HasValue ? idIdioma.Value : IdiomaPadraoId;
            return this;
        }

        public override IOrderedQueryable<PrioridadeNomeIdEmpresa> Order(IQueryable<PrioridadeNomeIdEmpresa> query)
        {
            return query.OrderBy(nivelDeCargo => nivelDeCargo.Id);
        }
    }
}
