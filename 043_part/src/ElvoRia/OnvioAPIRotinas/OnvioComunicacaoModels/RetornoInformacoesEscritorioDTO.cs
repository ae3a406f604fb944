/*
 * Defines two small JSON data objects: one carries an office code and a company code, the other
 * only an office code, and both use the JSON name CodigoEscritorio.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using Newtonsoft.Json;

namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    public class RetornoInformacoesEmpresaDTO
    {
        private int codigoEscritorio;
        /// <summary>
        /// Zero when the JSON omits it, which cannot be told apart from an explicit zero.
        /// </summary>
        private int codigoEmpresa;

        [JsonProperty("CodigoEscritorio")]
        public int CodigoEscritorio { get => this.codigoEscritorio; set => this.codigoEscritorio = value; }
        [JsonProperty("CodigoEmpresa")]
        public int CodigoEmpresa { get => this.codigoEmpresa; set => this.codigoEmpresa = value; }
    }
    public class RetornoInformacoesEscritorioDTO
    {
        private int codigoEscritorio;

        [JsonProperty("CodigoEscritorio")]
        public int CodigoEscritorio { get => this.codigoEscritorio; set => this.codigoEscritorio = value; } 
    }
}
