#pragma warning disable IDE1006
namespace 꽷
{
    public class DadosEstabelecimento : 꽀.CadastroJsonBase
    {
        private string cnpj;

        /// <summary>
        /// As in DadosEmpresa, the DefaultValue attributes leave the fields null until assigned.
        /// They only matter under a DefaultValueHandling setting.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty("cnpj")]
		public string Cnpj
        {
            get { return cnpj; }
            set { cnpj = value; }
        }

        private string nome;

        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty("nome")]
        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }

        private string razaoSocial;

        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty("razaoSocial")]
		public string RazaoSocial
        {
            get { return razaoSocial; }
            set { razaoSocial = value; }
        }

        private string inscricaoEstadual;

        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty("ie")]
		public string InscricaoEstadual
        {
            get { return inscricaoEstadual; }
            set { inscricaoEstadual = value; }
        }

        private string cep;

        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty("cep")]
		public string Cep
        {
            get { return cep; }
            set { cep = value; }
        }

        /// <summary>
        /// estado is a nested object, so it serializes as {"uf": ...} under the estado key.
        /// </summary>
        private 꽀.UnidadeFederativa estado;

        [System.ComponentModel.DefaultValue(null)]
        [Newtonsoft.Json.JsonProperty("estado")]
        public 꽀.UnidadeFederativa Estado
        {
            get { return estado; }
            set { estado = value; }
        }        
    }
}
#pragma warning restore IDE1006
