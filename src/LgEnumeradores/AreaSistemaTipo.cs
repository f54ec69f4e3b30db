/*
 * Three area kinds numbered 1 to 3, with no zero member.
 */
namespace LgEnumeradores
{
    public enum AreaSistemaTipo
    {
        Administrador = 1,
        Usuario = 2,
        Dados = 3,
    }
}
