/*
 * Finds the PublicoAlvo rows attached to one content item of one type, skips those flagged
 * Excluido, and projects each row into a VMConteudo. DefineParameters sets the content id and the
 * type that Where compares against, and Order then sorts the projections.
 */
using LgEnumeradores;
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System.Linq;

namespace LgEspecificacoes
{
    public class ConteudoPorIdSpec
        : LgFullSelectSpecification<PublicoAlvo, VMConteudo>
    {

        private int IdConteudo { get; set; }
        private EnumTipoConteudoParaOperacao TipoDeConteudo { get; set; }

        public ConteudoPorIdSpec DefineParameters(int idConteudo, 
                                                   EnumTipoConteudoParaOperacao tipoDeConteudo)
        {
            IdConteudo = idConteudo;
            TipoDeConteudo = tipoDeConteudo;
            return this;
        }

        public override IQueryable<VMConteudo> Where(IQueryable<PublicoAlvo> query)
        {
            // All three conditions must hold. With IdConteudo 7 and type T, a row with ConteudoId
            // 7, type T and Excluido false is kept, and the same row with Excluido true is
            // dropped. In the projection, IdPublicoAlvo carries the row's own Id, while IdConteudo
            // and TipoDeConteudo echo the matched values.
            return query.
                          Where(publicoAlvo => !publicoAlvo.Excluido &&
                                                 publicoAlvo.ConteudoId == IdConteudo &&
                                                 publicoAlvo.TipoDeConteudo == TipoDeConteudo).
                          Select(x => new VMConteudo()
                          {
                              IdConteudo = x.ConteudoId,
                              TipoDeConteudo = x.TipoDeConteudo,
                              IdPublicoAlvo = x.Id,
                              Tipo = x.Tipo,
                              PossuiRegras = x.PossuiRegras
                          });
        }

        public override IOrderedQueryable<VMConteudo> Order(IQueryable<VMConteudo> query)
        {
            return query.OrderBy(x => x.TipoDeConteudo);
        }
    }
}
