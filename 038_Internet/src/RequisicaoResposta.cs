using System;
using System.Collections.Generic;
using System.Net;

namespace Internet
{
    /// <summary>
    /// Reply of a Requisicao. StatusCode is the HTTP status, or SEM_RESPOSTA (-1) when no reply
    /// came, with the error text in Mensagem. The exports hand it to the host as JSON, which reads
    /// StatusCode, Conteudo, Mensagem and Headers.
    /// </summary>
    public class RequisicaoResposta
    {
        public const int SEM_RESPOSTA = -1;

        public int StatusCode { get; set; }
        public string Conteudo { get; set; }
        public string Mensagem { get; set; }
        public Dictionary<string, object> Headers { get; set; }

        public RequisicaoResposta() { }

        public RequisicaoResposta(HttpStatusCode StatusCode, string Conteudo, string Mensagem, WebHeaderCollection Headers)
        {
            this.StatusCode = (int)StatusCode;
            this.Conteudo = Conteudo;
            this.Mensagem = Mensagem;
            // Header names are matched without case, so "etag" finds "ETag".
            this.Headers = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (Headers != null)
            {
                foreach (string lsNome in Headers.AllKeys)
                {
                    this.Headers[lsNome] = Headers[lsNome];
                }
            }
        }
    }
}
