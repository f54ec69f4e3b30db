/*
 * Lists audiences that are not deleted, are visible and have rules, as simplified rows sorted by
 * their name from the translation in language id 1. Where joins audiences to the translations
 * obtained through Get, filters them, and projects the result. DefinaPatametros takes no arguments
 * and only returns the instance.
 */
using selsalio.infraestrutura.especificacoes;
using Selsalio.Arquitetura.Specifications;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class PublicoAlvoOriginalSpec : LgSelectSpecification<PublicoAlvo, PublicoAlvoSimplificado>
    {
        /// <summary>
        /// The language is fixed here, so the result does not follow any current-language setting.
        /// </summary>
        private readonly int idiomaPadrao = 1;

        private bool SomenteComRegras;

        public PublicoAlvoOriginalSpec DefinaPatametros()
        {
            return this;
        }

        public override IQueryable<PublicoAlvoSimplificado> Where(IQueryable<PublicoAlvo> query)
        {
            var traducoes = Get<PublicoAlvoTraducao>();

            // This is an inner join, so an audience with no translation in language 1 is left out,
            // and an audience with several such translations appears once per translation.
            // IdentificadorCliente is filled from the translated Nome, which Order then sorts on.
            return query.Join(traducoes, 
                              publicoAlvo => publicoAlvo.Id, 
                              traducao => traducao.IdPublicoAlvo, 
                              (publicoAlvo, traducao) => new { publicoAlvo = publicoAlvo, traducao = traducao })
                        .Where(x => x.publicoAlvo.Excluido == false &&
                                    x.publicoAlvo.Visivel == true &&
                                    x.publicoAlvo.PossuiRegras == true &&
                                    x.traducao.IdIdioma == idiomaPadrao)
                        .Select(x => new PublicoAlvoSimplificado()
                        {
                            Id = x.publicoAlvo.Id,
                            ConteudoId = x.publicoAlvo.ConteudoId,
                            IdentificadorCliente = x.traducao.Nome,
                            TipoDeConteudo = x.publicoAlvo.TipoDeConteudo,
                            PossuiRegras = x.publicoAlvo.PossuiRegras,
                            IdPai = x.publicoAlvo.IdPai
                        });
        }

        public override IOrderedQueryable<PublicoAlvoSimplificado> Order(IQueryable<PublicoAlvoSimplificado> query)
        {
            return query.OrderBy(x => x.IdentificadorCliente);
        }

    }
}
