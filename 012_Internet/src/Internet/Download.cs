/*
 * Downloads a URL to a local file on a background thread, resuming from the existing file's length
 * with a Range request, and reports percentage, speed, bytes read and errors through delegates
 * supplied by the caller. IniciaDownload stores the callbacks and starts realizaDownload on a new
 * thread. realizaDownload retries the request up to 10 times, then copies the response into the
 * file in 16 KB chunks. When calculaVelocidade is set, a second thread runs CalculaVelocidade and
 * reads QtBytesLidos once a second. Status, Abortar, Aguardar and QtBytesLidos are plain
 * properties shared by the caller, the download thread and the speed thread. Erro,
 * AtualizaPercentual and AtualizaVelocidade are called without null checks, so all three must be
 * set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace Internet
{
    /// <summary>
    /// Callbacks, flags and Status are per instance, so each download running at the same time
    /// needs its own Download object. The second argument of Erro is 1 for technical detail, 2 for
    /// the final failure message, 3 for the start notice and 4 for the warning sent after the first
    /// failed request.
    /// </summary>
    public class Download
    {
        #region Constantes

        /// <summary>
        /// Atributo que determina que o arquivo não foi baixado
        /// </summary>
        public const int NAO_BAIXADO = 0;

        /// <summary>
        /// Atributo que determina que o arquivo foi baixado
        /// </summary>
        public const int BAIXADO = 1;

        /// <summary>
        /// Atributo que determina que ocorreu um erro
        /// </summary>
        public const int ERRO = 2;

        /// <summary>
        /// Atributo que determina que o download foi abortado
        /// </summary>
        public const int ABORTADO = 3;
        #endregion

        #region Delegates
        /// <summary>
        /// Assinatura do delegate que será chamado para o tratamento de erros
        /// </summary>
        /// <param name="as_mensagem"></param>
        /// <param name="ai_tipo"></param>
        public delegate void CallBackErro(string as_mensagem, int ai_tipo);

        /// <summary>
        /// Assinatura do delegate que será chamado para a atualização da porcentagem
        /// </summary>
        /// <param name="ai_porcentagem"></param>
        public delegate void CallBackAtualizaPercentual(int ai_porcentagem);

        /// <summary>
        /// Receives kilobytes per second from CalculaVelocidade, and 0 once the download has
        /// finished normally.
        /// </summary>
        public delegate void CallBackAtualizaVelocidade(int ai_velocidade);

        /// <summary>
        /// Receives the byte count of each single read, not a running total. The last call passes
        /// 0, from the read that ends the stream.
        /// </summary>
        public delegate void CallBackAtualizaTamanhoBaixado(long al_tamanho);
        #endregion

        #region Atributos

        /// <summary>
        /// When not null, this proxy is set on both the HEAD size request and the download request.
        /// Otherwise HttpWebRequest keeps its default proxy.
        /// </summary>
        public WebProxy Proxy { get; set; }

        /// <summary>
        /// Atributo que recebe uma variável de controle para indicar que o download deve ser cancelado
        /// </summary>
        public bool Abortar { get; set; }
        /// <summary>
        /// Checked in the copy loop together with Abortar. Either one ends the download with
        /// ABORTADO and also stops the speed thread.
        /// </summary>
        public bool Aguardar { get; set; }
        public bool OcorreuErro { get; set; }
        /// <summary>
        /// Starting percentage for a resumed download. It is set to 0 when the file is new, and a
        /// value above 0 makes the count continue from it.
        /// </summary>
        public int Porcentagem { get; set; }
        /// <summary>
        /// Holds one of the four constants. The speed thread keeps running only while this is
        /// NAO_BAIXADO.
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// Set right after the first chunk is read and used as the starting time for the speed
        /// calculation.
        /// </summary>
        public DateTime DtInicioDownload { get; set; }

        /// <summary>
        /// Sent as the User-Agent header only when it is not null or empty.
        /// </summary>
        public string userAgent;
        /// <summary>
        /// HTTP method of the download request, set to GET by the constructor. The size check
        /// always uses HEAD.
        /// </summary>
        public string metodoRequest { get; set; }

        public bool calculaVelocidade { get; set; }
        /// <summary>
        /// Set to the response ContentLength. After a 206 reply this is the remaining byte count,
        /// not the whole file size.
        /// </summary>
        public long ilTamanhoTotal { get; set; }

        /// <summary>
        /// When true, both requests use Timeout -1, which means no limit. Otherwise they use 32000
        /// ms.
        /// </summary>
        public bool ibTimeoutInfinito { get; set; }
        /// <summary>
        /// When true, Abortar is checked before each request attempt. Otherwise it is only seen
        /// inside the copy loop.
        /// </summary>
        public bool ibVerificaAbortarTimeout { get; set; }
        /// <summary>
        /// When true and the file already exists, a HEAD request compares the server size with the
        /// local size before downloading.
        /// </summary>
        public bool ibFazResquestTamanhoArquivo { get; set; }
        /// <summary>
        /// When true and no local bytes exist, the Range header is left out. Otherwise a range
        /// starting at 0 is sent.
        /// </summary>
        public bool ibIgnorarAddRangeTamanhoArquivoZero { get; set; }

        #endregion

        #region Delegates callback
        /// <summary>
        /// Atributo que recebe a function que será chamada por função de erro
        /// </summary>
        public CallBackErro Erro;

        /// <summary>
        /// Atributo que recebe a function que será chamada por atualizar a porcentagem
        /// </summary>
        public CallBackAtualizaPercentual AtualizaPercentual;

        public CallBackAtualizaVelocidade AtualizaVelocidade;

        public CallBackAtualizaTamanhoBaixado AtualizaTamanhoBaixado;
        #endregion

        /// <summary>
        /// Bytes read in this session by reads inside the copy loop. The read made before the loop
        /// is not added. CalculaVelocidade reads this value.
        /// </summary>
        public long QtBytesLidos { get; set; }

        public Download()
        {
            // ServicePointManager.SecurityProtocol is static, so creating any Download changes the
            // allowed TLS versions for every later connection in the process.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            metodoRequest = "GET";

            reiniciaVariaveis();
        }

        /// <summary>
        /// Clears the status and all three option flags, as well as ibTimeoutInfinito. Call it
        /// before setting those options, because calling it afterwards resets them to false.
        /// Aguardar, Porcentagem and the callbacks are left as they are.
        /// </summary>
        public void reiniciaVariaveis()
        {
            Status = NAO_BAIXADO;
            Abortar = false;
            ibTimeoutInfinito = false;

            ibVerificaAbortarTimeout = false;
            ibFazResquestTamanhoArquivo = false;
            ibIgnorarAddRangeTamanhoArquivoZero = false;
        }

        public void IniciaDownload(string as_link, string as_diretorio_arquivo_salvar, CallBackAtualizaPercentual atualizaPercentual, CallBackAtualizaVelocidade atualizaVelocidade, CallBackErro aCallBackErro, CallBackAtualizaTamanhoBaixado AtualizaTamanhoBaixado)
        {
            // Only this overload sets the byte-count callback. The other overload leaves whatever
            // value it had before.
            this.AtualizaTamanhoBaixado = AtualizaTamanhoBaixado;
            IniciaDownload(as_link, as_diretorio_arquivo_salvar, atualizaPercentual, atualizaVelocidade, aCallBackErro);
        }

        /// <summary>
        /// Stores the callbacks and returns at once. The result is seen only through Status and the
        /// callbacks, which run on the new thread.
        /// </summary>
        public void IniciaDownload(string as_link, string as_diretorio_arquivo_salvar, CallBackAtualizaPercentual atualizaPercentual, CallBackAtualizaVelocidade atualizaVelocidade, CallBackErro aCallBackErro)
        {
            Erro = aCallBackErro;

            AtualizaPercentual = atualizaPercentual;

            AtualizaVelocidade = atualizaVelocidade;

            Thread lTh = new Thread(() => realizaDownload(as_link, as_diretorio_arquivo_salvar));

            lTh.Start();
        }

        /// <summary>
        /// Sends a HEAD request and returns Content-Length as an int. It returns -1 on any failure,
        /// including a missing header (int.Parse of null) or a size above int.MaxValue.
        /// </summary>
        public int getFileSize(string as_url)
        {
            HttpWebRequest lRequest = (HttpWebRequest)HttpWebRequest.Create(as_url);
            lRequest.Method = "HEAD";

            if (ibTimeoutInfinito)
            {
                lRequest.Timeout = -1;
            }
            else
            {
                lRequest.Timeout = 32000;
            }

            if (Proxy != null) {
                lRequest.Proxy = Proxy;
            }

            try {
                using (WebResponse lResponse = lRequest.GetResponse()) {
                    return int.Parse(lResponse.Headers.Get("Content-Length"));
                }
            } catch (Exception) {
                return -1;
            }   
        }

        /// <summary>
        /// Método que será executado na thread do download
        /// </summary>
        /// <param name="as_link">Link onde se encontra o arquivo</param>
        /// <param name="as_diretorio_arquivo_salvar">Diretorio e nome onde deverá ser salvo o arquivo</param>
        public void realizaDownload(string as_link, string as_diretorio_arquivo_salvar)
        {
            int porcentagemAtual = 0,
                bytesSize = 0,
                bytesSize2 = 0,
                tentativaRequisicao = 0;
            long countBytesPorcentagem = 0,
                 countBytesSize = 0,
                 countBytesSize2 = 0;
            
            string urlBase = "";
            string lsNomeArquivo = "";
            string url = "";
            string as_arquivo;
            double diffPorcentagem = 0;

            as_arquivo = as_diretorio_arquivo_salvar;
            // Splits the target at its last backslash. For example, "C:\tmp\a.zip" gives directory
            // "C:\tmp" and name "a.zip". The path must contain a backslash, or Substring throws
            // before any try block.
            urlBase = as_diretorio_arquivo_salvar.Substring(0, as_diretorio_arquivo_salvar.LastIndexOf(@"\"));
            lsNomeArquivo = as_diretorio_arquivo_salvar.Substring((as_diretorio_arquivo_salvar.LastIndexOf(@"\") + 1));

            url = as_link;

            FileMode fmode;
            FileStream stream;

            HttpWebResponse response;
            Stream responseStream;

            if (File.Exists(as_arquivo))
            {
                // An existing file is appended to, and its length becomes the start of the Range
                // request.
                fmode = FileMode.Append;
                
                FileInfo FileSize = new FileInfo(as_arquivo);
                countBytesSize2 = FileSize.Length;

                if (ibFazResquestTamanhoArquivo) {
                    int lCountBytesFinal = getFileSize(as_link);

                    // A HEAD failure returns -1, which never equals a file length, so the download
                    // continues in that case.
                    if (countBytesSize2 == lCountBytesFinal) {
                        Status = BAIXADO;
                        AtualizaPercentual(100);
                        
                        return;
                    }
                }
            }
            else
            {
                // A new file starts at 0 percent, and Porcentagem is reset so no earlier value is
                // carried over.
                fmode = FileMode.Create;
                countBytesSize2 = 0;
                AtualizaPercentual(porcentagemAtual);
                Porcentagem = porcentagemAtual;
            }

            stream = null;
            response = null;
            responseStream = null;
            // Retries until a response stream is obtained. Each failed WebException pass waits 1
            // second before the next try.
            while (responseStream == null)
            {
                try
                {
                    if (ibVerificaAbortarTimeout && Abortar)
                    {
                        if (response != null)
                        {
                            response.Close();
                        }
                        if (stream != null)
                        {
                            stream.Close();
                        }
                        Status = ABORTADO;
                        return;
                    }

                    if (tentativaRequisicao > 0)
                    {
                        Thread.Sleep(1000);
                    }
                    HttpWebRequest httpReq = (HttpWebRequest)HttpWebRequest.Create(url);

                    if (!string.IsNullOrEmpty(userAgent))
                    {
                        httpReq.UserAgent = userAgent;
                    }
                    
                    if (countBytesSize2 > 0 || !ibIgnorarAddRangeTamanhoArquivoZero)
                    {
                        // AddRange(n) sends "bytes=n-", which asks for everything from offset n to
                        // the end.
                        httpReq.AddRange(countBytesSize2);
                    }

                    if (ibTimeoutInfinito)
                    {
                        httpReq.Timeout = -1;
                    }
                    else
                    {
                        httpReq.Timeout = 32000;
                    }

                    httpReq.Method = metodoRequest;

                    if (Proxy != null)
                    {
                        httpReq.Proxy = Proxy;
                    }

                    // Creates the target directory if it is missing. Nothing happens if it already
                    // exists.
                    Directory.CreateDirectory(urlBase);

                    stream = new FileStream(as_arquivo, fmode, FileAccess.Write, FileShare.ReadWrite);

                    response = (HttpWebResponse)httpReq.GetResponse();
                    // Sends the start notice with type 3 as soon as the server has answered.
                    Erro("DOWNLOAD_INICIADO", 3);
                    responseStream = response.GetResponseStream();

                    countBytesSize = response.ContentLength;

                    // A 200 reply means the server ignored the range. If its length differs from
                    // the local file, the file is recreated and written from zero. For example,
                    // 500 local bytes and a 200 reply of 2000 bytes recreate the file.
                    if (countBytesSize2 > 0 && response.StatusCode == HttpStatusCode.OK && countBytesSize != countBytesSize2)
                    {
                        stream.Close();
                        countBytesSize2 = 0;
                        fmode = FileMode.Create;
                        stream = new FileStream(as_arquivo, fmode, FileAccess.Write, FileShare.ReadWrite);
                    }

                    ilTamanhoTotal = countBytesSize;
                    
                }
                catch (WebException e)
                {
                    // Every WebException sends a type 1 detail. The first one also sends a type 4
                    // warning, and the tenth ends with ERRO and a type 2 message.
                    tentativaRequisicao++;

                    Erro(string.Concat("DLL Internet->Download->Thread->realizaDownload(): Erro WebException " + tentativaRequisicao.ToString() + " tentativa : ", e.Status.ToString(), " - ", ((int)e.Status).ToString()), 1);
                    
                    if (tentativaRequisicao == 1)
                    {
                        Erro("Ocorrendo falha ao requisitar o endereço de download da atualização. Erro:" + e.Status.ToString(), 4);
                    }

                    if (tentativaRequisicao == 10)
                    {
                        Erro("A aplicação não conseguiu requisitar o endereço de download da atualização (10 tentativas de requisição). Erro : " + e.Message, 2);
                        
                        Status = ERRO;
                        return;
                    }

                    if (e.Status == WebExceptionStatus.ProtocolError)
                    {
                        // For HTTP error replies, the numeric status and its name are also sent
                        // with type 1.
                        HttpWebResponse result = (HttpWebResponse)e.Response;
                        Erro(string.Concat(((int)result.StatusCode).ToString(), " - ", result.StatusCode.ToString()), 1);
                    }
                }
                catch (Exception e)
                {
                    Erro("DLL Internet->Download->Thread->realizaDownload() :" + e.Message, 1);

                    Erro("Erro ao requisitar arquivo para download", 2);

                    Status = ERRO;
                    return;
                }
            }

            // Equal lengths here are reported as an error, not as BAIXADO. For example, 1000 local
            // bytes and a 200 reply of 1000 bytes end with Status ERRO.
            if (countBytesSize == countBytesSize2)
            {
                Erro("O arquivo" + lsNomeArquivo.ToString() + "já existe no diretório.", 2);

                Status = ERRO;
                return;
            }

            if (Porcentagem>0)
            {
                porcentagemAtual = Porcentagem;
            }

            bytesSize = 16384;
            byte[] downBuffer = new byte[bytesSize];

            //tamanho do arquivo a ser baixado dividido por 100
            diffPorcentagem = (countBytesSize + countBytesSize2) * 0.01;

            // diffPorcentagem is the byte count for one percentage point: local bytes plus
            // response length, times 0.01.
            bytesSize2 = responseStream.Read(downBuffer, 0, bytesSize);

            // The clock and byte counter are reset before the speed thread starts, so the speed
            // covers only this session.
            this.DtInicioDownload = DateTime.Now;
            QtBytesLidos = 0;

            if (calculaVelocidade)
            {
                inicializaThreadVelocidade();
            }

            while (bytesSize2 > 0)
            {
                try
                {
                    stream.Write(downBuffer, 0, bytesSize2);

                    Array.Clear(downBuffer, 0, downBuffer.Length);

                    bytesSize2 = responseStream.Read(downBuffer, 0, bytesSize);

                    countBytesPorcentagem += bytesSize2;
                    QtBytesLidos += bytesSize2;

                    if (AtualizaTamanhoBaixado != null)
                    {
                        AtualizaTamanhoBaixado(bytesSize2);
                    }

                    // Example: a new 1,000,000-byte file gives diffPorcentagem 10,000. If every
                    // read returns 16,384 bytes, each read adds one point and the counter resets,
                    // dropping the leftover. That reaches about 61 before the final call sends
                    // 100.
                    if (countBytesPorcentagem > diffPorcentagem)
                    {
                        porcentagemAtual += 1;
                        AtualizaPercentual(porcentagemAtual);
                        countBytesPorcentagem = 0;
                    }

                    // Abortar and Aguardar both stop the download with ABORTADO. The partial file
                    // stays on disk, so a later run appends to it.
                    if (Abortar || Aguardar)
                    {
                        response.Close();
                        stream.Close();
                        Status = ABORTADO;
                        return;
                    }
                }
                catch (Exception e)
                {
                    Erro("DLL Internet->Download->Thread->realizaDownload()(Lendo arquivo) :" + e.Message, 1);
                    Erro("Falha ao realizar download do arquivo", 2);

                    response.Close();
                    stream.Close();

                    Status = ERRO;
                    return;
                }
            }
            // The loop ends when Read returns 0. Only then are BAIXADO, 100 percent and speed 0
            // reported.
            stream.Close();

            Status = BAIXADO;
            AtualizaPercentual(100);
            AtualizaVelocidade(0);
        }

        private void inicializaThreadVelocidade() {
            Thread lTh = new Thread(() => CalculaVelocidade());
            lTh.Start();
        }

        /// <summary>
        /// Computes KB/s as bytes read divided by 1024 and by elapsed seconds. For example,
        /// 1,048,576 bytes after 2 s gives 512. Values below 1 after truncation are not sent. The
        /// loop exits at once if Status is not NAO_BAIXADO when it starts.
        /// </summary>
        private void CalculaVelocidade()
        {

            while (!Abortar && !Aguardar && Status == NAO_BAIXADO) {
                if (QtBytesLidos > 0) {
                    TimeSpan difTime = DateTime.Now - DtInicioDownload;

                    double velocidadeKb = QtBytesLidos / 1024.0f / difTime.TotalSeconds;

                    if ((int)velocidadeKb > 0) { 
                        AtualizaVelocidade((int)velocidadeKb);
                    }
                }

                Thread.Sleep(1000);
            }
        }
    }
}
