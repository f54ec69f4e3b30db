/*
 * Three segmentation kinds 0 to 2, with Nenhum as the zero default.
 */
namespace LgEnumeradores
{
    public enum EnumTipoDeSegmentacao
    {
        Nenhum = 0,
        Comportamental = 1,
        Tecnica = 2
    }
}
