using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Internet
{
    /// <summary>
    /// One HTTP request to Url: a plain request (ExecutaRequisicao), a multipart file upload
    /// (ExecutaUpload), a PUT of raw bytes to a presigned address (ExecutaUploadAmazonS3) or a
    /// download of the reply into a file (ExecutaDownloadConteudo). The proxy comes from
    /// DadosProxy. An HTTP error status is returned like any reply; a failure with no reply gives
    /// StatusCode -1 and the error text in Mensagem.
    /// </summary>
    public class Requisicao
    {
        public enum EMethod { GET, POST, PUT, DELETE, PATCH }

        /// <summary>
        /// Form fields of an upload are raw multipart sections (headers, blank line, value),
        /// separated by this character.
        /// </summary>
        private const char SEPARADOR_CAMPOS = '|';
        private const int TAMANHO_BLOCO = 8192;

        private readonly WebHeaderCollection headers = new WebHeaderCollection();
        private readonly X509CertificateCollection certificados = new X509CertificateCollection();
        private BackgroundWorkerProgressUpload workerUpload;

        public string Url { get; private set; }
        public EMethod Method { get; set; }
        public string PostData { get; set; }
        public string EncodingPost { get; set; }
        public string EncodingResponse { get; set; }
        /// <summary>Milliseconds.</summary>
        public int iiTempoTimeout { get; set; }
        public string Accept { get; set; }
        public string ContentType { get; set; }
        public string UserAgent { get; set; }

        public Requisicao(string asUrl)
        {
            Url = asUrl;
            Method = EMethod.GET;
            PostData = "";
            EncodingPost = "iso-8859-1";
            EncodingResponse = "iso-8859-1";
            iiTempoTimeout = 120000;
        }

        public void addHeader(string asNome, string asValor)
        {
            headers.Add(asNome, asValor);
        }

        /// <summary>
        /// Type "A3" takes the certificate from the user's store (CurrentUser\My) by friendly name,
        /// or by simple name when it has none. Any other type is A1: a PFX file, given by path or
        /// as Base64 text, opened with asSenha.
        /// </summary>
        public void addClientCertificate(string asTipo, string asCertificado, string asSenha)
        {
            X509Certificate2 certificado = null;
            if (string.Equals(asTipo, "A3", StringComparison.OrdinalIgnoreCase))
            {
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);
                foreach (X509Certificate2 item in store.Certificates)
                {
                    string lsNome = item.FriendlyName.Length == 0 ? item.GetNameInfo(X509NameType.SimpleName, false) : item.FriendlyName;
                    if (lsNome == asCertificado)
                        certificado = item;
                }
                store.Close();
                if (certificado == null)
                    throw new ArgumentException("Certificado não encontrado: " + asCertificado);
            }
            else if (File.Exists(asCertificado))
            {
                certificado = new X509Certificate2(asCertificado, asSenha);
            }
            else
            {
                certificado = new X509Certificate2(Convert.FromBase64String(asCertificado), asSenha);
            }
            certificados.Add(certificado);
        }

        /// <summary>
        /// Sends Method with PostData (not for GET) in EncodingPost. abLerConteudo reads the reply
        /// into Conteudo in EncodingResponse; abLancarExcecao lets a failure with no reply throw
        /// instead of coming back as StatusCode -1.
        /// </summary>
        public RequisicaoResposta ExecutaRequisicao(bool abLerConteudo, bool abLancarExcecao)
        {
            return executa(Method.ToString(), abLerConteudo, abLancarExcecao, null, escrevePostData);
        }

        /// <summary>
        /// Sends the reply body of Method + PostData into the file asCaminho when the status is
        /// 2xx; on any other status the body comes back in Conteudo.
        /// </summary>
        public RequisicaoResposta ExecutaDownloadConteudo(string asCaminho)
        {
            return executa(Method.ToString(), true, false, asCaminho, escrevePostData);
        }

        /// <summary>
        /// Uploads asArquivo as multipart/form-data (see ExecutaUploadMultiPart). With
        /// abMostrarProgressao the upload runs in a BackgroundWorkerProgressUpload with its
        /// progress window, which stays open until FecharProgress.
        /// </summary>
        public RequisicaoResposta ExecutaUpload(string asArquivo, int aiVelocidadeUpload, bool abMostrarProgressao, string asHeaderConteudo, string asHeadersCampos, string asEncoding, string asMetodo)
        {
            if (!abMostrarProgressao)
            {
                return ExecutaUploadMultiPart(asArquivo, aiVelocidadeUpload, false, null, asHeaderConteudo, asHeadersCampos, asEncoding, asMetodo);
            }
            workerUpload = new BackgroundWorkerProgressUpload(this, asArquivo, aiVelocidadeUpload, asHeaderConteudo);
            workerUpload.RunWorkerAsync();
            while (workerUpload.IsBusy)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return workerUpload.resposta;
        }

        /// <summary>
        /// Multipart body: each section of asHeadersCampos (separated by '|'), then the file part,
        /// whose header block is asHeaderConteudo (ending in a blank line) or, when empty, a
        /// form-data part "file" with the file name. Text is written in asEncoding. aiVelocidadeUpload
        /// limits the rate in KB/s (0: no limit). With abMostrarProgressao the worker gets the bytes
        /// of each block, can pause the upload and cancel it.
        /// </summary>
        public RequisicaoResposta ExecutaUploadMultiPart(string asArquivo, int aiVelocidadeUpload, bool abMostrarProgressao, BackgroundWorkerProgressUpload aWorker, string asHeaderConteudo, string asHeadersCampos, string asEncoding, string asMetodo)
        {
            return executa(asMetodo, true, false, null, request =>
            {
                Encoding encoding = Encoding.GetEncoding(string.IsNullOrEmpty(asEncoding) ? "us-ascii" : asEncoding);
                string lsBoundary = "----------" + DateTime.Now.Ticks.ToString("x");
                StringBuilder inicio = new StringBuilder();
                foreach (string lsCampo in (asHeadersCampos ?? "").Split(SEPARADOR_CAMPOS))
                {
                    if (lsCampo.Trim().Length > 0)
                        inicio.Append("--" + lsBoundary + "\r\n" + lsCampo.TrimEnd('\r', '\n') + "\r\n");
                }
                inicio.Append("--" + lsBoundary + "\r\n");
                if (string.IsNullOrEmpty(asHeaderConteudo))
                    inicio.Append("Content-Disposition: form-data; name=\"file\"; filename=\"" + Path.GetFileName(asArquivo) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                else
                    inicio.Append(asHeaderConteudo);
                byte[] bytesInicio = encoding.GetBytes(inicio.ToString());
                byte[] bytesFim = encoding.GetBytes("\r\n--" + lsBoundary + "--\r\n");

                using (FileStream arquivo = new FileStream(asArquivo, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    request.ContentType = "multipart/form-data; boundary=" + lsBoundary;
                    request.ContentLength = bytesInicio.Length + arquivo.Length + bytesFim.Length;
                    request.AllowWriteStreamBuffering = false;
                    using (Stream saida = request.GetRequestStream())
                    {
                        saida.Write(bytesInicio, 0, bytesInicio.Length);
                        if (!enviaBlocos(request, arquivo, saida, aiVelocidadeUpload, abMostrarProgressao ? aWorker : null))
                            return false;
                        saida.Write(bytesFim, 0, bytesFim.Length);
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// PUTs (or sends with Method) abConteudo as the whole body, as to a presigned storage
        /// address; the reply's headers carry the ETag. abProcessando is true while the body is
        /// being sent. aiVelocidadeUpload limits the rate in KB/s (0: no limit).
        /// </summary>
        public RequisicaoResposta ExecutaUploadAmazonS3(byte[] abConteudo, ref bool abProcessando, int aiVelocidadeUpload)
        {
            abProcessando = true;
            try
            {
                return executa(Method.ToString(), true, false, null, request =>
                {
                    request.ContentLength = abConteudo.Length;
                    request.AllowWriteStreamBuffering = false;
                    using (Stream saida = request.GetRequestStream())
                    {
                        return enviaBlocos(request, new MemoryStream(abConteudo), saida, aiVelocidadeUpload, null);
                    }
                });
            }
            finally
            {
                abProcessando = false;
            }
        }

        /// <summary>
        /// Closes the progress window of the last upload made with progress.
        /// </summary>
        public void FecharProgress()
        {
            if (workerUpload != null)
                workerUpload.getFormProgress().Close();
        }

        private bool escrevePostData(HttpWebRequest request)
        {
            if (Method != EMethod.GET && !string.IsNullOrEmpty(PostData))
            {
                byte[] bytes = Encoding.GetEncoding(EncodingPost).GetBytes(PostData);
                request.ContentLength = bytes.Length;
                using (Stream saida = request.GetRequestStream())
                {
                    saida.Write(bytes, 0, bytes.Length);
                }
            }
            return true;
        }

        /// <summary>
        /// Copies origem to saida in blocks, keeping to aiVelocidade KB/s. With a worker it reports
        /// each block, waits while it is paused and aborts the request (returning false) when it
        /// is cancelled.
        /// </summary>
        private static bool enviaBlocos(HttpWebRequest request, Stream origem, Stream saida, int aiVelocidade, BackgroundWorkerProgressUpload aWorker)
        {
            byte[] buffer = new byte[TAMANHO_BLOCO];
            long llEnviados = 0;
            long llTotal = origem.Length;
            Stopwatch relogio = Stopwatch.StartNew();
            int liLidos;
            while ((liLidos = origem.Read(buffer, 0, buffer.Length)) > 0)
            {
                if (aWorker != null)
                {
                    while (aWorker.pausar && !aWorker.CancellationPending)
                        Thread.Sleep(100);
                    if (aWorker.CancellationPending)
                    {
                        request.Abort();
                        return false;
                    }
                }
                saida.Write(buffer, 0, liLidos);
                llEnviados += liLidos;
                if (aWorker != null)
                    aWorker.ReportProgress((int)(llEnviados * 100 / Math.Max(llTotal, 1)), liLidos);
                if (aiVelocidade > 0)
                {
                    long llEsperado = llEnviados * 1000 / (aiVelocidade * 1024L);
                    if (llEsperado > relogio.ElapsedMilliseconds)
                        Thread.Sleep((int)(llEsperado - relogio.ElapsedMilliseconds));
                }
            }
            return true;
        }

        private HttpWebRequest criaRequest(string asMetodo)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = asMetodo;
            request.Timeout = iiTempoTimeout;
            request.ReadWriteTimeout = iiTempoTimeout;
            request.Proxy = DadosProxy.getWebProxy();
            if (!string.IsNullOrEmpty(Accept))
                request.Accept = Accept;
            if (!string.IsNullOrEmpty(ContentType))
                request.ContentType = ContentType;
            if (!string.IsNullOrEmpty(UserAgent))
                request.UserAgent = UserAgent;
            request.Headers.Add(headers);
            request.ClientCertificates.AddRange(certificados);
            return request;
        }

        /// <summary>
        /// Builds the request, lets enviaCorpo write the body (false: cancelled) and reads the
        /// reply, an error status included.
        /// </summary>
        private RequisicaoResposta executa(string asMetodo, bool abLerConteudo, bool abLancarExcecao, string asArquivoDestino, Func<HttpWebRequest, bool> enviaCorpo)
        {
            try
            {
                HttpWebRequest request = criaRequest(asMetodo);
                if (!enviaCorpo(request))
                {
                    return new RequisicaoResposta { StatusCode = RequisicaoResposta.SEM_RESPOSTA, Mensagem = "Envio cancelado." };
                }
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse)
                {
                    response = (HttpWebResponse)ex.Response;
                }
                using (response)
                using (Stream entrada = response.GetResponseStream())
                {
                    RequisicaoResposta resposta = new RequisicaoResposta(response.StatusCode, "", response.StatusDescription, response.Headers);
                    if (asArquivoDestino != null && resposta.StatusCode >= 200 && resposta.StatusCode < 300)
                    {
                        string lsPasta = Path.GetDirectoryName(Path.GetFullPath(asArquivoDestino));
                        Directory.CreateDirectory(lsPasta);
                        using (FileStream arquivo = new FileStream(asArquivoDestino, FileMode.Create, FileAccess.Write))
                        {
                            entrada.CopyTo(arquivo);
                        }
                    }
                    else if (abLerConteudo)
                    {
                        using (StreamReader leitor = new StreamReader(entrada, Encoding.GetEncoding(EncodingResponse)))
                        {
                            resposta.Conteudo = leitor.ReadToEnd();
                        }
                    }
                    return resposta;
                }
            }
            catch (Exception ex) when (!abLancarExcecao)
            {
                return new RequisicaoResposta { StatusCode = RequisicaoResposta.SEM_RESPOSTA, Conteudo = "", Mensagem = ex.Message };
            }
        }
    }
}
