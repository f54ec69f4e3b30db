/*
 * Nineteen content kinds numbered 0 to 18 without gaps; Nenhum is 0, and values 5 to 10 share
 * numbers and names with EnumTipoDeConteudo.
 */
namespace LgEnumeradores
{
    public enum EnumTipoConteudoParaOperacao
    {
        Nenhum = 0,
        CursoOnline = 1,
        CursoPresencial = 2,
        Avaliacao = 3,
        Pesquisa = 4,
        Artigo = 5,
        Video = 6,
        Link = 7,
        Arquivo = 8,
        Audio = 9,
        GaleriaDeFotos = 10,
        PublicoAlvo = 11,
        Faq = 12,
        Premio = 13,
        Trilhas = 14,
        ForumSubtema = 15,
        GrupoAcesso = 16,
        Destaque = 17,
        LevantamentoNecessidade = 18
    }
}
