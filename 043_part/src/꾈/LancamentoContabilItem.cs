/*
 * A Json.NET model for one entry of the response's items array, with plain get/set properties over
 * private fields.
 */
using Newtonsoft.Json;
using System;

namespace 꾈
{
    /// <summary>
    /// Item de 'items' da resposta: representa um arquivo de lançamentos contábeis.
    /// </summary>
    public class LancamentoContabilItem
    {
        private string documentoId;
        /// <summary>
        /// The file id is the key that LancamentosContabeisDados uses for its duplicate check and
        /// stores with each new row.
        /// </summary>
        private string arquivoId;
        private string clienteId;
        /// <summary>
        /// This uses Json.NET's default date handling, not the epoch converter.
        /// </summary>
        private DateTime? dataCriacao;
        private string urlDownload;
        /// <summary>
        /// The expiry arrives as epoch seconds and is converted by EpochSegundosJsonConverter; null
        /// when the field is absent or null.
        /// </summary>
        private DateTime? urlDownloadExpiraEm;
        /// <summary>
        /// On insert, this path is joined to GarveLiaApi.UrlGarveLia plus a fragment; a null path
        /// leaves only that prefix.
        /// </summary>
        private string caminhoDownloadAlternativo;

        [JsonProperty("documentId")]
        public string DocumentoId
        {
            get { return documentoId; }
            set { documentoId = value; }
        }
        [JsonProperty("fileId")]
        public string ArquivoId
        {
            get { return arquivoId; }
            set { arquivoId = value; }
        }
        [JsonProperty("clientId")]
        public string ClienteId
        {
            get { return clienteId; }
            set { clienteId = value; }
        }
        [JsonProperty("createDate")]
        public DateTime? DataCriacao
        {
            get { return dataCriacao; }
            set { dataCriacao = value; }
        }
        [JsonProperty("downloadUrl")]
        public string UrlDownload
        {
            get { return urlDownload; }
            set { urlDownload = value; }
        }
        [JsonProperty("downloadUrlExpiresAt")]
        [JsonConverter(typeof(EpochSegundosJsonConverter))]
        public DateTime? UrlDownloadExpiraEm
        {
            get { return urlDownloadExpiraEm; }
            set { urlDownloadExpiraEm = value; }
        }
        [JsonProperty("fallbackDownloadPath")]
        public string CaminhoDownloadAlternativo
        {
            get { return caminhoDownloadAlternativo; }
            set { caminhoDownloadAlternativo = value; }
        }
    }
}
