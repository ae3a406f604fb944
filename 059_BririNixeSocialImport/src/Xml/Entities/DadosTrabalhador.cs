/*
 * Maps the worker data block of an event. Scalar keys become strings. Each nested block binds to
 * its own entity class and stays null when its key is absent. Only the dependente key goes through
 * EsocialConverter, so it accepts either a single object or an array.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using BririNix.eSocial.Import.Xml.Entities;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class DadosTrabalhador
    {
        [JsonProperty("nisTrab")]
        public string NisTrab { get; set; }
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
        [JsonProperty("paisNac")]
        public string PaisNac { get; set; }
        [JsonProperty("endereco")]
        public Endereco Endereco { get; set; }
        [JsonProperty("trabImig")]
        public TrabImig TrabImig { get; set; }
        [JsonProperty("trabEstrangeiro")]
        public TrabEstrangeiro TrabEstrangeiro { get; set; }
        [JsonProperty("infoDeficiencia")]
        public InfoDeficiencia InfoDeficiencia { get; set; }
        /// <summary>
        /// One dependente element arrives as an object and several as an array. The converter wraps
        /// the single case, so one dependent yields a list of count 1 and three yield a list of
        /// count 3.
        /// </summary>
        [JsonProperty("dependente"), JsonConverter(typeof(EsocialConverter<Dependente>))]
        public List<Dependente> Dependente { get; set; }
        [JsonProperty("contato")]
        public Contato Contato { get; set; }
        [JsonProperty("documentos")]
        public Documentos Documentos { get; set; }
        [JsonProperty("nascimento")]
        public Nascimento Nascimento { get; set; }
        [JsonProperty("aposentadoria")]
        public Aposentadoria Aposentadoria { get; set; }
    }
}
