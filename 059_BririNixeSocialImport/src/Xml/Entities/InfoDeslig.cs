/*
 * Holds the infoDeslig block of EvtDeslig: nine scalar keys kept as strings, five optional nested
 * objects that stay null when absent, and three repeatable lists. percAliment and vrAlim stay
 * text, so no number format or rounding applies at this stage. Only infoInterm, observacoes and
 * consigFGTS go through EsocialConverter; the nested blocks are read as single objects.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoDeslig
    {
        [JsonProperty("mtvDeslig")]
        public string MtvDeslig { get; set; }
        [JsonProperty("dtDeslig")]
        public string DtDeslig { get; set; }
        [JsonProperty("dtAvPrv")]
        public string DtAvPrv { get; set; }
        [JsonProperty("indPagtoAPI")]
        public string IndPagtoAPI { get; set; }
        [JsonProperty("dtProjFimAPI")]
        public string DtProjFimAPI { get; set; }
        [JsonProperty("pensAlim")]
        public string PensAlim { get; set; }
        [JsonProperty("percAliment")]
        public string PercAliment { get; set; }
        [JsonProperty("vrAlim")]
        public string VrAlim { get; set; }
        [JsonProperty("nrProcTrab")]
        public string NrProcTrab { get; set; }
        /// <summary>
        /// One dia entry arrives as an object and several as an array. Both become a list; for
        /// example, three days give a list of count 3.
        /// </summary>
        [JsonProperty("infoInterm"), JsonConverter(typeof(EsocialConverter<InfoInterm>))]
        public List<InfoInterm> InfoInterm { get; set; }
        /// <summary>
        /// Same single-or-array handling as infoInterm.
        /// </summary>
        [JsonProperty("observacoes"), JsonConverter(typeof(EsocialConverter<Observacoes>))]
        public List<Observacoes> Observacoes { get; set; }
        [JsonProperty("sucessaoVinc")]
        public SucessaoVinc SucessaoVinc { get; set; }
        [JsonProperty("transfTit")]
        public TransfTit TransfTit { get; set; }
        [JsonProperty("mudancaCPF")]
        public MudancaCpf MudancaCPF { get; set; }
        [JsonProperty("verbasResc")]
        public VerbasResc VerbasResc { get; set; }
        [JsonProperty("remunAposDeslig")]
        public RemunAposDeslig RemunAposDeslig { get; set; }
        /// <summary>
        /// Same single-or-array handling, so one consigFGTS entry still yields a list.
        /// </summary>
        [JsonProperty("consigFGTS"), JsonConverter(typeof(EsocialConverter<ConsigFGTS>))]
        public List<ConsigFGTS> ConsigFGTS { get; set; }
    }
}
