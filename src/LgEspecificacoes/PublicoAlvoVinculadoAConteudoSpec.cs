/*
 * Lists target audiences tied to content as simplified rows, pairing each one with its name
 * translation in one fixed language and sorting by that name. Where joins PublicoAlvo to
 * PublicoAlvoTraducao, applies an optional rules filter and a fixed set of conditions, then
 * projects the result to PublicoAlvoSimplificado. DefinaPatametros sets the rules flag before
 * that.
 */
using Selsalio.Arquitetura.Specifications;
using LgEnumeradores;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class PublicoAlvoVinculadoAConteudoSpec : LgSelectSpecification<PublicoAlvo, PublicoAlvoSimplificado>
    {
        
        private readonly int idiomaPadrao = 1;
        private bool SomenteComRegras;

        public PublicoAlvoVinculadoAConteudoSpec DefinaPatametros(bool somenteComRegras = false)
        {
            SomenteComRegras = somenteComRegras;
            return this;
        }
        public override IQueryable<PublicoAlvoSimplificado> Where(IQueryable<PublicoAlvo> query)
        {

            // This is an inner join, so an audience with no translation is dropped. An audience
            // with several translations appears once per translation until the idioma filter below
            // reduces them to one language.
            var queryTraducao = this.Get<PublicoAlvoTraducao>();

            var retorno = from publicoAlvo in query
                          join traducao in queryTraducao
                          on publicoAlvo.Id equals traducao.IdPublicoAlvo
                          select new { publicoAlvo, traducao };

            // When the flag is false, no rules filter is added, so audiences with and without
            // rules both pass. When it is true, only rows with PossuiRegras set remain.
            if (SomenteComRegras)
            {
                retorno = retorno.Where(x => x.publicoAlvo.PossuiRegras == SomenteComRegras);
            }

            retorno = retorno.Where(
                rs => rs.publicoAlvo.Excluido == false &&
                rs.publicoAlvo.Visivel == false &&
                rs.publicoAlvo.TipoDeConteudo > EnumTipoConteudoParaOperacao.Nenhum &&
                rs.publicoAlvo.TipoDeConteudo != EnumTipoConteudoParaOperacao.PublicoAlvo &&
                rs.publicoAlvo.ConteudoId > 0 &&
                rs.traducao.IdIdioma == idiomaPadrao);           

            return retorno.Select(x => new PublicoAlvoSimplificado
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
