/*
 * Two menu kinds, 1 and 2; zero matches no member.
 */
namespace LgEnumeradores
{
    public enum EnumMenuSistemaTipo
    {
        Interno = 1,
        Externo = 2,
    }
}
