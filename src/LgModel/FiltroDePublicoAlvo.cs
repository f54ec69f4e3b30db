/*
 * Declares an LgIdEntity subtype that adds no members of its own.
 */
namespace LgModel
{
    using Selsalio.Arquitetura.Model;

    using Newtonsoft.Json;

    public class FiltroDePublicoAlvo : LgIdEntity
    {
        
    }
}
