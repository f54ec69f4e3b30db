/*
 * Four target codes 0 to 3, with Nenhum as the zero default.
 */
namespace LgEnumeradores
{
    public enum EnumCursoPublicoAlvoTipo
    {
        Nenhum = 0,
        Presencial = 1,
        Video = 2,
        Todos = 3
    }
}
