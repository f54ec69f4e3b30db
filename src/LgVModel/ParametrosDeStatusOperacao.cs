/*
 * Groups an operation type, a content type and an integer content id; it has no JSON attributes.
 */
using LgEnumeradores;

namespace LgVModel
{
    public class ParametrosDeStatusOperacao
    {
        public EnumTipoDeOperacao TipoDeOperacao { get; set; }
        public EnumTipoConteudoParaOperacao TipoDeConteudo { get; set; }
        public int IdDoConteudo { get; set; }
    }
}
