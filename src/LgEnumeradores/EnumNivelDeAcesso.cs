/*
 * Four access levels ascending from Livre, 0, to Administrador, 3.
 */
namespace LgEnumeradores
{
    public enum EnumNivelDeAcesso
    {
        Livre = 0,
        Usuario = 1,
        UsuarioInterno = 2,
        Administrador = 3,
    }
}
