/*
 * Serves autocomplete lookups for TrilhaEscola. The search term and the current language's id go
 * into a TextId spec, and the inherited ListSelect runs it with the given pagination.
 */
using System.Collections.Generic;
using LgValidation;
using LgModel;
using LgEntidades;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Specifications;
using OfficeOpenXml;
using LgUtil;
using LgStatic;
using LgEspecificacoes;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using static LgEnumeradores.Enumeradores;
using Selsalio.Arquitetura.Model;
using ClosedXML.Excel;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Extensions;
using Newtonsoft.Json;

using LgVModel;


namespace LgService
{
    public class TrilhaEscolaService : LgFullService<TrilhaEscola>
    {
        /// <summary>
        /// Exposes the base validation typed as TrilhaEscolaValidation. Because of the as cast,
        /// this is null if the base object has a different type.
        /// </summary>
        public new TrilhaEscolaValidation Validation { get { return base.Validation as TrilhaEscolaValidation; } }

        /// <summary>
        /// The term defaults to an empty string and the pagination to null. Both are passed to the
        /// spec and ListSelect unchanged.
        /// </summary>
        public List<TextId> ListagemAutoComplete(string termo = "", LgPagination paginacao = null)
        {
            var ctxIdioma = ObtenhaIdiomaCorrente();
            var spec = CreateSpec<TrilhaEscolaTextIdPorTermoSpec>();
            spec.DefineParameters(termo, ctxIdioma.Id);
            var lstAlunos = ListSelect(spec, paginacao);
            return lstAlunos;
        }
    }
}
