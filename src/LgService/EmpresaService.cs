/*
 * Serves company lookups for the IServicoEmpresa contract: one company by Id as a StatusEmpresa
 * projection, and a paged search by status and translated name. The search builds an LgPagination
 * and runs the nested specification through List. It then reports the total count from that same
 * pagination object through the ref parameter.
 */
using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Extensions;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using LgEspecificacoes;
using System.Collections.Generic;
using System.Linq;

namespace LgService
{
    public class EmpresaService : LgFullService<LgModel.Empresa>, IServicoEmpresa
    {
        public LgValidation.EmpresaValidation Validation => base.Validation as LgValidation.EmpresaValidation;

        /// <summary>
        /// Rejects non-positive Ids before querying; idIdioma may be null and is passed to the spec
        /// unchanged.
        /// </summary>
        public LgVModel.StatusEmpresa ConsultarEmpresa(int id, int? idIdioma = null)
        {
            Validation.ValideIdMaiorQueZero(id);

            var retornoEmpresa = this.CreateSpec<EmpresaNomeIdPorIdSpec>();
            retornoEmpresa.DefineParameters(id, idIdioma);
            var empresa = this.FirstOrDefaultSelect<LgVModel.StatusEmpresa>(retornoEmpresa);

            Validation.ValideEntidadeNaoEncontrada(empresa, id);

            return empresa;
        }

        /// <summary>
        /// Uma página (a primeira é 0) das empresas do status (Empresa.Status com o nome do membro,
        /// "Ativa") cujo nome, em algum idioma, contém o termo (vazio: todas), por Id. Nenhuma
        /// tabela diz quais empresas cada pessoa vê, então o usuário não restringe nada.
        /// </summary>
        public IEnumerable<IEmpresa> ObterPorNomeComPaginacao(string nome, int paginaAtual, int itensPorPagina, ref int totalDeRegistros, IUsuario usuario, EmpresaStatus status)
        {
            var paginacao = new LgPagination(paginaAtual, true, itensPorPagina);
            var empresas = List(CreateSpec<EmpresaPorNomeEStatusSpec>().DefinaParametros(nome, status), paginacao);
            // The total is read only after List has run with this pagination object.
            totalDeRegistros = paginacao.TotalQuantityOfItems;
            return empresas;
        }

        /// <summary>
        /// As empresas do status cujo nome traduzido contém o termo.
        /// </summary>
        private class EmpresaPorNomeEStatusSpec : LgSpecification<LgModel.Empresa>
        {
            private string termo;
            private string status;

            public EmpresaPorNomeEStatusSpec DefinaParametros(string nome, EmpresaStatus status)
            {
                // A null name stays null and, like a blank one, adds no name filter in Where.
                // Otherwise the term is lower-cased once here and compared with lower-cased
                // translation names.
                termo = nome?.ToLower();
                this.status = status.ToString();
                return this;
            }

            public override IQueryable<LgModel.Empresa> Where(IQueryable<LgModel.Empresa> query)
            {
                query = query.Where(empresa => empresa.Status == status);
                if (!string.IsNullOrWhiteSpace(termo))
                {
                    // The join yields one row per matching translation, so a company whose name
                    // matches in two languages would appear twice; Distinct collapses it to one.
                    query = query.Join(Get<LgModel.EmpresaTraducao>().Where(traducao => traducao.Nome.ToLower().Contains(termo)),
                            empresa => empresa.Id, traducao => traducao.IdEmpresa, (empresa, traducao) => empresa)
                        .Distinct();
                }
                return query;
            }

            public override IOrderedQueryable<LgModel.Empresa> Order(IQueryable<LgModel.Empresa> query)
            {
                // Ordering by Id fixes each company's position across pages.
                return query.OrderBy(empresa => empresa.Id);
            }
        }
    }
}
