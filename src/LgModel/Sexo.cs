/*
 * A plain class, not an entity subtype, that carries an id and a name under the JSON keys Id and
 * nome.
 */
namespace LgModel
{

    public class Sexo
    {
        [Newtonsoft.Json.JsonPropertyAttribute("Id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("nome")]
        public string Nome { get; set; }
    }
}
