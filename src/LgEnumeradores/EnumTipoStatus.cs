/*
 * Seven status codes 0 to 6, with Nenhum as the zero default.
 */
namespace LgEnumeradores
{
    public enum EnumTipoStatus
    {
        Nenhum = 0,
        Ativo = 1,
        SemConfirmacao = 2,
        Demitido = 3,
        TrocaDeSenha = 4,
        Inativo = 5,
        Rascunho = 6,
    }
}
