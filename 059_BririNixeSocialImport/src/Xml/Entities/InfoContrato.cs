/*
 * Holds one contract block read from JSON. Scalar fields stay strings, nested blocks bind to their
 * own entity types, and the three repeating groups go through EsocialConverter rather than
 * Json.NET's default list reading.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    internal class InfoContrato
    {
        /// <summary>
        /// Each JsonProperty names the exact JSON key. Values stay strings, so leading zeros and
        /// date text are kept as received, and callers must parse them.
        /// </summary>
        [JsonProperty("codCargo")]
        public string CodCargo { get; set; }
        [JsonProperty("codFuncao")]
        public string CodFuncao { get; set; }
        [JsonProperty("nmCargo")]
        public string NmCargo { get; set; }
        [JsonProperty("CBOCargo")]
        public string CBOCargo { get; set; }
        [JsonProperty("dtIngrCargo")]
        public string DtIngrCargo { get; set; }
        [JsonProperty("nmFuncao")]
        public string NmFuncao { get; set; }
        [JsonProperty("CBOFuncao")]
        public string CBOFuncao { get; set; }
        [JsonProperty("acumCargo")]
        public string AcumCargo { get; set; }
        [JsonProperty("codCateg")]
        public string CodCateg { get; set; }
        [JsonProperty("codCarreira")]
        public string CodCarreira { get; set; }
        [JsonProperty("dtIngrCarr")]
        public string DtIngrCarr { get; set; }
        /// <summary>
        /// Json.NET leaves a nested block null when its key is absent from the input.
        /// </summary>
        [JsonProperty("remuneracao")]
        public Remuneracao Remuneracao { get; set; }
        [JsonProperty("duracao")]
        public Duracao Duracao { get; set; }
        [JsonProperty("localTrabalho")]
        public LocalTrabalho LocalTrabalho { get; set; }
        [JsonProperty("horContratual")]
        public HorContratual HorContratual { get; set; }
        [JsonProperty("alvaraJudicial")]
        public AlvaraJudicial AlvaraJudicial { get; set; }
        /// <summary>
        /// Observacoes, TreiCap and FiliacaoSindical each pass their element type to
        /// EsocialConverter, so keep the converter's type argument in step with the list element
        /// type.
        /// </summary>
        [JsonProperty("observacoes")]
        [JsonConverter(typeof(EsocialConverter<Observacoes>))]
        public List<Observacoes> Observacoes { get; set; }
        [JsonProperty("treiCap")]
        [JsonConverter(typeof(EsocialConverter<TreiCap>))]
        public List<TreiCap> TreiCap { get; set; }
        [JsonProperty("filiacaoSindical")]
        [JsonConverter(typeof(EsocialConverter<FiliacaoSindical>))]
        public List<FiliacaoSindical> FiliacaoSindical { get; set; }
    }
}
