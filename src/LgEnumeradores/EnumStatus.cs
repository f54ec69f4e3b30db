/*
 * Two statuses, 1 and 2; an unset value of 0 matches neither.
 */
namespace LgEnumeradores
{
    public enum EnumStatus
    {
        Ativo = 1,
        Inativo = 2,
    }
}
