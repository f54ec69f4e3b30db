/*
 * Pairs an integer id with a string; it has no JSON attribute mapping.
 */
namespace LgVModel
{
    public class PublicoAlvohierarquia
    {
        public int IdPublicoAlvo { get; set; }
        public string Hierarquia { get; set; }
    }
}
