/*
 * Builds a view of one unit: its translated name, its company id and translated company name, and
 * its city and state when present, all in a single language. DefinaParametros sets the unit id and
 * the language before Where is called.
 */
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using LgVModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class UnidadeNomeEmpresaIdPorIdSpec : LgFullSelectSpecification<Unidade, VMUnidade>
    {

        private int IdUnidade { get; set; }
        /// <summary>
        /// Compared with the IdIdioma of both the unit translation and the company translation in
        /// the final filter.
        /// </summary>
        private int IdIdioma { get; set; }

        public UnidadeNomeEmpresaIdPorIdSpec DefinaParametros(int id, int? idIdioma = null)
        {
            IdUnidade = id;
            // Defaults to IdiomaPadraoId, unlike the unit translation specs, which fall back to
            // IdiomaCorrenteId.
            IdIdioma = (idIdioma.HasValue ? idIdioma.Value : IdiomaPadraoId);
            
            return this;
        }

        public override IQueryable<VMUnidade> Where(IQueryable<Unidade> query)
        {
            var traducoes = Get<T_UnidadeTraducao>();
            // The unit and company translations are inner joins, so a unit lacking either
            // translation produces no row at all.
            var empresasTraducoes = Get<EmpresaTraducao>();
            var cidades = Get<Cidade>();
            // Language is filtered only after all the joins. For example, a unit with 2
            // translations whose company has 3 yields 6 joined rows, and only the pair matching
            // IdIdioma survives.
            var estados = Get<Estado>();

            // City and state are left joins, since a unit may have no city (IdCidade null).
            return query
                .Where(unidade => unidade.Id == IdUnidade)
                .Join(traducoes, unidade => unidade.Id, traducao => traducao.IdEmpresaUnidade, (unidade, traducao) => new { unidade, traducao })
                .Join(empresasTraducoes, res => res.unidade.IdEmpresa, traducaoEmpresa => traducaoEmpresa.IdEmpresa, (res, traducaoEmpresa) => new { res.unidade, res.traducao, traducaoEmpresa })
                .GroupJoin(cidades, res => res.unidade.IdCidade, cidade => cidade.Id, (res, cidadesDaUnidade) => new { res.unidade, res.traducao, res.traducaoEmpresa, cidadesDaUnidade })
                .SelectMany(res => res.cidadesDaUnidade.DefaultIfEmpty(), (res, cidade) => new { res.unidade, res.traducao, res.traducaoEmpresa, cidade })
                .GroupJoin(estados, res => res.cidade.IdEstado, estado => estado.Id, (res, estadosDaCidade) => new { res.unidade, res.traducao, res.traducaoEmpresa, res.cidade, estadosDaCidade })
                .SelectMany(res => res.estadosDaCidade.DefaultIfEmpty(), (res, estado) => new { res.unidade, res.traducao, res.traducaoEmpresa, res.cidade, estado })
                .Where(x => x.traducao.IdIdioma == IdIdioma && x.traducaoEmpresa.IdIdioma == IdIdioma)
                .Select(x => new VMUnidade
                {
                    Id = x.unidade.Id,
                    Nome = x.traducao.Nome,
                    EmpresaId = x.unidade.IdEmpresa.Value,
                    EmpresaNome = x.traducaoEmpresa.Nome,
                    Identificador = x.unidade.IdentificadorCliente ?? "",
                    IdCidade = x.unidade.IdCidade,
                    NomeCidade = x.cidade.Nome,
                    IdEstado = (int?)x.estado.Id,
                    Estado = x.estado.Nome
                });
        }

        public override IOrderedQueryable<VMUnidade> Order(IQueryable<VMUnidade> query)
        {
            // Where fixes Id to one value, so any returned rows are equal on this key.
            return query.OrderBy(unidade => unidade.Id);
        }
       
    }
}
