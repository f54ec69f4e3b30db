/*
 * Eight content-action codes 0 to 7; Nenhum is 0, the default for an unset field.
 */
namespace LgEnumeradores
{
    public enum EnumTipoConteudoHistoricoLancamentos
    {
        Nenhum = 0,
        InscreverCursoOnline = 1,
        LerArtigo = 2,
        AcessarArquivo = 3,
        AcessarAudio = 4,
        AcessarGaleriaDeFotos = 5,
        AcessarLink = 6,
        AssistirVideo = 7,
    }
}
