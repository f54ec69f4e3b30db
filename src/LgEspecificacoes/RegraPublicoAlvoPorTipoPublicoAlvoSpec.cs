using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    /// <summary>
    /// Lists the audiences, not deleted, that use the given audience in their rules (a rule of
    /// entity type PublicoAlvo whose value is its id). Tipo tells what each one is:
    /// - tipoDeConteudo: "PublicoAlvo" for a standalone audience (no content, or content of type
    ///   PublicoAlvo), otherwise the name of the content type it belongs to (EnumTipoConteudoParaOperacao);
    /// - tipoDePublicoAlvo: its audience type (EnumTipoDePublicoAlvo name);
    /// - neither: the rule's entity type.
    /// Call DefinaParametros before running the query.
    /// </summary>
    public class RegraPublicoAlvoPorTipoPublicoAlvoSpec : LgFullSelectSpecification<PublicoAlvo, NomeIdTipo>
    {
        public int IdPublicoAlvo { get; set; }
        public bool TipoDeConteudo { get; set; }
        public bool TipoDePublicoAlvo { get; set; }

        public RegraPublicoAlvoPorTipoPublicoAlvoSpec DefinaParametros(int idPublicoAlvo, bool tipoDeConteudo, bool tipoDePublicoAlvo)
        {
            IdPublicoAlvo = idPublicoAlvo;
            TipoDeConteudo = tipoDeConteudo;
            TipoDePublicoAlvo = tipoDePublicoAlvo;
            return this;
        }

        public override IQueryable<NomeIdTipo> Where(IQueryable<PublicoAlvo> query)
        {
            // The rule stores the audience id as text.
            var valor = IdPublicoAlvo.ToString();
            var publicoAlvoAvulso = EnumTipoConteudoParaOperacao.PublicoAlvo.ToString();
            var vinculos = query.Join(Get<RegraDePublicoAlvo>(), publicoAlvo => publicoAlvo.Id, regra => regra.PublicoAlvoId, (publicoAlvo, regra) => new { publicoAlvo, regra })
                                .Where(x => x.publicoAlvo.Excluido == false && x.regra.Tipo == EnumTipoDeEntidade.PublicoAlvo && x.regra.Valor == valor);

            if (TipoDeConteudo)
                return vinculos.Select(x => new NomeIdTipo
                {
                    Id = x.publicoAlvo.Id,
                    Nome = x.publicoAlvo.IdentificadorCliente,
                    Tipo = x.publicoAlvo.ConteudoId > 0 && x.publicoAlvo.TipoDeConteudo != EnumTipoConteudoParaOperacao.Nenhum
                                ? x.publicoAlvo.TipoDeConteudo.ToString() : publicoAlvoAvulso
                }).Distinct();

            if (TipoDePublicoAlvo)
                return vinculos.Select(x => new NomeIdTipo { Id = x.publicoAlvo.Id, Nome = x.publicoAlvo.IdentificadorCliente, Tipo = x.publicoAlvo.Tipo.ToString() }).Distinct();

            return vinculos.Select(x => new NomeIdTipo { Id = x.publicoAlvo.Id, Nome = x.publicoAlvo.IdentificadorCliente, Tipo = x.regra.Tipo.ToString() }).Distinct();
        }

        public override IOrderedQueryable<NomeIdTipo> Order(IQueryable<NomeIdTipo> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
