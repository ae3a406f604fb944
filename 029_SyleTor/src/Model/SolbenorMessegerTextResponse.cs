/*
 * JSON body holding one string under the key text.
 */
using Newtonsoft.Json;

namespace SyleTor.Model
{
    public class SolbenorMessegerTextResponse
    {

        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
