/*
 * Works on content items of several kinds through sibling services exposed as overridable
 * properties. ConsultarPublicosAlvo lists a content item's target audiences and fills in
 * linked-user counts for those with rules. ObterVisibilidadeDoConteudo reads a visibility and
 * AlterarVisibilidadeDoConteudo writes one. Both map EnumTipoConteudoParaOperacao to the entity
 * holding it (ConteudoBase, Curso, Faq, Premio or Trilha) and store it as the enum member's name
 * string, so what one writes the other parses back.
 */
using Selsalio.Arquitetura.Services;
using LgEnumeradores;
using LgInfraServico;
using LgModel;
using LgVModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using LgEspecificacoes;
using Selsalio.Arquitetura.Extensions;
using System;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Specifications;

namespace LgService
{
    /// <summary>
    /// Service para acesso a funcoes relacionadas a ConteudoBase
    /// </summary>
    public class ConteudoService : TransactionalService
    {
        /// <summary>
        /// These services are protected virtual getter-only properties with no initializer in this
        /// class, so a derived class supplies them, for example a test double overriding them.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected virtual LgFullService<PublicoAlvo> PublicoAlvoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual TraducaoService TraducaoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual UsuarioPublicoAlvoService UsuarioPublicoAlvoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgFullService<ConteudoBase> ConteudoBaseService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgFullService<Curso> CursoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgFullService<Faq> FaqService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgFullService<Premio> PremioService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgFullService<Trilha> TrilhaService { get; }

        /// <summary>
        /// Audiences come from one PublicoAlvoService query; user counts are then fetched in a
        /// single call covering only the audiences whose PossuiRegras is true.
        /// </summary>
        public List<VMConteudo> ConsultarPublicosAlvo(int idConteudo, EnumTipoConteudoParaOperacao tipoDeConteudo)
        {
            var spec = CreateSpec<ConteudoPorIdSpec>().DefineParameters(idConteudo, tipoDeConteudo);
            var listaVMConteudos = PublicoAlvoService.ListSelect<VMConteudo>(spec, new Selsalio.Arquitetura.Model.LgPagination(0, true, int.MaxValue));
            var listaIdPublicoAlvo = listaVMConteudos.Where(publico => publico.PossuiRegras).Select(publico => publico.IdPublicoAlvo).ToList();

            // With no rule-based audiences the count lookup is skipped and
            // QuantidadeUsuarioVinculado keeps whatever value the projection gave it.
            if (listaIdPublicoAlvo.Any())
            {
                var listQueryResult = UsuarioPublicoAlvoService.ObterQuantidadeVinculadosAoPublicoAlvo(listaIdPublicoAlvo);

                // Every audience in the list is assigned here, including those without rules.
                foreach (var publico in listaVMConteudos)
                {
                    // Takes the Value of the first pair whose Key equals the audience id, e.g.
                    // audience 3 with a pair (3, 12) in the result gets 12.
                    publico.QuantidadeUsuarioVinculado = listQueryResult.Where(par => par.Key == publico.IdPublicoAlvo).FirstOrDefault().Value;
                }
            }
            return listaVMConteudos;
        }

        /// <summary>
        /// Unhandled content types return Nenhum without any query; handled types read the stored
        /// visibility string and parse it by member name.
        /// </summary>
        public EnumVisibilidade ObterVisibilidadeDoConteudo(EnumTipoConteudoParaOperacao tipoDeConteudo, int idDoConteudo)
        {
            ISpec spec = null;
            EnumVisibilidade visibilidade = EnumVisibilidade.Nenhum;

            switch (tipoDeConteudo)
            {
                case EnumTipoConteudoParaOperacao.Artigo:
                case EnumTipoConteudoParaOperacao.Video:
                case EnumTipoConteudoParaOperacao.Link:
                case EnumTipoConteudoParaOperacao.Arquivo:
                case EnumTipoConteudoParaOperacao.Audio:
                case EnumTipoConteudoParaOperacao.GaleriaDeFotos:
                    spec = CreateSpec<ConteudoVisibilidadePorIdSpec>().DefineParameters(idDoConteudo);
                    break;
                case EnumTipoConteudoParaOperacao.CursoOnline:
                case EnumTipoConteudoParaOperacao.CursoPresencial:
                    spec = CreateSpec<CursoVisibilidadePorIdSpec>().DefineParameters(idDoConteudo);
                    break;
                case EnumTipoConteudoParaOperacao.Faq:
                    spec = CreateSpec<FaqVisibilidadePorIdSpec>().DefineParameters(idDoConteudo);
                    break;
                case EnumTipoConteudoParaOperacao.Premio:
                    spec = CreateSpec<PremioVisibilidadePorIdSpec>().DefineParameters(idDoConteudo);
                    break;
                case EnumTipoConteudoParaOperacao.Trilhas:
                    spec = CreateSpec<TrilhaVisibilidadePorIdSpec>().DefineParameters(idDoConteudo);
                    break;
                default:
                    return visibilidade;
            }

            // The spec's single result is cast to string; the cast also accepts null.
            var visibilidadeString = (string)spec.FirstOrDefault();

            // The TryParse result is ignored. A null or unrecognised string sets visibilidade to
            // default(EnumVisibilidade), the zero value, whichever member that is. Matching is
            // case-sensitive, and numeric strings also parse.
            Enum.TryParse<EnumVisibilidade>(visibilidadeString, out visibilidade);

            return visibilidade;
        }

