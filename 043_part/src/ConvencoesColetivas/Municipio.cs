/*
 * Maps one Municipio JSON object to Id, Nome and EstadoId through snake_case keys; missing ints
 * read as 0 and a missing name as null.
 */
using Newtonsoft.Json;

namespace ConvencoesColetivas
{
    public class Municipio
    {
        [JsonProperty("id")]
        public int Id { get =>id; set =>id = value; }
        [JsonProperty("nome")]
        public string Nome { get =>nome; set =>nome = value; }
        [JsonProperty("estado_id")]
        public int EstadoId { get =>estadoId; set => estadoId = value; }

        private int id;
        private string nome;
        private int estadoId;
    }
}
