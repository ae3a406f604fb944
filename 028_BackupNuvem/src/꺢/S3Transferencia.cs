/*
 * Uploads one numbered chunk of a zipped backup file to S3 in two HTTP steps: it asks the upload
 * server for a pre-signed URL for that part, then PUTs the chunk bytes to that URL and checks the
 * returned ETag against a locally computed MD5. enviar_parte_com_retentativa is the entry point
 * and calls enviar_parte up to three times, pausing with exponential backoff plus jitter after
 * attempts that failed with a transient error. One HttpClient and one CancellationTokenSource are
 * shared by every call on an instance, so Cancelar stops both in-flight requests and pending
 * pauses. Retry messages collect in a concurrent queue that LerLogRetentativas drains. The
 * remaining types are plain data shapes for progress, S3 XML errors and the server's JSON replies.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json;
using 꺢;
using BackupNuvem.Comum;
using ServicoBackupNuvem;

namespace 꺢
{
    /// <summary>
    /// Owns the HTTP client and the cancellation source for all parts of one file; dispose it only
    /// after every part has finished, because both are released together.
    /// </summary>
    public class S3SubidaClient : IDisposable
    {
        // Tamanho de cada chunk enviado ao S3 (MiB)
        private const int TAMANHO_CHUNK_MB = 60;

        // Fator de jitter máximo: até 30% de variação no delay
        private const double MaxFatorJitter = 0.3;

        /// <summary>
        /// Each thread gets its own Random, so parts uploaded from several threads never share one
        /// Random instance while computing jitter.
        /// </summary>
        private static readonly ThreadLocal<Random> _rng = new ThreadLocal<Random>(() => new Random());

        /// <summary>
        /// These four values are fixed for the instance and, together with the part number, form
        /// every link request; only the file name is URL-encoded, while the date-time value goes
        /// into the URL as given.
        /// </summary>
        private readonly string _urlServidorSubida;
        private readonly string _tokenServidorSubida;
        private readonly string _arquivoZipado;
        private readonly string _dataHora;
        private readonly HttpClient _httpClient;
        private readonly CancellationTokenSource _cts;

        // Coleta as mensagens de log — evita escrita simultânea em arquivo por múltiplas threads
        private readonly ConcurrentQueue<string> _logRetentativas;

        private bool _disposed;

        public S3SubidaClient(string urlServidorSubida, string tokenServidorSubida,
                              string empairquivo, string dataHora)
        {
            _urlServidorSubida   = urlServidorSubida;
            _tokenServidorSubida = tokenServidorSubida;
            _arquivoZipado       = empairquivo;
            _dataHora            = dataHora;

            // Caps open connections to any one host at six, so any further part uploads running at
            // the same time wait at the handler for a free connection.
            var handler = new HttpClientHandler
            {
                MaxConnectionsPerServer = 6
            };

            if (Internet.DadosProxy.ibUtilizaProxy)
            {
                handler.Proxy    = Internet.DadosProxy.getWebProxy();
                handler.UseProxy = true;
            }

            // disposeHandler: true ties the handler's lifetime to the client, so disposing
            // _httpClient also closes its pooled connections.
            _httpClient = new HttpClient(handler, disposeHandler: true)
            {
                Timeout = TimeSpan.FromMinutes(60) // cobre upload de chunk grande em conexão lenta
            };

            _cts             = new CancellationTokenSource();
            _logRetentativas = new ConcurrentQueue<string>();
        }

        /// <summary>Cancela todas as operações em andamento</summary>
        public void Cancelar()
        {
            // Calling Cancelar after Dispose would throw ObjectDisposedException from the disposed
            // source; swallowing it lets a late cancel do nothing instead of failing.
            try { _cts.Cancel(); }
            catch (ObjectDisposedException) { /* ignora se já foi descartado */ }
        }

        /// <summary>
        /// Retorna e limpa as mensagens de retentativa acumuladas.
        /// </summary>
        public List<string> LerLogRetentativas()
        {
            // Drains whatever is queued at this moment; messages that other threads enqueue during
            // the drain end up either in this list or in the next call's list.
            var lista = new List<string>();

            while (_logRetentativas.TryDequeue(out string msg))
                lista.Add(msg);

            return lista;
        }

        // -------------------------------------------------------------------------
        // Retentativa (até 3 tentativas) com backoff exponencial + jitter
        // -------------------------------------------------------------------------
        public Retorno enviar_parte_com_retentativa(
            int numeroparte, byte[] binario, int tamanho)
        {
            Retorno resultado = new Retorno();

            // The loop stops early on success, on an abort, or on an error that enviar_parte did
            // not mark as transient; only transient failures lead to another attempt.
            for (int tentativa = 1; tentativa <= 3; tentativa++)
            {
                resultado = enviar_parte(numeroparte, binario, tamanho, tentativa, out bool eraErroTransiente);

                if (resultado.ibSucesso || resultado.ibOperacaoAbortada || !eraErroTransiente)
                    break;

                // Each transient failure is logged with the part number, the attempt number, the
                // fixed maximum of 3 and the error text.
                _logRetentativas.Enqueue(a.m.꺼껡() + numeroparte.ToString() + a.m.꺼꺶() + tentativa.ToString() + a.m.껹() + 3.ToString()
                              + a.m.꺼꼄() + resultado.isMensagemRetorno);

                // Backoff exponencial + jitter antes de tentar de novo
                // quando ainda há próxima tentativa
                if (tentativa < 3)
                {
                    // aguardar_backoff returns false when the pause runs to its end, so the loop
                    // moves on to the next attempt; true means Cancelar fired during the pause,
                    // and the result is turned into an abort with no further attempt.
                    if (!aguardar_backoff(tentativa)) continue;
                    resultado.ibOperacaoAbortada   = true;
                    resultado.isMensagemRetorno   = a.m.꺼껈() + numeroparte.ToString() + a.m.꺼꺖();
                    break;
                }

                // Reached only when the third attempt fails transiently: the last error text gets
                // a prefix with the part number and the attempt count, and ibSucesso stays false.
                resultado.isMensagemRetorno = a.m.꺼껗() + numeroparte.ToString()
                         + a.m.꺼껥() + 3.ToString() + a.m.꺼껴() + resultado.isMensagemRetorno;
            }

            return resultado;
        }

        // Pausa exponencial com jitter — retorna true se cancelado durante a pausa
        private bool aguardar_backoff(int tentativa)
        {
            // The jitter factor lies in [0, 0.3) and stretches the base pause so that parallel
            // parts do not all retry at the same instant.
            double fatorJitter = _rng.Value.NextDouble() * MaxFatorJitter; // de 0% até 30% de variação
            // Base pause is 2 s doubled for each attempt. Attempt 1 gives 2 * 1 * 1000 * (1 + j),
            // from 2000 up to just under 2600 ms; attempt 2 gives from 4000 up to just under 5200
            // ms. The caller never calls this method for attempt 3.
            TimeSpan pausa     = TimeSpan.FromMilliseconds(
                2 * (1 << (tentativa - 1)) * 1000 * (1.0 + fatorJitter));

            // WaitOne returns true as soon as the token's handle is signalled, and false if the
            // whole pause passes, so a cancel cuts the sleep short.
            return _cts.Token.WaitHandle.WaitOne(pausa);
        }

        // -------------------------------------------------------------------------
        // Orquestrador: solicita link → envia → trata exceções
        // -------------------------------------------------------------------------
        private Retorno enviar_parte(
            int numeroparte, byte[] binario, int tamanho, int tentativa, out bool eraErroTransiente)
        {
            // This default stays in place if an exception is thrown before either step assigns a
            // result, and the catch blocks then fill in its fields.
            Retorno resultado = new Retorno();
            eraErroTransiente = false;

            try
            {
                // Etapa 1: solicitar link pré-assinado ao servidor
                resultado = solicitar_link_presignado(numeroparte, out bool erroLinkTransiente);

                // On success isMensagemRetorno carries the pre-signed URL, which is passed
                // directly as the PUT target; the transient flag comes from whichever step last
                // ran.
                if (resultado.ibSucesso)
                {
                    // Etapa 2: enviar os bytes do chunk via PUT
                    resultado = enviar_com_link_presignado(resultado.isMensagemRetorno, numeroparte, binario, tamanho, out bool erroEnvioTransiente);
                    eraErroTransiente = erroEnvioTransiente;
                }
                else
                {
                    eraErroTransiente = erroLinkTransiente;
                }
            }
            catch (OperationCanceledException)
            {
                // HttpClient reports its own Timeout as an OperationCanceledException too, so
                // checking whether our token was cancelled separates a user cancel, which aborts,
                // from a timeout, which is retried.
                if (_cts.Token.IsCancellationRequested)
                {
                    resultado.ibSucesso        = false;
                    resultado.ibOperacaoAbortada = true;
                    resultado.isMensagemRetorno = a.m.꺼껈() + numeroparte.ToString() + a.m.꺼꺖();
                }
                else
                {
                    // Timeout do HttpClient (60 min) — erro transiente, faz retry
                    eraErroTransiente   = true;
                    resultado.ibSucesso        = false;
                    resultado.isMensagemRetorno = a.m.꺼껿() + numeroparte.ToString()
                                 + a.m.꺼껚() + tentativa.ToString() + a.m.꺼껰();
                    _logRetentativas.Enqueue(resultado.isMensagemRetorno);
                }
            }
            catch (HttpRequestException ex)
            {
                // Connection-level failures such as a dropped socket or a DNS failure surface here
                // and are treated as worth another attempt.
                eraErroTransiente   = true; // erro de rede — vale retentar
                resultado.ibSucesso        = false;
                resultado.isMensagemRetorno = a.m.꺼껧() + numeroparte.ToString()
                             + a.m.꺼꼄() + extrair_mensagem(ex);
            }
            catch (IOException ex)
            {
                eraErroTransiente   = true; // disco — vale retentar
                resultado.ibSucesso        = false;
                resultado.isMensagemRetorno = a.m.꺼껪() + numeroparte.ToString()
                             + a.m.꺼꼄() + extrair_mensagem(ex);
            }
            catch (Exception ex)
            {
                // Any other exception leaves eraErroTransiente false, so the retry loop stops
                // after this single attempt.
                resultado.ibSucesso        = false;
                resultado.isMensagemRetorno = a.m.꺼껑() + numeroparte.ToString()
                             + a.m.꺼꼄() + extrair_mensagem(ex);
            }

            return resultado;
        }

        // -------------------------------------------------------------------------
        // Etapa 1: solicitar link pré-assinado ao servidor de subida
        // Retorna erroTransiente = true em HTTP 5xx
        // -------------------------------------------------------------------------
        private Retorno solicitar_link_presignado(int numeroparte, out bool erroTransiente)
        {
            Retorno resultado = new Retorno();

            // Base URL, encoded file name, date-time and part number are joined in that order,
            // with fixed text pieces from a.m between them.
            string url = _urlServidorSubida
                         + a.m.꺼꺹()   + HttpUtility.UrlEncode(_arquivoZipado)
                         + a.m.꺼껣()  + _dataHora
                         + a.m.꺼꺠()  + numeroparte.ToString();

            erroTransiente = false;

            using (var req = new HttpRequestMessage(HttpMethod.Get, url))
            {
                // The token goes only on this request and not on the client's default headers, so
                // the PUT to the pre-signed URL does not carry it.
                req.Headers.Add(a.m.꺼껯(), _tokenServidorSubida);
                // The async send is waited on synchronously, and the shared token lets Cancelar
                // interrupt it with an OperationCanceledException that enviar_parte catches.
                using (HttpResponseMessage resposta = _httpClient.SendAsync(req, _cts.Token).GetAwaiter().GetResult())
                {
                    // GetAwaiter().GetResult() — equivalente síncrono do await
                    string retornoBruto = resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    // The body is read before the status check, so on failure the server's error
                    // text can go into the message; only 200 OK counts as success.
                    if (resposta.StatusCode == HttpStatusCode.OK)
                    {
                        resultado.ibSucesso        = true;
                        // After the Replace, the response text is used as the pre-signed URL for
                        // the PUT step.
                        resultado.isMensagemRetorno = retornoBruto.Replace(a.m.꺼껇(), a.m.껫());
                    }
                    else
                    {
                        // For example, 503 marks the failure as transient and causes a retry,
                        // while 403 or 404 ends the retries at once.
                        erroTransiente      = IsStatusTransiente(resposta.StatusCode);
                        resultado.ibSucesso        = false;
                        resultado.isMensagemRetorno = a.m.꺼꺰() + numeroparte.ToString()
                                     + a.m.꺼꺱() + ((int)resposta.StatusCode).ToString()
                                     + a.m.꺼껎() + retornoBruto;
                    }
                }
            }

            return resultado;
        }

        // -------------------------------------------------------------------------
        // Etapa 2: enviar bytes do chunk via PUT (HttpClient puro, sem AWSSDK)
        // Verifica MD5: calcula localmente → compara com ETag retornado pelo S3
        // Retorna erroTransiente = true em HTTP 5xx e MD5 mismatch
        // -------------------------------------------------------------------------
        private Retorno enviar_com_link_presignado(
            string urlPresignada, int numeroparte, byte[] binario, int tamanho,
            out bool erroTransiente)
        {
            Retorno resp_final = new Retorno();
            erroTransiente = false;

            // Passing offset 0 and tamanho sends only the first tamanho bytes, so binario may be a
            // reused buffer larger than the chunk, as with a short final part.
            using (var conteudo = new System.Net.Http.ByteArrayContent(binario, 0, tamanho))
            using (var reqPut = new HttpRequestMessage(HttpMethod.Put, urlPresignada) { Content = conteudo })
            using (HttpResponseMessage respPut = _httpClient.SendAsync(reqPut, _cts.Token).GetAwaiter().GetResult())
            {
                // Only 200 OK is accepted; any other status, including other 2xx codes, goes to
                // the failure branch.
                if (respPut.StatusCode == HttpStatusCode.OK)
                {
                    // MD5 na resposta é o ETag do objeto, envolto em aspas
                    string eTag       = respPut.Headers.ETag != null ? respPut.Headers.ETag.Tag : a.m.껫();
                    // The ETag header value arrives wrapped in double quotes; the quotes are
                    // trimmed for the comparison, but the success result returns the ETag as
                    // received.
                    string eTagLimpo  = eTag.Trim('"');
                    string md5Local   = API.CalculaMd5(binario, tamanho);

                    // Plain string equality is ordinal and case-sensitive, so the local hash text
                    // must match the ETag text character for character.
                    if (eTagLimpo == md5Local)
                    {
                        resp_final.ibSucesso        = true;
                        resp_final.isMensagemRetorno = eTag;
                    }
                    else
                    {
                        // A mismatch sets the transient flag, so the whole part is redone: a new
                        // link is requested and the bytes are sent again.
                        erroTransiente       = true; // MD5 mismatch — rede corrompeu, vale retentar
                        resp_final.ibSucesso        = false;
                        resp_final.isMensagemRetorno = a.m.꺼껤() + numeroparte.ToString()
                                     + a.m.꺼껄() + eTag
                                     + a.m.꺼꺬() + md5Local;
                    }
                }
                else
                {
                    // The error body is read only on failure and is appended to the message
                    // together with the numeric status code.
                    string corpoErro      = respPut.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    erroTransiente        = IsStatusTransiente(respPut.StatusCode);
                    resp_final.ibSucesso         = false;
                    resp_final.isMensagemRetorno  = a.m.꺼껼() + numeroparte.ToString()
                                  + a.m.꺼꺱() + ((int)respPut.StatusCode).ToString()
                                  + a.m.꺼껎() + corpoErro;
                }
            }

            return resp_final;
        }

        // Erros transientes: 5xx (problema do servidor)
        private static bool IsStatusTransiente(HttpStatusCode status)
        {
            // Any code of 500 or above counts as transient. For example, 502 returns true, while
            // 429 or 404 returns false and causes no retry.
            int code = (int)status;
            return code >= 500;
        }

        // -------------------------------------------------------------------------
        // Helpers
        // -------------------------------------------------------------------------
        private static string extrair_mensagem(Exception ex)
        {
            // Only the first level of inner exception is appended; any deeper causes are left out.
            string msg = ex.Message;
            if (ex.InnerException != null)
                msg += a.m.꺟() + ex.InnerException.Message;
            return msg;
        }

        // -------------------------------------------------------------------------
        // IDisposable
        // -------------------------------------------------------------------------
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing, so the client and token source are
            // released only once.
            if (_disposed) return;

            if (disposing)
            {
                // After this, requests through the disposed client fail, while Cancelar still
                // returns quietly because of its catch.
                _httpClient.Dispose();
                _cts.Dispose();
            }

            _disposed = true;
        }
    }

    // -------------------------------------------------------------------------
    // Classe utilitária para dados de progresso de parte
    // -------------------------------------------------------------------------
    public class DadosParteProgresso
    {
        /// <summary>
        /// Values are set only through the constructor, so each instance is a fixed snapshot of one
        /// part's progress.
        /// </summary>
        public int    numeroParte        { get; private set; }
        public long   acumuladoBytes     { get; private set; }
        public int    percentualGeral    { get; private set; }

        public DadosParteProgresso(
            int numeroParte, long acumuladoBytes, int percentualGeral)
        {
            this.numeroParte        = numeroParte;
            this.acumuladoBytes     = acumuladoBytes;
            this.percentualGeral    = percentualGeral;
        }
    }

    // -------------------------------------------------------------------------
    // Classes de resposta do servidor (desserialização de XML do S3)
    // -------------------------------------------------------------------------
    [XmlRoot(ElementName = "Error")]
    public class RespostaErro
    {
        /// <summary>
        /// Element names match the XML error body that S3 returns; XmlSerializer fills these public
        /// setters through the parameterless constructor.
        /// </summary>
        [XmlElement(ElementName = "Code")]
        public string Codigo { get; set; }
        [XmlElement(ElementName = "Message")]
        public string Mensagem { get; set; }
        [XmlElement(ElementName = "RequestId")]
        public string IdRequisicao { get; set; }
        [XmlElement(ElementName = "Resource")]
        public string Recurso { get; set; }
    }

    /// <summary>
    /// Mirrors the server's JSON reply. With NullValueHandling.Ignore, null members are left out
    /// when serializing, and a JSON null leaves the property unchanged when deserializing.
    /// </summary>
    public class respostaserve       { [JsonProperty("key", NullValueHandling = NullValueHandling.Ignore)] public string key { get; set; } [JsonProperty("metadata", NullValueHandling = NullValueHandling.Ignore)] public respostaserve_chave metadata { get; set; } [JsonProperty("multipartUpload", NullValueHandling = NullValueHandling.Ignore)] public token_multipart multipartUpload { get; set; } }
    /// <summary>
    /// Versao has no explicit name in its JsonProperty, so its JSON key is the property name
    /// itself.
    /// </summary>
    public class respostaserve_chave { [JsonProperty("env", NullValueHandling = NullValueHandling.Ignore)] public string Ambiente { get; set; } [JsonProperty("product", NullValueHandling = NullValueHandling.Ignore)] public string Produto { get; set; } [JsonProperty("filename", NullValueHandling = NullValueHandling.Ignore)] public string nomearquivo { get; set; } [JsonProperty("sequencialBackup", NullValueHandling = NullValueHandling.Ignore)] public string sequencialbackup { get; set; } [JsonProperty("codigoCliente", NullValueHandling = NullValueHandling.Ignore)] public string codigocliente { get; set; } [JsonProperty(NullValueHandling = NullValueHandling.Ignore)] public string Versao { get; set; } }
    public class token_multipart     { [JsonProperty("Parts", NullValueHandling = NullValueHandling.Ignore)] public List<respostaserve_part_tag> Partes { get; set; } }
    /// <summary>
    /// PartNumber is nullable, so a part entry without that key stays null instead of defaulting to
    /// 0.
    /// </summary>
    public class respostaserve_part_tag { [JsonProperty("ETag", NullValueHandling = NullValueHandling.Ignore)] public string ETag { get; set; } [JsonProperty("PartNumber", NullValueHandling = NullValueHandling.Ignore)] public long? numeroParte { get; set; } }


    // =========================================================================
    // Classes de resposta do multipart (ListParts — GET ?uploadId=...)
    // Mapeiam o JSON retornado pelo servidor de upload
    // =========================================================================

    public class listpart_resposta
    {
        /// <summary>
        /// Matches the ListParts JSON field for field; every value type is nullable so absent
        /// fields can be told apart from zero or false, and Location is parsed into a Uri by
        /// Json.NET.
        /// </summary>
        [JsonProperty("ResponseMetadata", NullValueHandling = NullValueHandling.Ignore)]
        public listpart_metadados_resposta ResponseMetadata { get; set; }        [JsonProperty("AbortDate", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? AbortDate { get; set; }        [JsonProperty("AbortRuleId", NullValueHandling = NullValueHandling.Ignore)]
        public string AbortRuleId { get; set; }        [JsonProperty("Bucket", NullValueHandling = NullValueHandling.Ignore)]
        public string Bucket { get; set; }        [JsonProperty("Key", NullValueHandling = NullValueHandling.Ignore)]
        public string Key { get; set; }        [JsonProperty("UploadId", NullValueHandling = NullValueHandling.Ignore)]
        public string UploadId { get; set; }        [JsonProperty("Location", NullValueHandling = NullValueHandling.Ignore)]
        public Uri Location { get; set; }        [JsonProperty("ETag", NullValueHandling = NullValueHandling.Ignore)]
        public string ETag { get; set; }        [JsonProperty("PartNumberMarker", NullValueHandling = NullValueHandling.Ignore)]
        public long? PartNumberMarker { get; set; }        [JsonProperty("NextPartNumberMarker", NullValueHandling = NullValueHandling.Ignore)]
        public long? NextPartNumberMarker { get; set; }        [JsonProperty("MaxParts", NullValueHandling = NullValueHandling.Ignore)]
        public long? MaxParts { get; set; }        [JsonProperty("IsTruncated", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsTruncated { get; set; }        [JsonProperty("Parts", NullValueHandling = NullValueHandling.Ignore)]
        public List<S3Part> Parts { get; set; }        [JsonProperty("Initiator", NullValueHandling = NullValueHandling.Ignore)]
        public S3Owner Initiator { get; set; }        [JsonProperty("Owner", NullValueHandling = NullValueHandling.Ignore)]
        public S3Owner Owner { get; set; }        [JsonProperty("StorageClass", NullValueHandling = NullValueHandling.Ignore)]
        public string StorageClass { get; set; }
    }

    public class listpart_metadados_resposta
    {
        /// <summary>
        /// Request metadata carried inside a ListParts reply, including the HTTP status code and
        /// the retry count reported for that call.
        /// </summary>
        [JsonProperty("RequestId", NullValueHandling = NullValueHandling.Ignore)]
        public string RequestId { get; set; }        [JsonProperty("HostId", NullValueHandling = NullValueHandling.Ignore)]
        public string HostId { get; set; }        [JsonProperty("HTTPStatusCode", NullValueHandling = NullValueHandling.Ignore)]
        public long? HTTPStatusCode { get; set; }        [JsonProperty("HTTPHeaders", NullValueHandling = NullValueHandling.Ignore)]
        public S3ResponseHeaders HTTPHeaders { get; set; }        [JsonProperty("RetryAttempts", NullValueHandling = NullValueHandling.Ignore)]
        public long? RetryAttempts { get; set; }
    }
}