        /// <summary>
        /// Returns true after an update and false when the entity for a handled type is not found.
        /// Any type outside the switch returns true with nothing written.
        /// </summary>
        public bool AlterarVisibilidadeDoConteudo(EnumTipoConteudoParaOperacao tipoDeConteudo, int idDoConteudo, EnumVisibilidade visiblidade)
        {
            switch (tipoDeConteudo)
            {
                // Artigo, Video, Link, Arquivo, Audio and GaleriaDeFotos all keep visibility on
                // the shared ConteudoBase row.
                case EnumTipoConteudoParaOperacao.Artigo:
                case EnumTipoConteudoParaOperacao.Video:
                case EnumTipoConteudoParaOperacao.Link:
                case EnumTipoConteudoParaOperacao.Arquivo:
                case EnumTipoConteudoParaOperacao.Audio:
                case EnumTipoConteudoParaOperacao.GaleriaDeFotos:
                    var spec = CreateSpec<SpecFindById<ConteudoBase>>().DefineParameters(idDoConteudo);
                    var conteudo = spec.FirstOrDefault() as ConteudoBase;
                    if (conteudo != null)
                    {
                        // Stored as the member name, the same form ObterVisibilidadeDoConteudo
                        // parses back.
                        conteudo.Visibilidade = visiblidade.ToString();
                        // Only Update is called on the sibling service; this method itself calls
                        // no SaveChanges.
                        ConteudoBaseService.Update(conteudo);
                        return true;
                    }
                    break;
                // CursoOnline and CursoPresencial both map to the Curso entity.
                case EnumTipoConteudoParaOperacao.CursoOnline:
                case EnumTipoConteudoParaOperacao.CursoPresencial:
                    var specCurso = CreateSpec<SpecFindById<Curso>>().DefineParameters(idDoConteudo);
                    var curso = specCurso.FirstOrDefault() as Curso;
                    if (curso != null)
                    {
                        curso.Visibilidade = visiblidade.ToString();
                        CursoService.Update(curso);
                        return true;
                    }
                    break;
                case EnumTipoConteudoParaOperacao.Faq:
                    var specFaq = CreateSpec<SpecFindById<Faq>>().DefineParameters(idDoConteudo);
                    var faq = specFaq.FirstOrDefault() as Faq;
                    if (faq != null)
                    {
                        faq.Visibilidade = visiblidade.ToString();
                        FaqService.Update(faq);
                        return true;
                    }
                    break;
                case EnumTipoConteudoParaOperacao.Premio:
                    var specPremio = CreateSpec<SpecFindById<Premio>>().DefineParameters(idDoConteudo);
                    var premio = specPremio.FirstOrDefault() as Premio;
                    if (premio != null)
                    {
                        premio.Visibilidade = visiblidade.ToString();
                        PremioService.Update(premio);
                        return true;
                    }
                    break;
                case EnumTipoConteudoParaOperacao.Trilhas:
                    var specTrilha = CreateSpec<SpecFindById<Trilha>>().DefineParameters(idDoConteudo);
                    var trilha = specTrilha.FirstOrDefault() as Trilha;
                    if (trilha != null)
                    {
                        trilha.Visibilidade = visiblidade.ToString();
                        TrilhaService.Update(trilha);
                        return true;
                    }
                    break;
                default:
                    return true;
            }

            return false;
        }
    }
}
