/*
 * JSON data object with a name and a country code, both plain strings.
 */
using Newtonsoft.Json;
using System;

namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    public class TransacaoEncerramentoAjusteChaveAcessoXMLCustomizadoDTO
    {
        private String name;
        private String countryCode;
        /// <summary>
        /// Both properties are virtual, so a subclass may override their accessors.
        /// </summary>
        [JsonProperty("Name")]
        public virtual String Name
        {
            get { return name; }
            set { name = value; }
        }

        [JsonProperty("CountryCode")]
        public virtual String CountryCode
        {
            get { return countryCode; }
            set { countryCode = value; }
        }

    }
}
