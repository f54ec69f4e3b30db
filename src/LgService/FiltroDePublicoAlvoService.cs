/*
 * Builds the fixed catalog of target-audience filters: four groups and sixteen filter entries,
 * each with a title, an absolute URL to the infra endpoint that lists its options, and the
 * parameter names that endpoint takes. Titles are fetched in one batch from TraducaoService and
 * matched by exact name, falling back to the key itself when no translation comes back. Apart from
 * that lookup, groups and filters are hard-coded, and each filter points to its group through a
 * Grupo number equal to a group Id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using LgEnumeradores;
using LgEntidades;
using LgInfraServico;
using LgModel;
using LgService;
using LgUtilitarios;
using LgVModel;

namespace LgService
{
    public class FiltroDePublicoAlvoService : LgFullService<FiltroDePublicoAlvo>
    {
        /// <summary>
        /// Getter-only and without an initializer, so it yields null unless a derived class
        /// overrides it; the attribute keeps it out of coverage measurement.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected virtual ArquivoService ArquivoService { get; }

        /// <summary>
        /// Each call rebuilds the whole result, including a new translation lookup, so titles
        /// follow whatever ObtenhaResource returns at call time.
        /// </summary>
        public RetornoDeListaDeFiltrosDePublicoAlvo Liste()
        {
            // Translation keys for every group and filter title; a key missing here gets no lookup
            // and falls back to its raw name. The match below is exact and case-sensitive, so
            // "perfilDeusuario" and "Considerar" must be spelled here exactly as in each lookup.
            var nomesFisicoNoBanco = new List<string>() {
                "publicoAlvo",
                "organizacao",
                "diversos",
                "usuariosEspecificos",
                "empresa",
                "nivelDeCargo",
                "cargo",
                "departamento",
                "unidade",
                "pais",
                "estado",
                "cidade",
                "perfilDeusuario",
                "sexo",
                "Considerar",
                "desconsiderar",
                "orgaoResponsavel",
                "centroDeCusto"
            };
            // One batched lookup; each title below scans this result with FirstOrDefault on Nome,
            // so a missing resource or a null Valor yields the literal key instead, e.g. no
            // "cargo" entry gives the title "cargo".
            var resourcesDoBanco = TraducaoService.ObtenhaResource(nomesFisicoNoBanco);

            // Group Ids 1 to 4 are the values each filter's Grupo refers to: 1 publicoAlvo, 2
            // organizacao, 3 diversos, 4 usuariosEspecificos; Ordem mirrors the Id.
            var listaDeGrupos = new List<GrupoDeFiltroDePublicoAlvo>()
            {
                new GrupoDeFiltroDePublicoAlvo { Id = 1, Nome = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("publicoAlvo"))?.Valor ?? "publicoAlvo", Ordem = 1 },
                new GrupoDeFiltroDePublicoAlvo { Id = 2, Nome = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("organizacao"))?.Valor ?? "organizacao", Ordem = 2 },
                new GrupoDeFiltroDePublicoAlvo { Id = 3, Nome = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("diversos"))?.Valor ?? "diversos" , Ordem = 3 },
                new GrupoDeFiltroDePublicoAlvo { Id = 4, Nome = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("usuariosEspecificos"))?.Valor ?? "usuariosEspecificos" , Ordem = 4 }
            }.ToList();

            // Base for every filter URL: the URL UtilitarioDeUri.ObtenhaUrlCompleta derives from
            // SessionRequest, combined with "infra". Each entry appends its own relative path, and
            // new Uri throws UriFormatException if the combined string is not a valid absolute
            // URI.
            var publicoAlvo = UtilitarioDeUri.Combine(UtilitarioDeUri.ObtenhaUrlCompleta(SessionRequest), "infra");
            // Receives a copy of listaDeFiltros only at the end, just before the result is built.
            List<FiltroDeFiltroDePublicoAlvo> filtros;
            var listaDeFiltros = new List<FiltroDeFiltroDePublicoAlvo>();

            // Only this entry and departamento use a tree view, and both are marked not
            // Consultavel; this one also takes no parameters.
            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.PublicoAlvo.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("publicoAlvo"))?.Valor ?? "publicoAlvo",
                Chave = "L0015",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "publicoAlvo/listagemNomeId")),
                PermiteUsoDeTermo = false,
                Consultavel = false,
                UsarTreeView = true,
                Ordem = 1,
                Grupo = 1,
                Parametros = new string[] { },
            });

            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.Empresa.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("empresa"))?.Valor ?? "empresa",
                Chave = "L0030",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "empresa/listagem")),
                PermiteUsoDeTermo = true,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 2,
                Grupo = 2,
                Parametros = new string[] { "_termo" },
            });

            // Parametros names the inputs the listing endpoint takes. Names such as "Empresa",
            // "NivelDeCargo", "Pais" and "Estado" equal other filters' Identificador, which is the
            // enum member name from ToString, so renaming an EnumTipoDeEntidade member changes the
            // strings these names coincide with.
            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.NivelDeCargo.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("nivelDeCargo"))?.Valor ?? "nivelDeCargo",
                Chave = "L0040",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "nivelDeCargo/listagem")),
                PermiteUsoDeTermo = true,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 3,
                Grupo = 2,
                Parametros = new string[] { "_termo", "Empresa" },
            });

            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.Cargo.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("cargo"))?.Valor ?? "cargo",
                Chave = "L0050",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "cargo/listagem")),
                PermiteUsoDeTermo = true,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 4,
                Grupo = 2,
                Parametros = new string[] { "_termo", "Empresa", "NivelDeCargo", "somente_ativos" },
            });

            // PermiteUsoDeTermo is false here although "_termo" is still listed in Parametros, so
            // the two settings are independent of each other.
            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.Departamento.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("departamento"))?.Valor ?? "departamento",
                Chave = "L0060",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "departamento/listagem")),
                PermiteUsoDeTermo = false,
                Consultavel = false,
                UsarTreeView = true,
                Ordem = 5,
                Grupo = 2,
                Parametros = new string[] { "_termo", "Empresa", "somente_ativos" },
            });

            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.CentroCusto.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("centroDeCusto"))?.Valor ?? "centroDeCusto",
                Chave = "L0140",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "centroCusto/listagem")),
                PermiteUsoDeTermo = true,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 6,
                Grupo = 2,
                Parametros = new string[] { "_termo", "Empresa" },
            });

            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.Unidade.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("unidade"))?.Valor ?? "unidade",
                Chave = "L0070",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "unidade/listagem")),
                PermiteUsoDeTermo = true,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 7,
                Grupo = 2,
                Parametros = new string[] { "_termo", "Empresa" },
            });

            // The only entry not backed by an enum member or a translation: its Identificador and
            // Titulo are fixed strings, and its URL ends in "Template" rather than a listing path.
            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = "DataAdmissao",
                Titulo = "Período Admissão",
                Chave = "L0080",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "Template")),
                PermiteUsoDeTermo = false,
                Consultavel = false,
                UsarTreeView = false,
                Ordem = 8,
                Grupo = 2,
                Parametros = new string[] { },
            });

            // Chave values are not unique across entries: "L0080" is shared with DataAdmissao,
            // "L0120" by both user filters and "L0130" by sexo and orgaoResponsavel, so Chave
            // cannot serve as a unique key for these entries.
            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.Pais.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("pais"))?.Valor ?? "pais",
                Chave = "L0080",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "pais/listagem")),
                PermiteUsoDeTermo = true,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 9,
                Grupo = 3,
                Parametros = new string[] { "_termo" },
            });

            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.Estado.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("estado"))?.Valor ?? "estado",
                Chave = "L0090",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "estado/listagem")),
                PermiteUsoDeTermo = true,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 10,
                Grupo = 3,
                Parametros = new string[] { "_termo", "Pais" },
            });

            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.Cidade.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("cidade"))?.Valor ?? "cidade",
                Chave = "L0100",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "cidade/listagem")),
                PermiteUsoDeTermo = true,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 11,
                Grupo = 3,
                Parametros = new string[] { "_termo", "Pais", "Estado" },
            });

            // Shares Ordem 11 with cidade, so sorting by Ordem alone does not fix the relative
            // order of these two.
            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.PerfilDeUsuario.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("perfilDeusuario"))?.Valor ?? "perfilDeusuario",
                Chave = "L0110",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "PerfilDeusuario/listagem")),
                PermiteUsoDeTermo = false,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 11,
                Grupo = 3,
                Parametros = new string[] { },
            });

            // Sexo and perfilDeUsuario take no parameters and PermiteUsoDeTermo is false, yet both
            // remain Consultavel.
            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.Sexo.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("sexo"))?.Valor ?? "sexo",
                Chave = "L0130",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "Sexo/listagem")),
                PermiteUsoDeTermo = false,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 12,
                Grupo = 3,
                Parametros = new string[] { },
            });

            // Both user filters sit in group 4 and share Chave "L0120", differing in
            // Identificador, title key and endpoint path; their titles come from the "Considerar"
            // and "desconsiderar" resources.
            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.UsuarioIncluir.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("Considerar"))?.Valor ?? "Considerar",
                Chave = "L0120",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "usuario/ListagemUsuariosIncluir")),
                PermiteUsoDeTermo = true,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 13,
                Grupo = 4,
                Parametros = new string[] { "_termo", "idEsperado", "status_usuario" },
            });

            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.UsuarioExcluir.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("desconsiderar"))?.Valor ?? "desconsiderar",
                Chave = "L0120",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "usuario/ListagemUsuariosExcluir")),
                PermiteUsoDeTermo = true,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 14,
                Grupo = 4,
                Parametros = new string[] { "_termo", "idEsperado", "status_usuario" },
            });

            // Added last with Ordem 15 but placed in group 2 (organizacao); unlike the rest, its
            // fallback title is a readable label rather than the key.
            listaDeFiltros.Add(new FiltroDeFiltroDePublicoAlvo
            {
                Identificador = EnumTipoDeEntidade.OrgaoResponsavel.ToString(),
                Titulo = resourcesDoBanco.FirstOrDefault(res => res.Nome.Equals("orgaoResponsavel"))?.Valor ?? "Orgão Responsável",
                Chave = "L0130",
                Url = new Uri(UtilitarioDeUri.Combine(publicoAlvo, "orgaoResponsavel/listagem")),
                PermiteUsoDeTermo = true,
                Consultavel = true,
                UsarTreeView = false,
                Ordem = 15,
                Grupo = 2,
                Parametros = new string[] { "_termo" }
            });

            // ToList copies the list, so the returned Filtros is a separate list from
            // listaDeFiltros.
            filtros = listaDeFiltros.ToList();


            // Filtros and Grupos are returned in insertion order; this method does no sorting by
            // Ordem or grouping by Grupo.
            return new RetornoDeListaDeFiltrosDePublicoAlvo()
            {
                Filtros = filtros,
                Grupos = listaDeGrupos,
            };
        }
    }
}
