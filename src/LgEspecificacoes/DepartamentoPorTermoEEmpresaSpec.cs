/*
 * Searches departments within the current language and returns each one's name, company, parent
 * and client identifier. DefinaPatametros must run first to capture the filters and the language.
 * Where then joins each department to its own translation and its company's translation and
 * applies each optional filter only when its input is set. Order sorts the rows by company id.
 * With no term, no lists and somenteAtivos false, the result is every department for which both
 * translations exist in that language.
 */
using selsalio.infraestrutura.especificacoes;
using System;
using System.Collections.Generic;
using System.Linq;
using LgEnumeradores;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class DepartamentoPorTermoEEmpresaSpec : LgFullSelectSpecification<Departamento, NomeIdEmpresaComPai>
    {
        string termo;
        List<int> empresas;
        List<int> idEsperado;
        int IdIdioma;
        bool somenteAtivos;

        /// <summary>
        /// The lists default to empty rather than null so the Any and Count checks in Where cannot
        /// throw. The term is stored lower-cased before any matching.
        /// </summary>
        public DepartamentoPorTermoEEmpresaSpec DefinaPatametros(string termo, List<int> empresas, List<int> idEsperado = null, bool somenteAtivos = false)
        {
            this.termo = termo?.ToLower();
            this.empresas = empresas ?? new List<int>();
            // The default language is used when there is no current one, and the chosen id is
            // copied here, so it is fixed for this instance.
            this.IdIdioma = IdiomaCorrente != null ? IdiomaCorrente.Id : IdiomaPadrao.Id;
            this.idEsperado = idEsperado ?? new List<int>();
            this.somenteAtivos = somenteAtivos;
            return this;
        }
        public override IQueryable<NomeIdEmpresaComPai> Where(IQueryable<Departamento> query)
        {
            IQueryable<T_DepartamentoTraducao> traducaoDepartamentoQuery = Get<T_DepartamentoTraducao>();
            IQueryable<EmpresaTraducao> empresaTraducaoQuery = Get<EmpresaTraducao>();

            // These are inner joins, so a department is dropped when it or its company has no
            // translation in the chosen language.
            var resultQuery = query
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
                    .Where(x => x.entidade.traducao.IdIdioma == IdIdioma && x.traducaoEmpresa.IdIdioma == IdIdioma);

            // An empty id list means no restriction rather than an empty result; for example, [3,
            // 7] keeps only departments 3 and 7.
            if (idEsperado.Any())
            {
                resultQuery = resultQuery
                    .Where(x => idEsperado.Contains(x.entidade.departamento.Id));
            }
            if (empresas.Count > 0)
            {
                resultQuery = resultQuery
                   .Where(x => empresas.Contains(x.entidade.departamento.IdEmpresa));
            }

            if (!string.IsNullOrWhiteSpace(termo))
            {
                resultQuery = resultQuery
                     .Where(x => x.entidade.traducao.Nome.Contains(termo));
            }
            // A department counts as active when at least one user with status Ativo, Inativo or
            // TrocaDeSenha holds a position in it, according to VPosicao.
            if (somenteAtivos)
            {
                var usuarioQuery = Get<LgModel.Usuario>();
                var vPosicaoQuery = Get<LgModel.VPosicao>();

                usuarioQuery = usuarioQuery
                    .Where(usuario => usuario.Status.Equals(LgEnumeradores.EnumTipoStatus.Ativo.ToString(), StringComparison.InvariantCultureIgnoreCase) ||
                                     usuario.Status.Equals(LgEnumeradores.EnumTipoStatus.Inativo.ToString(), StringComparison.InvariantCultureIgnoreCase) ||
                                     usuario.Status.Equals(LgEnumeradores.EnumTipoStatus.TrocaDeSenha.ToString(), StringComparison.InvariantCultureIgnoreCase));

                // Distinct is needed because the join below would otherwise repeat a department
                // once for every qualifying user.
                var departamentoAtivoQuery = usuarioQuery
                    .Join(
                        vPosicaoQuery,
                        usuario => usuario.IdPosicao,
                        posicao => posicao.IdPosicao,
                        (usuario, posicao) => posicao.IdDepartamento
                    ).Distinct();

                resultQuery = resultQuery.Join(
                    departamentoAtivoQuery,
                    res => res.entidade.departamento.Id,
                    idDeartamentoAtivo => idDeartamentoAtivo,
                    (res, idDeartamentoAtivo) => res);
            }

            // Identificador is never null in the output, because a missing client identifier
            // becomes an empty string.
            return resultQuery
                .Select(x => new NomeIdEmpresaComPai
                {
                    Id = x.entidade.departamento.Id,
                    Nome = x.entidade.traducao.Nome,
                    EmpresaId = x.entidade.departamento.IdEmpresa,
                    EmpresaNome = x.traducaoEmpresa.Nome,
                    IdPai = x.entidade.departamento.IdPai,
                    Identificador = x.entidade.departamento.IdentificadorCliente ?? ""
                }
               );
        }

        /// <summary>
        /// Only company id is ordered, so departments within one company come back in no defined
        /// order.
        /// </summary>
        public override IOrderedQueryable<NomeIdEmpresaComPai> Order(IQueryable<NomeIdEmpresaComPai> query)
        {
            return query
               .OrderBy(x => x.EmpresaId);
        }
    }
}
