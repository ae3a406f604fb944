/*
 * Represents one worker record read from JSON. Identity fields are strings; related data such as
 * Nascimento, Endereco, Contato and Documentos sit in nested objects; and the repeating dependente
 * group is read through EsocialConverter<Dependente>. An absent key leaves its property null, so
 * consumers must null-check each nested block before reading into it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class Trabalhador
    {
        /// <summary>
        /// Kept as a string so leading zeros and formatting survive exactly as received.
        /// </summary>
        [JsonProperty("cpfTrab")]
        public string CpfTrab { get; set; }
        [JsonProperty("nmTrab")]
        public string NmTrab { get; set; }
        [JsonProperty("sexo")]
        public string Sexo { get; set; }
        [JsonProperty("racaCor")]
        public string RacaCor { get; set; }
        [JsonProperty("estCiv")]
        public string EstCiv { get; set; }
        [JsonProperty("grauInstr")]
        public string GrauInstr { get; set; }
        [JsonProperty("nmSoc")]
        public string NmSoc { get; set; }
        [JsonProperty("nisTrab")]
        public string NisTrab { get; set; }
        [JsonProperty("nascimento")]
        public Nascimento Nascimento { get; set; }
        [JsonProperty("endereco")]
        public Endereco Endereco { get; set; }
        [JsonProperty("trabImig")]
        public TrabImig TrabImig { get; set; }
        [JsonProperty("infoDeficiencia")]
        public InfoDeficiencia InfoDeficiencia { get; set; }
        /// <summary>
        /// This is the only list on the record, and it uses EsocialConverter&lt;Dependente&gt;
        /// rather than the default list reader.
        /// </summary>
        [JsonProperty("dependente")]
        [JsonConverter(typeof(EsocialConverter<Dependente>))]
        public List<Dependente> Dependente { get; set; }
        [JsonProperty("contato")]
        public Contato Contato { get; set; }
        [JsonProperty("documentos")]
        public Documentos Documentos { get; set; }
        [JsonProperty("trabEstrangeiro")]
        public TrabEstrangeiro TrabEstrangeiro { get; set; }
        [JsonProperty("indPriEmpr")]
        public string IndPriEmpr { get; set; }
        [JsonProperty("aposentadoria")]
        public Aposentadoria Aposentadoria { get; set; }
    }
}
