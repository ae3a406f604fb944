/*
 * Holds six fields that Newtonsoft.Json maps to the JSON names nome, ie, cep, cnpj, razaoSocial
 * and estado; the last is a nested UnidadeFederativa object. Like DadosEstabelecimento, which uses
 * the same JSON names, it derives from CadastroJsonBase.
 */
namespace 꽷
{
    public class DadosEmpresa : 꽀.CadastroJsonBase
    {
        private string nome;

        private string inscricaoEstadual;

        private string cep;

        private string cnpj;

        private 꽀.UnidadeFederativa estado;

        /// <summary>
        /// DefaultValue does not initialize the backing field, which stays null until assigned.
        /// Newtonsoft consults the attribute only when a DefaultValueHandling setting asks for it.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty("nome")]
        public string Nome
        {
            get
            {
                return nome;
            }

            set
            {
                nome = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty("ie")]
        public string InscricaoEstadual
        {
            get
            {
                return inscricaoEstadual;
            }

            set
            {
                inscricaoEstadual = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty("cep")]
        public string Cep
        {
            get
            {
                return cep;
            }
            set
            {
                cep = value;
            }
        }

        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty("cnpj")]
        public string Cnpj
        {
            get
            {
                return cnpj;
            }

            set
            {
                cnpj = value;
            }
        }

        /// <summary>
        /// This property is auto-implemented, unlike the others, but it serializes the same way.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty("razaoSocial")]
        public string RazaoSocial { get; set; }

        /// <summary>
        /// With a null default, an unset estado is left out or written as null, depending on the
        /// serializer's DefaultValueHandling.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [Newtonsoft.Json.JsonProperty("estado")]
        public 꽀.UnidadeFederativa Estado
        {
            get
            {
                return estado;
            }
            set
            {
                estado = value;
            }
        }
    }
}
