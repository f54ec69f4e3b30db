/*
 * Nine highlight kinds 0 to 8, numbered unlike EnumTipoConteudoParaOperacao: Artigo is 3 here, 5
 * there.
 */
namespace LgEnumeradores
{
    public enum EnumTipoDestaque
    {
        Nenhum = 0,
        CursoOnline = 1,
        CursoPresencial = 2,
        Artigo = 3,
        Video = 4,
        Link = 5,
        Arquivo = 6,
        Audio = 7,
        GaleriaFotos = 8,
    }
}
