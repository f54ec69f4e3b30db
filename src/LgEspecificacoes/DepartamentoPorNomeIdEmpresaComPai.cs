/*
 * Loads one department with its name, its company's name and its parent's name, all in one
 * language, as a DepartamentoComEmpresa. DefinaPatametros sets the department id and language,
 * falling back to the base default language id. Where joins the department to its own translations
 * and its company's translations, left-joins the parent's translations, then keeps only rows in
 * the chosen language. Order sorts by id.
 */
namespace LgEspecificacoes
{
    using Selsalio.Arquitetura.Specifications;
    using LgModel;
    using LgVModel;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;


    public class DepartamentoPorNomeIdEmpresaComPai : selsalio.infraestrutura.especificacoes.LgFullSelectSpecification<Departamento, DepartamentoComEmpresa>
    {
        private int IdDepartamento { get; set; }

        private int IdIdioma { get; set; }

        public DepartamentoPorNomeIdEmpresaComPai DefinaPatametros(int id, int? idIdioma = null)
        {
            this.IdDepartamento = id;
            // A null idIdioma falls back to IdiomaPadraoId, so the query always filters on a
            // concrete language.
            this.IdIdioma = idIdioma.HasValue ? idIdioma.Value : IdiomaPadraoId;
            return this;
        }

        /// <summary>
        /// The department and company translations are joined for every language and narrowed to
        /// IdIdioma only after the parent left join. A department missing its own or its company's
        /// translation in that language is therefore excluded. A missing parent translation instead
        /// leaves DepartamentoPai null, and a null IdentificadorCliente becomes "".
        /// </summary>
        public override IQueryable<DepartamentoComEmpresa> Where(IQueryable<Departamento> query)
        {
            // This query is used twice below: once for the department's own name and once,
            // pre-filtered by language, for the parent's name.
            IQueryable<T_DepartamentoTraducao> traducaoDepartamentoQuery = Get<T_DepartamentoTraducao>();
            // Company translations are inner-joined, so a department whose company has no
            // translation in the chosen language produces no row.
            IQueryable<EmpresaTraducao> empresaTraducaoQuery = Get<EmpresaTraducao>();

            // The parent's name is a left join narrowed to the language first, so a root department (IdPai null) is still found.
            return query
                    .Where(x => x.Id == this.IdDepartamento)
                    .Join(
                        traducaoDepartamentoQuery,
                        _entidade => _entidade.Id,
                        _traducao => _traducao.IdDepartamento,
                        (departamento, traducao) => new { departamento, traducao }
                     )
                     .Join(
                        empresaTraducaoQuery,
                        _entidade => _entidade.departamento.IdEmpresa,
                        _traducao => _traducao.IdEmpresa,
                        (entidade, traducaoEmpresa) => new { entidade, traducaoEmpresa }
                    )
                    .GroupJoin(
                        traducaoDepartamentoQuery.Where(_traducaoPai => _traducaoPai.IdIdioma == this.IdIdioma),
                        _entidade => _entidade.entidade.departamento.IdPai,
                        _traducaoPai => _traducaoPai.IdDepartamento,
                        (entidade, traducoesPai) => new { entidade.entidade, entidade.traducaoEmpresa, traducoesPai }
                    )
                    .SelectMany(x => x.traducoesPai.DefaultIfEmpty(), (x, traducaoPai) => new { x.entidade, x.traducaoEmpresa, traducaoPai })
                    .Where(x => x.entidade.traducao.IdIdioma == this.IdIdioma && x.traducaoEmpresa.IdIdioma == this.IdIdioma)
                    .Select(x => new DepartamentoComEmpresa
                    {
                        Id = x.entidade.departamento.Id,
                        Nome = x.entidade.traducao.Nome,
                        EmpresaId = x.entidade.departamento.IdEmpresa,
                        EmpresaNome = x.traducaoEmpresa.Nome,
                        IdPai = x.entidade.departamento.IdPai,
                        DepartamentoPai = x.traducaoPai.Nome,
                        Hierarquia = x.entidade.departamento.Hierarquia,
                        Identificador = x.entidade.departamento.IdentificadorCliente ?? ""
                    });
        }

        public override IOrderedQueryable<DepartamentoComEmpresa> Order(IQueryable<DepartamentoComEmpresa> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
