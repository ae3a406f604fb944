using System.Collections.Generic;
using Newtonsoft.Json;

namespace 꾈
{
    /// <summary>
    /// An error answer of the platform: an "error" object with its message and the list of
    /// details, each detail the code/message/target shape of Erro.
    /// </summary>
    public class RespostaErroPlataforma
    {
        [JsonProperty("error")]
        public Corpo 꽜꽐 { get; set; }

        public class Corpo
        {
            [JsonProperty("message")]
            public string 꽜꾂 { get; set; }

            [JsonProperty("details")]
            public List<Erro> 꽜꾋 { get; set; } = new List<Erro>();
        }
    }
}
