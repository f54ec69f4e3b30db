/*
 * Two restriction kinds, 1 and 2; zero matches no member.
 */
namespace LgEnumeradores
{
    public enum EnumForumSubtemaRestricaoTipo
    {
        PublicoAlvo = 1,
        Curso = 2,
    }
}
