/*
 * Holds an id, three strings and a nullable IdPai; with no JSON attributes, a serializer uses the
 * property names as they stand.
 */
using LgEnumeradores;
using LgModel;

namespace LgVModel
{
    public class VMMenuSistemaItemSimplificado
    {
        public int Id { get; set; }
        public string Titulo { get; set; }
        public string Status { get; set; }
        public string ModuloSistema { get; set; }
        public int? IdPai { get; set; }
    }
}
