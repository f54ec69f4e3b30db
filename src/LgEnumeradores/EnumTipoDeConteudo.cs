/*
 * Content kinds reusing numbers 5 to 10; 1 to 4 are unassigned.
 */
namespace LgEnumeradores
{
    public enum EnumTipoDeConteudo
    {
        Nenhum = 0,
        Artigo = 5,
        Video = 6,
        Link = 7,
        Arquivo = 8,
        Audio = 9,
        GaleriaDeFotos = 10,
    }
}
