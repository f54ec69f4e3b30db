/*
 * A forum subtopic with a string status and the int id of its parent forum theme.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;

namespace LgModel
{
    public class ForumSubtema : LgIdEntity
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("forum_tema_id")]
        public int IdForumTema { get; set; }
    }
}
