/*
 * Returns the ConsultarPublicosAlvo entries for one content item, each stamped with that item's
 * visibility, as camel-cased, indented JSON. The content type arrives as a string and is parsed
 * into EnumTipoConteudoParaOperacao. The service is then asked separately for the visibility and
 * for the entry list. When the list is empty, a single placeholder entry is added so the response
 * carries the id, type and visibility anyway.
 */
using Selsalio.Arquitetura.Controllers;
using Selsalio.Arquitetura.Extensions;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Validation;
using LgAtributos;
using LgEntidades;
using LgEnumeradores;
using selsalio.infraestrutura.Escopos.ResponsavelCurso;
using LgService;
using LgVModel;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using LgModel;

namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class ConteudoController : LgBaseSemEntidadeControlador<ConteudoService>
    {


        #region Crud

        [HttpGet]
        [NivelDeAcesso(EnumNivelDeAcesso.Administrador)]
        public JsonResult Consulta(int idDoConteudo = 0, string tipoDeConteudo = "Nenhum")
        {
            EnumTipoConteudoParaOperacao tipoDeConteudoParaOperacao = EnumTipoConteudoParaOperacao.Nenhum;
            // The boolean result is ignored. On an unparseable string, TryParse sets the out value
            // to the enum's zero value, replacing the initializer above. Matching is
            // case-sensitive, and a numeric string such as "2" parses to that underlying value.
            Enum.TryParse<EnumTipoConteudoParaOperacao>(tipoDeConteudo, out tipoDeConteudoParaOperacao);

            var visibilidadeDoConteudo = Service.ObterVisibilidadeDoConteudo(tipoDeConteudoParaOperacao, idDoConteudo);

            var modelo = Service.ConsultarPublicosAlvo(idDoConteudo, tipoDeConteudoParaOperacao);

            if (modelo.Any())
            {
                // Visibility is fetched once and copied onto every entry rather than read per
                // entry.
                modelo.ForEach(conteudo => conteudo.Visibilidade = visibilidadeDoConteudo);
            }
            else
            {
                // The placeholder uses EnumTipoDePublicoAlvo.Nenhum, so the client always receives
                // at least one row.
                modelo.Add(new VMConteudo() { IdConteudo = idDoConteudo, TipoDeConteudo = tipoDeConteudoParaOperacao, Visibilidade = visibilidadeDoConteudo, Tipo = EnumTipoDePublicoAlvo.Nenhum });
            }
            // Json.NET produces a string, which MVC's Json then encodes again, so the client
            // receives a JSON string holding JSON. AllowGet is needed because MVC otherwise
            // refuses JSON results to GET requests.
            return Json(JsonConvert.SerializeObject(new RetornoDeAPI(modelo, null), new JsonSerializerSettings()
            {
                ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver()
                {
                    NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy()
                },
                Formatting = Formatting.Indented
            }), JsonRequestBehavior.AllowGet);
        }

        #endregion
    }
}
