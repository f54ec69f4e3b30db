using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Model;
using LgEnumeradores;
using LgEspecificacoes;
using LgModel;
using LgVModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LgService
{
    /// <summary>
    /// Service for history entries, used here to list the participants of a content item.
    /// </summary>
    public class HistoricoLancamentosService : LgFullService<HistoricoLancamentos>
    {

        /// <summary>
        /// Consulta lista de participantes.
        /// </summary>
        /// <param name="idCadastrante">ID do cadastrante e usado como requisitante, para buscar os publicosAlvos subordinados do requisitante</param>
        /// <param name="idConteudo">Conteúdo</param>
        /// <param name="tipoConteudo">Tipo de conteúdo</param>
        /// <param name="pagination">Paginação, se nulo será usado a paginação padrão.</param>
        /// <returns>Retorna lista de participantes de um conteúdo.</returns>
        public List<VMUsuarioBasico> ListagemParticipantes(int idCadastrante, int idConteudo, EnumTipoConteudoHistoricoLancamentos tipoConteudo, bool ehAdmin = false, List<int> idUsuarios = null, DateTime? dataRealizacaoDe = null, DateTime? dataRealizacaoAte = null, LgPagination pagination = null)
        {
            var spec = CreateSpec<HistoricoLancamentosUsuarioPorTermoSpec>();

            spec.DefinaPatametros(idConteudo, tipoConteudo, ehAdmin, idCadastrante, idUsuarios, dataRealizacaoDe, dataRealizacaoAte);
            // Only user ids come from this query, read with the maximum page size. The pagination
            // argument applies to the user listing below.
            var listaIdUsuarios = this.ListSelect<int>(spec, PaginacaoMaxima);

            var participantes = new List<VMUsuarioBasico>();

            // With no matching ids the user listing is skipped, so the result is an empty list and
            // never an unfiltered one.
            if (listaIdUsuarios.Any())
            {

                // Status Nenhum is passed so that users of any status are included.
                participantes = UsuarioService.Listagem(idEsperado: listaIdUsuarios, somenteAtivos: false, status: EnumTipoStatus.Nenhum, pagination: pagination);
            }


            return participantes;
        }

    }
}
