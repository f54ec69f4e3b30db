/*
 * Fetches one company with its name translated into a chosen language, projected to StatusEmpresa
 * with id, client identifier, status and name. DefineParameters sets the company id and language,
 * defaulting to the base default language id when none is given. Where joins Empresa to
 * EmpresaTraducao on the company id and then filters on both.
 */
namespace LgEspecificacoes
{
    using Selsalio.Arquitetura.Specifications;
    using LgModel;
    using LgVModel;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;


    public class EmpresaNomeIdPorIdSpec : selsalio.infraestrutura.especificacoes.LgFullSelectSpecification<Empresa, StatusEmpresa>
    {
        private int IdEmpresa { get; set; }

        private int IdIdioma { get; set; }

        public EmpresaNomeIdPorIdSpec DefineParameters(int id, int? idIdioma = null)
        {
            this.IdEmpresa = id;
            // A null idIdioma falls back to IdiomaPadraoId.
            this.IdIdioma = idIdioma.HasValue ? idIdioma.Value : IdiomaPadraoId;
            return this;
        }

        public override IQueryable<StatusEmpresa> Where(IQueryable<Empresa> Empresas)
        {
            // Translations for all companies and languages are joined first. The company id and
            // language filters come after the join.
            var EmpresasTraducao = Get<EmpresaTraducao>();

            // This is an inner join, so a company without a translation in the chosen language
            // yields no row and the result is empty.
            var ret = Empresas
                .Join(EmpresasTraducao, empresa => empresa.Id, empresaTraducao => empresaTraducao.IdEmpresa, (empresa, empresaTraducao) => new
                {
                    empresa,
                    empresaTraducao
                })
                .Where(e => e.empresaTraducao.IdIdioma == this.IdIdioma && e.empresa.Id == this.IdEmpresa)
                .Select(empresa =>
                    new StatusEmpresa
                    {
                        Id = empresa.empresa.Id,
                        Identificador = empresa.empresa.IdentificadorCliente,
                        Status = empresa.empresa.Status,
                        Nome = empresa.empresaTraducao.Nome
                    });
            return ret;
        }

        public override IOrderedQueryable<StatusEmpresa> Order(IQueryable<StatusEmpresa> query)
        {
            return query.OrderBy(empresa => empresa.Id);
        }
    }
}
