/*
 * Exposes one administrator JSON action that lists participants through the HistoricoLancamentos
 * service. It turns the parametros string into pairs and converts each filter with TryParse, so
 * missing values become 0, false, the enum's zero value or an open date range. It then builds a
 * LgPaginacao, passes everything to Service.ListagemParticipantes, and ReturnList wraps the
 * result.
 */
using System;
using LgService;
using LgModel;
using System.Web.Mvc;
using LgEntidades;
using LgVModel;
using System.Linq;
using LgUtilitarios;
using LgAtributos;
using LgEnumeradores;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = LgEnumeradores.AreaSistemaTipo.Dados)]
    public class ParticipacaoController : LgFullController<HistoricoLancamentos>
    {
        /// <summary>
        /// The as cast yields null if the base service has another type.
        /// </summary>
        public HistoricoLancamentosService Service => base.Service as HistoricoLancamentosService;

        /// <summary>
        /// lista os participantes de um curso de acordo com o parametros relacionados
        /// </summary>
        /// <param name="parametros">caracter_de_separacao_de_parametros = |,
        /// exemplo: parametros= tipoConteudo|valueTipo,CurrentPage|0,ItemsPerPage|10,StartAtZero|false
        /// Lista
        /// nível de acesso: administrador
        /// tipoConteudo = tipo da categoria
        /// idConteudo = id do conteudo = curso extracurricular
        /// idUsuarioLogado = 
        /// ehAdmin = true
        /// idUsuarios = 
        /// periodoRealizacaoInicial
        /// periodoRealizacaoFinal
        /// retorna lista dos participantes
        /// </param>
        [HttpPost]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult ListagemParticipantes(string parametros = "") 
        {
            bool validacaoInterna = ControllerContext == null;
            var tipoConteudo = String.Empty;
            var idConteudo = String.Empty;
            var idUsuarioLogado = String.Empty;
            var ehAdmin = String.Empty;
            var idUsuarios = String.Empty;
            var periodoRealizacaoInicial = String.Empty;
            var periodoRealizacaoFinal = String.Empty;
            var parDeParametro = UtilitarioDeParametros.ObtenhaParDeParametros(parametros, CaracterDeSeparacaoDeParametrosPadrao);
            parDeParametro.TryGetValue("tipoConteudo", out tipoConteudo);
            parDeParametro.TryGetValue("idConteudo", out idConteudo);
            parDeParametro.TryGetValue("idUsuarioLogado", out idUsuarioLogado);
            parDeParametro.TryGetValue("ehAdmin", out ehAdmin);
            parDeParametro.TryGetValue("idUsuarios", out idUsuarios);
            parDeParametro.TryGetValue("periodoRealizacaoInicial", out periodoRealizacaoInicial);
            parDeParametro.TryGetValue("periodoRealizacaoFinal", out periodoRealizacaoFinal);

            int itemsPerPage = 10;
            int currentPage = 0;
            bool startAtZero = false;
            // The out call overwrites the initial values, and a zero page size is then replaced by
            // 10.
            UtilitarioDeParametros.ObtenhaParametrosDaPaginacao(parDeParametro, out itemsPerPage, out currentPage, out startAtZero);
            itemsPerPage = itemsPerPage == 0 ? 10 : itemsPerPage;

            // With no period given, the range runs from MinValue to MaxValue. If a period string
            // fails to parse, DateTime.TryParse sets that bound to MinValue.
            DateTime inicio = DateTime.MinValue;
            DateTime fim = DateTime.MaxValue;

            if (!string.IsNullOrWhiteSpace(periodoRealizacaoInicial))
                DateTime.TryParse(periodoRealizacaoInicial, out inicio);

            if (!string.IsNullOrWhiteSpace(periodoRealizacaoFinal))
                DateTime.TryParse(periodoRealizacaoFinal, out fim);

            bool filtroEhAdmin = false;
            int idPessoaLogada = 0;
            int idConteudoConvertido = 0;
            // idUsuarioLogado, idConteudo and ehAdmin are read from the request string. Each
            // becomes 0 or false when missing or unparsable, and ehAdmin is true only for an
            // explicit true in any letter case.
            Int32.TryParse(idUsuarioLogado, out idPessoaLogada);
            Int32.TryParse(idConteudo, out idConteudoConvertido);
            Boolean.TryParse(ehAdmin, out filtroEhAdmin);

            EnumTipoConteudoHistoricoLancamentos tipoConteudoConvertido = EnumTipoConteudoHistoricoLancamentos.Nenhum;
            // On failure, including a missing key, Enum.TryParse assigns the enum's zero value; a
            // member name or numeric string is accepted.
            Enum.TryParse(tipoConteudo, out tipoConteudoConvertido);

            // idUsuarios becomes an id sequence, which is materialized with ToList when handed to
            // the service.
            var listaIdsParticipantes = UtilitarioDeParametros.ObterIds(idUsuarios);

            LgPaginacao pagination = new LgPaginacao(currentPage, startAtZero, itemsPerPage);
            var retorno = Service.ListagemParticipantes(idPessoaLogada, idConteudoConvertido, tipoConteudoConvertido, filtroEhAdmin, listaIdsParticipantes.ToList(), inicio, fim, pagination);

            return ReturnList(retorno, pagination);
        }
    }
}
