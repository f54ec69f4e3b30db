namespace LgEspecificacoes
{
    using Lg.Arquitetura.Specifications;
    using Lg.Core.DTOs.Lg;
    using LgModel;
    using LgVModel;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;


    /// <summary>
    /// Holds a department id and a language for a department lookup. Only ordering is defined here.
    /// </summary>
    public class DepartamentoPorNomeIdEmpresaComPai : selsalio.infraestrutura.especificacoes.LgFullSelectSpecification<Departamento, DepartamentoComEmpresa>
    {
        private int IdDepartamento { get; set; }

        private int IdIdioma { get; set; }

        public DepartamentoPorNomeIdEmpresaComPai DefinaPatametros(int id, int? idIdioma = null)
        {
            this.IdDepartamento = id;
            // When no language is given, the inherited default language id is used.
            this.IdIdioma = idIdioma.HasValue ? idIdioma.Value : IdiomaPadraoId;
            return this;
        }

        public override IOrderedQueryable<DepartamentoComEmpresa> Order(IQueryable<DepartamentoComEmpresa> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
