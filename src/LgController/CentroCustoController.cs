/*
 * Serves an admin-only, paged JSON lookup of cost centres as NomeIdEmpresa projections. Listagem
 * unpacks one delimited parametros string into a term, expected ids, company ids and paging
 * values. When a controller context is present, it narrows the companies against
 * EmpresaPorVisibilidade. It then hands everything to CentroCustoPorTermoSpec and the service's
 * ListSelect.
 */
using LgAtributos;
using LgEnumeradores;
using LgModel;
using System.Web.Mvc;
using LgEntidades;
using LgVModel;
using System.Collections.Generic;
using System.Linq;
using LgEspecificacoes;
using LgUtilitarios;
using RetornoDeAPI=LgEntidades.RetornoDeAPI;

namespace LgController
{      
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class CentroCustoController : LgFullController<CentroCusto>
    {
        
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Listagem(string parametros = "")
        {
            // The flag is false whenever ControllerContext is set, and that is the case that
            // applies the company visibility filter below.
            bool isUsuarioLogado = ControllerContext != null ? false : true;

            string idEsperado = string.Empty, termo = string.Empty, empresa = string.Empty;
            var paramentros = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            paramentros.TryGetValue("idEsperado", out idEsperado);
            paramentros.TryGetValue("_termo", out termo);
            paramentros.TryGetValue("Empresa", out empresa);

            int itensDaPagina = 10, pagina = 0;
            bool inicieNoZero = false;
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(paramentros, out itensDaPagina, out pagina, out inicieNoZero);
            // A page size of 0 read from the parameters falls back to 10.
            itensDaPagina = itensDaPagina == 0 ? 10 : itensDaPagina;

            // Both values are read as lists split on commas.
            IEnumerable<int> ids = UtilitarioDeParametros.ObterIds(idEsperado, ",");
            IEnumerable<int> empresaId = UtilitarioDeParametros.ObterIds(empresa, ",");
            if (!isUsuarioLogado)
            {
                // Requested companies are intersected with the visible ones: a request for 1,4
                // with 4 and 9 visible keeps only 4. With no request, every visible company is
                // used. Both queries are lazy and run at ToList below.
                if (empresaId.Any())
                {
                    var listaEmpresasVisiveis = EmpresaPorVisibilidade.Select(empresaVisibilidade => empresaVisibilidade.Id);
                    empresaId = empresaId.Where(emp => listaEmpresasVisiveis.Contains(emp));
                }
                else
                {
                    empresaId = EmpresaPorVisibilidade.Select(empresaVisibilidade => empresaVisibilidade.Id);
                }
            }

            var paginacao = new LgPaginacao(pagina, inicieNoZero, itensDaPagina);

            var spec = this.CreateSpec<CentroCustoPorTermoSpec>();
            // The company and id sequences are turned into lists here, which is when the filtering
            // above actually runs.
            spec.DefinaPatametros(termo, empresaId.ToList(), ids.ToList(), true);
            var objetos = this.Service.ListSelect<NomeIdEmpresa>(spec, paginacao);

            return this.ReturnList(objetos, paginacao);
        }
        [HttpGet]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int id, int? idIdioma = null)
        {
            return this.ReturnObject(new CentroCusto()); 
        }
    }
}
