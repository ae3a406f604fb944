/*
 * Wraps one string serialized as the JSON property "uf". DadosEmpresa and DadosEstabelecimento
 * nest it under "estado".
 */
namespace 꽀
{
    public class UnidadeFederativa
    {
        private string uf;

        [System.ComponentModel.DefaultValue("")]
        [Newtonsoft.Json.JsonProperty("uf")]
        public string Uf
        {
            get
            {
                return uf;
            }

            set
            {
                uf = value;
            }
        }
    }
}
