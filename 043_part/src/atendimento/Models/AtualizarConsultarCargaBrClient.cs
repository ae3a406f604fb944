/*
 * Models a person record exchanged as JSON with id, name, cpf, category and a nested address. Each
 * property only reads or writes its backing field, so JSON properties that are absent leave nulls.
 */
namespace atendimento.Models
{
    public class AtualizarConsultarCargaBrClient
    {
        private string id;
        private string name;
        private string cpf;
        private string category;
        /// <summary>
        /// Nested object that is null when the JSON has no address, so callers reading its members
        /// must check it first.
        /// </summary>
        private AddressBrClientModel address;

        [Newtonsoft.Json.JsonProperty("id")]
        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [Newtonsoft.Json.JsonProperty("cpf")]
        public string Cpf
        {
            get { return this.cpf; }
            set { this.cpf = value; }
        }

        [Newtonsoft.Json.JsonProperty("category")]
        public string Category
        {
            get { return this.category; }
            set { this.category = value; }
        }

        [Newtonsoft.Json.JsonProperty("address")]
        public AddressBrClientModel Address
        {
            get { return this.address; }
            set { this.address = value; }
        }
    }
}
