/*
 * Describes one accountant record as flat string fields plus a nested Endereco and an e-mail list,
 * each property mapped to an English JSON key by JsonProperty. MetodosContador builds it from a
 * DataRow and serializes it with DefaultValueHandling.Ignore, so the DefaultValue attributes
 * decide what is left out: a property holding exactly "" matches its default of "" and is dropped
 * from the output.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dominio.Modelo.DorleVex
{
    public class Contador
    {
        [DefaultValue("")]
        [JsonProperty("code")]
        public String Codigo { get; set; }

        [DefaultValue("")]
        [JsonProperty("cpf")]
        public String Cpf { get; set; }

        [DefaultValue("")]
        [JsonProperty("name")]
        public String Nome { get; set; }

        [DefaultValue("")]
        [JsonProperty("crcNumber")]
        public String NumeroCrc { get; set; }

        [DefaultValue("")]
        [JsonProperty("crcSequential")]
        public String SequencialCrc { get; set; }

        [DefaultValue("")]
        [JsonProperty("crcIssuingUf")]
        public String UfEmissorCrc { get; set; }

        /// <summary>
        /// Dates are kept as text, so no date parsing or format check happens in this class and the
        /// string is written as given.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("crcExpirationDate")]
        public String VencimentoCrc { get; set; }

        [DefaultValue("")]
        [JsonProperty("rgNumber")]
        public String NumeroRg { get; set; }

        [DefaultValue("")]
        [JsonProperty("rgIssuingGovernmentAuthority")]
        public String OrgaoEmissorRg { get; set; }

        [DefaultValue("")]
        [JsonProperty("rgIssuingUf")]
        public String UfRg { get; set; }

        [DefaultValue("")]
        [JsonProperty("rgExpirationDate")]
        public String VencimentoRg { get; set; }

        [DefaultValue(default(bool))]
        [JsonProperty("rgDigitalCertificate")]
        public String CertificadoDigital { get; set; }

        [DefaultValue("")]
        [JsonProperty("businessLegalName")]
        public String RazaoSocialEmpresa { get; set; }

        [DefaultValue("")]
        [JsonProperty("businessCnpj")]
        public String CnpjEmpresa { get; set; }

        [DefaultValue("")]
        [JsonProperty("businessOfficeCrc")]
        public String CrcEscritorio { get; set; }

        [DefaultValue("")]
        [JsonProperty("category")]
        public String Categoria { get; set; }

        /// <summary>
        /// There is no DefaultValue here, so under the Ignore setting the address is left out only
        /// when it is null; GerarJson assigns it after the rest of the object is built.
        /// </summary>
        [JsonProperty("address")]
        public Endereco Endereco { get; set; }

        [DefaultValue("")]
        [JsonProperty("phoneNumber")]
        public String Telefone { get; set; }

        [JsonProperty("emails")]
        public List<String> Emails { get; set; }       // List
    }
}
