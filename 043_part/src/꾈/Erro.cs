/*
 * Holds one error entry read from JSON, with a code, a message and a target, each kept as a string
 * and, unlike the other payload classes, without DefaultValue attributes.
 */
using Newtonsoft.Json;

namespace 꾈
{
    public class Erro
    {
        public Erro()
        {
        }

        private string codigo;
        [JsonProperty("code")]
        public string Codigo
        {
            get
            {
                return codigo;
            }
            set
            {
                codigo = value;
            }
        }

        private string mensagem;
        [JsonProperty("message")]
        public string Mensagem
        {
            get
            {
                return mensagem;
            }
            set
            {
                mensagem = value;
            }
        }

        /// <summary>
        /// Destino maps to the "target" key, naming what the error refers to.
        /// </summary>
        private string destino;
        [JsonProperty("target")]
        public string Destino
        {
            get
            {
                return destino;
            }
            set
            {
                destino = value;
            }
        }
    }
}
