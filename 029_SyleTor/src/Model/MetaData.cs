/*
 * Holds three parameter sets, one for each class below. Each set carries int flags and a Usuario
 * string, is filled through its constructor and is serialized under its own property names.
 */
using Newtonsoft.Json;

namespace SyleTor.Model
{
    /// <summary>
    /// Has no JsonProperty attributes, so its keys are the property names as written, starting
    /// lower-case; with default settings a null set is still written as null.
    /// </summary>
    public class metadata
    {
        public ParametrosContabilidade parametrosContabilidade { get; set; }
        public ParametrosEscritaFiscal parametrosEscritaFiscal { get; set; }
        public ParametrosFolha parametrosFolha { get; set; }
    }
    public class ParametrosContabilidade
    {
        /// <summary>
        /// The only constructor, so callers must supply both values.
        /// </summary>
        public ParametrosContabilidade(int enviarDocumentoPeriodoFechado, string usuario)
        {
            this.EnviarDocumentosPeriodoFechado = enviarDocumentoPeriodoFechado;
            this.Usuario = usuario;
        }

        /// <summary>
        /// NullValueHandling.Ignore can drop only a null Usuario; the int properties can't be null,
        /// so they are always written, 0 included.
        /// </summary>
        [JsonProperty("EnviarDocumentosPeriodoFechado", NullValueHandling = NullValueHandling.Ignore)]
        public int EnviarDocumentosPeriodoFechado { get; set; }
        [JsonProperty("Usuario", NullValueHandling = NullValueHandling.Ignore)]
        public string Usuario { get; set; }
    }

    public class ParametrosEscritaFiscal
    {
        /// <summary>
        /// Same layout and serialization rules as ParametrosContabilidade.
        /// </summary>
        public ParametrosEscritaFiscal(int enviarDocumentoPeriodoFechado, string usuario)
        {
            this.EnviarDocumentosPeriodoFechado = enviarDocumentoPeriodoFechado;
            this.Usuario = usuario;
        }

        [JsonProperty("EnviarDocumentosPeriodoFechado", NullValueHandling = NullValueHandling.Ignore)]
        public int EnviarDocumentosPeriodoFechado { get; set; }
        [JsonProperty("Usuario", NullValueHandling = NullValueHandling.Ignore)]
        public string Usuario { get; set; }
    }

    public class ParametrosFolha
    {
        public ParametrosFolha(int enviarDocuemtosPeriodoFechado, int reciboFerias, int reciboRecisao, int simulacaoFerias, string usuario)
        {
            this.EnviarDocumentosPeriodoFechado = enviarDocuemtosPeriodoFechado;
            this.ReciboFerias = reciboFerias;
            this.ReciboRescisao = reciboRecisao;
            this.SimulacaoFerias = simulacaoFerias;
            this.SimulacaoRescisao = simulacaoFerias;
            this.Usuario = usuario;
        }

        /// <summary>
        /// As in the other sets, only a null Usuario is left out of the output.
        /// </summary>
        [JsonProperty("EnviarDocumentosPeriodoFechado", NullValueHandling = NullValueHandling.Ignore)]
        public int EnviarDocumentosPeriodoFechado { get; set; }
        [JsonProperty("ReciboFerias", NullValueHandling = NullValueHandling.Ignore)]
        public int ReciboFerias { get; set; }
        [JsonProperty("ReciboRescisao", NullValueHandling = NullValueHandling.Ignore)]
        public int ReciboRescisao { get; set; }
        [JsonProperty("SimulacaoFerias", NullValueHandling = NullValueHandling.Ignore)]
        public int SimulacaoFerias { get; set; }
        [JsonProperty("SimulacaoRescisao", NullValueHandling = NullValueHandling.Ignore)]
        public int SimulacaoRescisao { get; set; }
        [JsonProperty("Usuario", NullValueHandling = NullValueHandling.Ignore)]
        public string Usuario { get; set; }
    }
}
