/*
 * Carries a firm id for a consultation request and reads the business unit from the current
 * configuration whenever the property is read.
 */
using Newtonsoft.Json;
using ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels;

namespace ElvoRia.BatchTask.SolicitarWebConsultaSefazDadosNotas.ModelWebConsulta
{
    public class ConsultarNotaFiscaleModel : ModeloBase
    {
        private string firmId;
        /// <summary>
        /// Has no setter, so every read, including serialization, asks the configuration again, and
        /// any businessUnit in incoming JSON is not kept.
        /// </summary>
        [JsonProperty("businessUnit")]
		public string BusinessUnit { get => Configuracoes.Atual.ObterBusinessUnit(); }
        [JsonProperty("firmId")]
		public string FirmId { get => this.firmId; set => this.firmId = value; }
    }
}
