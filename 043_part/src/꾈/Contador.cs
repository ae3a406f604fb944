/*
 * Carries the accountant's cpf as a JSON object with the single key "cpf", nested in
 * Empresa.Accountant.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace 꾈
{
    public class Contador
    {
        public Contador()
        {
        }

        private string cpf;
        [DefaultValue("")]
        [JsonProperty("cpf")]
        public string Cpf
        {
            get
            {
                return cpf;
            }
            set
            {
                cpf = value;
            }
        }
    }
}
