/*
 * Maps the JSON boolean "permite" to Permite, through the field _ehDemitido; a missing key leaves
 * it false.
 */
namespace 꾈
{
    using Newtonsoft.Json;

    public class DranenexPermissao
    {
        private bool _ehDemitido;

        [JsonProperty("permite")]
        public bool Permite
        {
            get { return this._ehDemitido; }
            set { this._ehDemitido = value; }
        }
    }

    
}
