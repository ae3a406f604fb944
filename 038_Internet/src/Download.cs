/*
 * Downloads a URL to a local file on its own thread. When the file already exists it resumes from
 * the file's length through an HTTP Range request. Progress, speed and errors go back through
 * caller-supplied delegates. IniciaDownload and IniciaDownloadComRetentativa store the callbacks
 * and start a thread running realizaDownload or realizaDownloadComRetentativa, which differ in how
 * they handle and wait out failed connection attempts. Both then copy the body in 16 KB chunks,
 * step a percentage every 1% of the total, and optionally start CalculaVelocidade on a second
 * thread. The threads share public state: Status, Abortar and Aguardar end the transfer and the
 * speed loop, and QtBytesLidos with DtInicioDownload feed the speed figure.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using static Internet.Download;

namespace Internet
{
    public class Download
    {
        public delegate void CallBackAtualizaPercentual(int ai_porcentagem);
        public delegate void CallBackAtualizaTamanhoBaixado(long al_tamanho);
        public delegate void CallBackAtualizaVelocidade(int ai_velocidade);
        public delegate void CallBackErro(string as_mensagem, int ai_tipo);
        /// <summary>
        /// The download methods leave NAO_BAIXADO by setting one of the other three when they stop.
        /// CalculaVelocidade keeps running only while Status is still NAO_BAIXADO.
        /// </summary>
        public const int NAO_BAIXADO = 0;
        public const int BAIXADO = 1;
        public const int ERRO = 2;
        public const int ABORTADO = 3;
        /// <summary>Status values under the names some callers compare them by.</summary>
        public static class downLoadStatus
        {
            public const int Executando = NAO_BAIXADO;
            public const int Terminou = BAIXADO;
        }
        /// <summary>
        /// Erro, AtualizaPercentual and AtualizaVelocidade are called without null checks, so they
        /// must be set before a download starts. AtualizaTamanhoBaixado may stay null. All of them
        /// run on the download or speed thread, not on the caller's thread.
        /// </summary>
        public CallBackErro Erro;
        public CallBackAtualizaPercentual AtualizaPercentual;
        public CallBackAtualizaVelocidade AtualizaVelocidade;
        public CallBackAtualizaTamanhoBaixado AtualizaTamanhoBaixado;
        /// <summary>
        /// When null, requests keep HttpWebRequest's default proxy.
        /// </summary>
        public WebProxy Proxy { get; set; }

        /// <summary>
        /// Polled after every chunk; polled before each connection attempt only when
        /// ibVerificaAbortarTimeout is set.
        /// </summary>
        public bool Abortar { get; set; }
        /// <summary>
        /// Stops the transfer exactly like Abortar and also ends with ABORTADO. The partial file
        /// stays on disk, so a later run appends from its length.
        /// </summary>
        public bool Aguardar { get; set; }
        public bool OcorreuErro { get; set; }
        /// <summary>
        /// Starting value of the percentage counter when resuming, so a caller can continue from
        /// the figure it reached before. It is zeroed when the target file does not exist yet.
        /// </summary>
        public int Porcentagem { get; set; }
        public int Status { get; set; }
        public DateTime DtInicioDownload { get; set; }
        public string metodoRequest { get; set; }
        public bool calculaVelocidade { get; set; }
        /// <summary>
        /// Content-Length of the last successful response. With a Range request this is the bytes
        /// still to come, not the whole file, and it is -1 when the server sends no length.
        /// </summary>
        public long ilTamanhoTotal { get; set; }
        public bool ibTimeoutInfinito { get; set; }
        public bool ibVerificaAbortarTimeout { get; set; }
        /// <summary>
        /// When set and the local file exists, a HEAD request compares sizes first, and an equal
        /// size finishes without downloading.
        /// </summary>
        public bool ibFazResquestTamanhoArquivo { get; set; }
        /// <summary>
        /// When set, an empty or missing local file sends no Range header at all.
        /// </summary>
        public bool ibIgnorarAddRangeTamanhoArquivoZero { get; set; }
        public String userAgent;
        public long QtBytesLidos { get; set; }
        public Download()
        {
            // ServicePointManager is process-wide, so each new Download resets the allowed
            // protocols for every later request in the process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3
            | SecurityProtocolType.Tls
            | SecurityProtocolType.Tls11
            | SecurityProtocolType.Tls12;

            metodoRequest = "GET";

            reiniciaVariaveis();
        }

        /// <summary>
        /// Prepares the object for reuse. It leaves Aguardar, Porcentagem, calculaVelocidade,
        /// metodoRequest, Proxy, userAgent and the callbacks as they were.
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

        /// <summary>
        ///     Método que inicia a thread chamando o realizaDownload.
        ///     Caso este método seja chamado, algumas variáveis que poderiam ser
        ///     instanciadas não precisarão pelo fato do método ser overloaded.
        /// </summary>
        /// <param name="as_link">String que contém o link do arquivo a ser baixado.</param>
        /// <param name="as_diretorio_arquivo_salvar">String que contem o caminho de onde será baixado</param>
        public void IniciaDownload(string as_link, string as_diretorio_arquivo_salvar, CallBackAtualizaPercentual atualizaPercentual, CallBackAtualizaVelocidade atualizaVelocidade, CallBackErro aCallBackErro, CallBackAtualizaTamanhoBaixado AtualizaTamanhoBaixado)
        {
            // Only this overload sets AtualizaTamanhoBaixado; the five-argument one keeps whatever
            // was set earlier.
            this.AtualizaTamanhoBaixado = AtualizaTamanhoBaixado;
            IniciaDownload(as_link, as_diretorio_arquivo_salvar, atualizaPercentual, atualizaVelocidade, aCallBackErro);
        }
        public void IniciaDownload(string as_link, string as_diretorio_arquivo_salvar, CallBackAtualizaPercentual atualizaPercentual, CallBackAtualizaVelocidade atualizaVelocidade, CallBackErro aCallBackErro)
        {
            this.Erro = aCallBackErro;
            AtualizaPercentual = atualizaPercentual;
            AtualizaVelocidade = atualizaVelocidade;
            // The new thread is a foreground thread, so an unfinished download keeps the process
            // alive. Results come back only through the callbacks and Status.
            Thread t = new Thread(() => realizaDownload(as_link, as_diretorio_arquivo_salvar));
            t.Start();
            // os delegates já foram passados para o realizaDownload, então
            // não chamados estes.
        }

        /// <summary>
        ///     Método que inicia a thread chamando o realizaDownloadComRetentativa.
        ///     Caso este método seja chamado, algumas variáveis que poderiam ser
        ///     instanciadas não precisarão pelo fato do método ser overloaded.
        /// </summary>
        /// <param name="as_link">String que contém o link do arquivo a ser baixado.</param>
        /// <param name="as_diretorio_arquivo_salvar">String que contem o caminho de onde será baixado</param>
        public void IniciaDownloadComRetentativa(string as_link, string as_diretorio_arquivo_salvar, CallBackAtualizaPercentual atualizaPercentual, CallBackAtualizaVelocidade atualizaVelocidade, CallBackErro aCallBackErro)
        {
            this.Erro = aCallBackErro;
            AtualizaPercentual = atualizaPercentual;
            AtualizaVelocidade = atualizaVelocidade;
            // Same start as IniciaDownload, but the thread runs the variant that backs off for
            // minutes on HTTP protocol errors.
            Thread t = new Thread(() => realizaDownloadComRetentativa(as_link, as_diretorio_arquivo_salvar));
            t.Start();
            // os delegates já foram passados para o realizaDownload, então
            // não chamados estes.
        }

        /// <summary>
        /// Sends a HEAD request and parses Content-Length. Any exception gives -1, including a
        /// network failure, a missing header or a length above int range. No file length equals -1,
        /// so callers then go on to download.
        /// </summary>
        public int getFileSize(String as_url)
        {

            HttpWebRequest lHttpWebRequest =
                (HttpWebRequest)HttpWebRequest.Create(as_url);
            lHttpWebRequest.Method = "HEAD";

            // A timeout of -1 means wait without limit; otherwise each request gets 32 seconds.
            if (ibTimeoutInfinito == true)
                lHttpWebRequest.Timeout = -1;
            else
                lHttpWebRequest.Timeout = 32000;
            if (Proxy != null)
                lHttpWebRequest.Proxy = Proxy;

            try
            {
                using (System.Net.WebResponse response = lHttpWebRequest.GetResponse())
                {
                    return int.Parse(response.Headers.Get("Content-Length"));
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Order of work: open or resume the file, retry the connection up to 10 times with one
        /// second between tries, then copy the body chunk by chunk while reporting progress.
        /// </summary>
        public void realizaDownload(string as_link, string as_diretorio_arquivo_salvar)
        {
            int lPorcentagemBaixada = 0,
            lBytesRecebidos = 0,
            lTamanhoBufferDownload = 0,
            lQtdeTentativas = 0;
            long lBytesRecuperados = 0,
                lTamanhoTotal = 0,
                lTamanhoArquivo = 0;
            string lDiretorio = "", lLinkBaixar = "", lentire;
            string lNomerArquivo = "";
            double lTamanhoArquivoPorcentagem = 0;

            lentire = as_diretorio_arquivo_salvar;
            // The path must contain a backslash. Without one, LastIndexOf gives -1, Substring
            // throws on the download thread, and no callback or Status change follows.
            lDiretorio = lentire.Substring(0, lentire.LastIndexOf('\\'));
            lNomerArquivo = lentire.Substring((lentire.LastIndexOf('\\') + 1));

            lLinkBaixar = as_link;

            // Se o arquivo a ser baixado ja existir na maquina, entao ele
            // adiciona uma lista de bytes a partir do lTamanhoArquivo ao invés
            // de criar o arquivo do zero e remontá-lo.
            // Caso o tamanho do arquivo baixado, for igual ao do arquivo no pc, não é feito download


            FileMode fileMode;
            // With an existing file, its length becomes both the Append start and the Range start.
            // For example, 300 bytes on disk requests bytes=300- and writes after byte 300.
            if (System.IO.File.Exists(as_diretorio_arquivo_salvar))
            {
                fileMode = FileMode.Append;
                FileInfo file = new FileInfo(as_diretorio_arquivo_salvar);
                lTamanhoArquivo = file.Length;

                //Se mandou fazer request do tamanho do arquivo e o tamanho baixado, for igual ao do arquivo no pc, não é feito download
                if (ibFazResquestTamanhoArquivo == true)
                {
                    // getFileSize returns -1 on failure, which never matches, so a failed HEAD
                    // simply leads to a normal resume.
                    int tamanhoArquivo = this.getFileSize(as_link);

                    if (lTamanhoArquivo == tamanhoArquivo)
                    {
                        Status = BAIXADO;
                        AtualizaPercentual(100);
                        return;
                    }
                }
            }
            else
            {
                fileMode = FileMode.Create;
                lTamanhoArquivo = 0;
                // A new file starts the progress display at 0 and discards any stale Porcentagem.
                AtualizaPercentual(0);
                Porcentagem = 0;

            }


            FileStream lFileStream = null;
            HttpWebResponse lHttpWebResponse = null;
            Stream lResponseStream = null;

            // Repeats until a response stream is obtained. Each pass builds a fresh request and
            // reopens the file stream before calling GetResponse.
            while (lResponseStream == null)
            {
                try
                {
                    if (ibVerificaAbortarTimeout == true)
                    {
                        if (Abortar == true)
                        {
                            if (lHttpWebResponse != null)
                                lHttpWebResponse.Close();
                            if (lFileStream != null)
                                lFileStream.Close();
                            Status = ABORTADO;
                            return;
                        }
                    }

                    // Every attempt after the first waits one second first.
                    if (lQtdeTentativas > 0)
                        Thread.Sleep(1000);

                    HttpWebRequest lHttpWebRequest =
                    (HttpWebRequest)HttpWebRequest.Create(lLinkBaixar);

                    if (!string.IsNullOrEmpty(userAgent))
                        lHttpWebRequest.UserAgent = userAgent;

                    //system does not allow start an instance at 0 position if the file is empty
                    //so, we need avoid teh insertion here when filesize == 0 

                    if (lTamanhoArquivo > 0 || ibIgnorarAddRangeTamanhoArquivoZero == false)
                    {
                        // AddRange(n) asks the server for bytes from n to the end. With n = 0 this
                        // still sends a Range header, which the
                        // ibIgnorarAddRangeTamanhoArquivoZero flag suppresses.
                        lHttpWebRequest.AddRange(lTamanhoArquivo);
                    }

                    if (this.ibTimeoutInfinito == true)
                        lHttpWebRequest.Timeout = -1;
                    else
                        lHttpWebRequest.Timeout = 32000;
                    lHttpWebRequest.Method = this.metodoRequest;
                    if (Proxy != null)
                        lHttpWebRequest.Proxy = Proxy;

                    // Creating a directory that already exists does nothing, so this is harmless
                    // on retries.
                    System.IO.Directory.CreateDirectory(lDiretorio);

                    lFileStream = new FileStream(as_diretorio_arquivo_salvar,
                        fileMode, FileAccess.Write, FileShare.ReadWrite);
                    
                    lHttpWebResponse = (HttpWebResponse)lHttpWebRequest.GetResponse();
                    // Connection success goes through the error callback as type 3 with the text
                    // DOWNLOAD_INICIADO.
                    Erro("DOWNLOAD_INICIADO", 3);
                    lResponseStream = lHttpWebResponse.GetResponseStream();
                    lTamanhoTotal = lHttpWebResponse.ContentLength;
                    this.ilTamanhoTotal = lTamanhoTotal;

                }
                catch (WebException ex)
                {
                    // Every WebException is reported as type 1. The first also goes out as type 4,
                    // and the tenth ends the download as type 2 with Status ERRO.
                    lQtdeTentativas++;
                    Erro("DLL Internet->Download->Thread->realizaDownload(): Erro WebException " + lQtdeTentativas.ToString() + " tentativa : " + ex.Status.ToString() + " - " + ((int)ex.Status).ToString(), 1);

                    if (lQtdeTentativas == 1)
                    {
                        Erro("Ocorrendo falha ao requisitar o endereço de download da atualização. Erro:" + ex.Status.ToString(), 4);
                    }
                    if (lQtdeTentativas == 10)
                    {
                        Erro("A aplicação não conseguiu requisitar o endereço de download da atualização (10 tentativas de requisição). Erro : " + ex.Message, 2);
                        Status = ERRO;
                        return;
                    }
                    // For HTTP error codes the response is attached to the exception, so its
                    // numeric code is reported. The attempt still counts toward the ten.
                    if (ex.Status == WebExceptionStatus.ProtocolError)
                    {
                        HttpWebResponse lResposta = (HttpWebResponse)ex.Response;
                        Erro((((int)lResposta.StatusCode).ToString() + " - " + lResposta.StatusCode.ToString()).ToString(), 1);
                    }
                }
                catch (Exception ex)
                {
                    Erro("DLL Internet->Download->Thread->realizaDownload() :" + ex.Message, 1);
                    Erro("Erro ao requisitar arquivo para download", 2);
                    Status = ERRO;
                    return;
                }
            }
            // Compares the length the response reports with the bytes already on disk, and stops
            // with ERRO when they are equal.
            if (lTamanhoTotal == lTamanhoArquivo)
            {
                Erro("O arquivo" + lNomerArquivo.ToString() + "já existe no diretório.", 2);
                Status = ERRO;
                return;
            }

            if (Porcentagem > 0)
                lPorcentagemBaixada = Porcentagem;

            lTamanhoBufferDownload = 4096 * 4;
            Byte[] lBuffer = new Byte[lTamanhoBufferDownload];
            // The response length covers only the remainder, so the existing bytes are added back.
            // For example, 700 bytes sent after 300 on disk gives a total of 1000.
            lTamanhoTotal = lTamanhoTotal + lTamanhoArquivo;

            // One percent of the total in bytes. For 1,000,000 bytes that is 10,000, so one
            // 16,384-byte read is enough to pass it.
            lTamanhoArquivoPorcentagem = (double)lTamanhoTotal * 0.01;

            try
            {
                // The first read happens before the loop, so the loop writes, then reads. A read
                // returning 0 marks the end of the body and ends the loop.
                lBytesRecebidos = lResponseStream.Read(lBuffer, 0, lTamanhoBufferDownload);
            }
            catch (Exception ex)
            {
                FalhaLeituraArquivo(ex, lHttpWebResponse, lFileStream);
                return;
            }
            // The speed clock starts only after the first chunk has arrived.
            DtInicioDownload = System.DateTime.Now;
            QtBytesLidos = 0;
            if (calculaVelocidade == true)
                inicializaThreadVelocidade();

            while (lBytesRecebidos > 0)
            {

                try
                {
                    lFileStream.Write(lBuffer, 0, lBytesRecebidos);
                    //Vai zerando o buffer progressivamente para não dar problemas com Flush durante download de muitos arquivos
                    Array.Clear(lBuffer, 0, lBuffer.Length);

                    lBytesRecebidos = lResponseStream.Read(lBuffer, 0, lTamanhoBufferDownload);
                    // Bytes counted since the last percentage step; it is reset to 0 at each step.
                    lBytesRecuperados = lBytesRecuperados + lBytesRecebidos;
                    //Variavel que guarda os bytes lidos em um segundo
                    QtBytesLidos += lBytesRecebidos;
                    // Receives the size of each read, not a running total, and the final call
                    // receives 0.
                    if (AtualizaTamanhoBaixado != null)
                        AtualizaTamanhoBaixado(lBytesRecebidos);
                    // Advances at most one percent per read, whatever the size of the read.
                    if (lBytesRecuperados > lTamanhoArquivoPorcentagem)
                    {
                        lPorcentagemBaixada++;
                        AtualizaPercentual(lPorcentagemBaixada);
                        lBytesRecuperados = 0;
                    }
                    // Checked after every chunk. The stream and file are closed and the bytes
                    // written so far stay on disk.
                    if (Abortar || Aguardar)
                    {
                        lHttpWebResponse.Close();
                        lFileStream.Close();
                        Status = ABORTADO;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    FalhaLeituraArquivo(ex, lHttpWebResponse, lFileStream);
                    return;
                }
            }
            // Setting BAIXADO also ends the speed loop, and AtualizaVelocidade(0) clears the last
            // speed shown.
            lFileStream.Close();
            lHttpWebResponse.Close();
            Status = BAIXADO;
            AtualizaPercentual(100);
            AtualizaVelocidade(0);
        }

        // A failed read of the file ends the download with an error, closing the response and the file.
        private void FalhaLeituraArquivo(Exception ex, HttpWebResponse aHttpWebResponse, FileStream aFileStream)
        {
            Erro("DLL Internet->Download->Thread->realizaDownload()(Lendo arquivo) :" + ex.Message, 1);
            Erro("Falha ao realizar download do arquivo", 2);
            // Both objects are dereferenced here, so this is only reached after the connection
            // loop has set them.
            aHttpWebResponse.Close();
            aFileStream.Close();
            Status = ERRO;
        }

        private void inicializaThreadVelocidade()
        {
            // Runs the speed loop on its own thread, alongside the download thread.
            Thread t = new Thread(() => CalculaVelocidade());
            t.Start();
        }

        private void CalculaVelocidade()
        {
            // Stops once Abortar or Aguardar is set or Status leaves NAO_BAIXADO, and samples once
            // per second.
            while (!Abortar && !Aguardar && Status == NAO_BAIXADO)
            {
                if (QtBytesLidos > 0)
                {
                    TimeSpan t = System.DateTime.Now - DtInicioDownload;
                    // Average KB/s since DtInicioDownload, because these methods zero QtBytesLidos
                    // only before the copy loop. For example, 5,242,880 bytes after 10 s gives
                    // 5120 / 10 = 512.
                    double velocidade = (QtBytesLidos / 1024f) / t.TotalSeconds;
                    // Speeds under 1 KB/s truncate to 0 and are not reported, so the display keeps
                    // its previous value.
                    if ((int)velocidade > 0)
                        AtualizaVelocidade((int)velocidade);
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Same flow as realizaDownload, with two differences. Retries wait 10 seconds instead of
        /// one, and HTTP protocol errors get long randomized pauses and their own limit of four.
        /// </summary>
        public void realizaDownloadComRetentativa(string as_link, string as_diretorio_arquivo_salvar)
        {
            int lPorcentagemBaixada = 0,
            lBytesRecebidos = 0,
            lTamanhoBufferDownload = 0,
            lQtdeTentativas = 0,
            lQtdeTentativasErroProtocolo = 0;

            long lBytesRecuperados = 0,
                lTamanhoTotal = 0,
                lTamanhoArquivo = 0;

            string lDiretorio = "", lLinkBaixar = "", lentire;
            string lNomerArquivo = "";
            double lTamanhoArquivoPorcentagem = 0;
            lentire = as_diretorio_arquivo_salvar;

            // Same precondition as in realizaDownload: the path must contain a backslash.
            lDiretorio = lentire.Substring(0, lentire.LastIndexOf('\\'));
            lNomerArquivo = lentire.Substring((lentire.LastIndexOf('\\') + 1));
            lLinkBaixar = as_link;

            // Se o arquivo a ser baixado ja existir na maquina, entao ele
            // adiciona uma lista de bytes a partir do lTamanhoArquivo ao invés
            // de criar o arquivo do zero e remontá-lo.
            // Caso o tamanho do arquivo baixado, for igual ao do arquivo no pc, não é feito download


            FileMode fileMode;
            // Existing file: append and resume from its length, optionally skipping work when a
            // HEAD size check matches.
            if (System.IO.File.Exists(as_diretorio_arquivo_salvar))
            {
                fileMode = FileMode.Append;
                FileInfo file = new FileInfo(as_diretorio_arquivo_salvar);
                lTamanhoArquivo = file.Length;

                //Se mandou fazer request do tamanho do arquivo e o tamanho baixado, for igual ao do arquivo no pc, não é feito download
                if (ibFazResquestTamanhoArquivo == true)
                {
                    int tamanhoArquivo = this.getFileSize(as_link);

                    if (lTamanhoArquivo == tamanhoArquivo)
                    {
                        Status = BAIXADO;
                        AtualizaPercentual(100);
                        return;
                    }
                }
            }
            else
            {
                fileMode = FileMode.Create;
                lTamanhoArquivo = 0;
                AtualizaPercentual(0);
                Porcentagem = 0;
            }


            FileStream lFileStream = null;
            HttpWebResponse lHttpWebResponse = null;
            Stream lResponseStream = null;

            // Same connection loop as realizaDownload, with different handling in the catch
            // blocks.
            while (lResponseStream == null)
            {
                try
                {
                    if (ibVerificaAbortarTimeout == true)
                    {
                        if (Abortar == true)
                        {
                            if (lHttpWebResponse != null)
                                lHttpWebResponse.Close();
                            if (lFileStream != null)
                                lFileStream.Close();
                            Status = ABORTADO;
                            return;
                        }
                    }

                    // Every attempt after the first waits ten seconds first, including after a
                    // protocol-error backoff.
                    if (lQtdeTentativas > 0)
                       Thread.Sleep(10000);

                    HttpWebRequest lHttpWebRequest =
                    (HttpWebRequest)HttpWebRequest.Create(lLinkBaixar);

                    if (!string.IsNullOrEmpty(userAgent))
                        lHttpWebRequest.UserAgent = userAgent;

                    //system does not allow start an instance at 0 position if the file is empty
                    //so, we need avoid teh insertion here when filesize == 0 

                    if (lTamanhoArquivo > 0 || ibIgnorarAddRangeTamanhoArquivoZero == false)
                    {
                            lHttpWebRequest.AddRange(lTamanhoArquivo);
                    }

                    if (this.ibTimeoutInfinito == true)
                        lHttpWebRequest.Timeout = -1;
                    else
                        lHttpWebRequest.Timeout = 32000;
                    lHttpWebRequest.Method = this.metodoRequest;
                    if (Proxy != null)
                        lHttpWebRequest.Proxy = Proxy;

                    System.IO.Directory.CreateDirectory(lDiretorio);

                    lFileStream = new FileStream(as_diretorio_arquivo_salvar,
                            fileMode, FileAccess.Write, FileShare.ReadWrite);

                    lHttpWebResponse = (HttpWebResponse)lHttpWebRequest.GetResponse();
                    Erro("DOWNLOAD_INICIADO", 3);
                    lResponseStream = lHttpWebResponse.GetResponseStream();
                    lTamanhoTotal = lHttpWebResponse.ContentLength;
                    this.ilTamanhoTotal = lTamanhoTotal;

                }
                catch (WebException ex)
                {
                    lQtdeTentativas++;
                    if (ex.Status == WebExceptionStatus.ProtocolError)
                    {
                        lQtdeTentativasErroProtocolo++;
                        // Random.Next excludes its upper bound, so the first protocol error waits
                        // 5 to 14 whole minutes, the second 30 to 44 and the third 60 to 74.
                        Random r = new Random();
                        switch (lQtdeTentativasErroProtocolo)
                        {
                            case 1:
                                {
                                    Thread.Sleep(r.Next(5, 15) * 60000);
                                    break;
                                }
                            case 2:
                                {
                                    Thread.Sleep(r.Next(30, 45) * 60000);
                                    break;
                                }
                            case 3:
                                {
                                    Thread.Sleep(r.Next(60, 75) * 60000);
                                    break;
                                }
                            // The fourth protocol error sends the same message as type 4 and type
                            // 2 and ends with ERRO.
                            case 4:
                                {
                                    Erro("Ocorreu um erro durante o download da atualização, favor 'Parar' e 'Iniciar' novamente o Gerenciador de Atualizações.", 4);
                                    Erro("Ocorreu um erro durante o download da atualização, favor 'Parar' e 'Iniciar' novamente o Gerenciador de Atualizações.", 2);
                                    Status = ERRO;
                                    return;
                                }
                            default:
                                Thread.Sleep(10000);
                                break;
                        }
                        // Protocol errors skip the reporting and ten-attempt check below, but they
                        // still raise lQtdeTentativas.
                        continue;
                    }

                    // The first-attempt messages appear only when the first failure is not a
                    // protocol error.
                    if (lQtdeTentativas == 1)
                    {
                        Erro("DLL Internet->Download->Thread->realizaDownload(): Erro WebException " + lQtdeTentativas.ToString() + " tentativa : " + ex.Status.ToString() + " - " + ((int)ex.Status).ToString(), 1);
                        Erro("Ocorrendo falha ao requisitar o endereço de download da atualização. Erro:" + ex.Status.ToString(), 4);
                    }
                    // The ten-attempt limit counts every WebException, including protocol errors
                    // counted earlier.
                    if (lQtdeTentativas == 10)
                    {
                        Erro("A aplicação não conseguiu requisitar o endereço de download da atualização (10 tentativas de requisição). Erro : " + ex.Message, 2);
                        Status = ERRO;
                        return;
                    }

                }
                catch (Exception ex)
                {
                    Erro("DLL Internet->Download->Thread->realizaDownload() :" + ex.Message, 1);
                    Erro("Erro ao requisitar arquivo para download", 2);
                    Status = ERRO;
                    return;
                }
            }
            // Stops with ERRO when the reported remainder equals the bytes already on disk.
            if (lTamanhoTotal == lTamanhoArquivo)
            {
                Erro("O arquivo" + lNomerArquivo.ToString() + "já existe no diretório.", 2);
                Status = ERRO;
                return;
            }

            if (Porcentagem > 0)
                lPorcentagemBaixada = Porcentagem;

            lTamanhoBufferDownload = 4096 * 4;
            Byte[] lBuffer = new Byte[lTamanhoBufferDownload];
            // Rebuilds the whole-file total from remainder plus existing bytes before taking 1% of
            // it.
            lTamanhoTotal = lTamanhoTotal + lTamanhoArquivo;

            lTamanhoArquivoPorcentagem = (double)lTamanhoTotal * 0.01;

            try
            {
                lBytesRecebidos = lResponseStream.Read(lBuffer, 0, lTamanhoBufferDownload);
            }
            catch (Exception ex)
            {
                FalhaLeituraArquivo(ex, lHttpWebResponse, lFileStream);
                return;
            }
            DtInicioDownload = System.DateTime.Now;
            QtBytesLidos = 0;
            if (calculaVelocidade == true)
                inicializaThreadVelocidade();

            // Write, clear, read, count, and check for abort on each chunk, as in realizaDownload.
            while (lBytesRecebidos > 0)
            {

                try
                {
                    lFileStream.Write(lBuffer, 0, lBytesRecebidos);
                    //Vai zerando o buffer progressivamente para não dar problemas com Flush durante download de muitos arquivos
                    Array.Clear(lBuffer, 0, lBuffer.Length);

                    lBytesRecebidos = lResponseStream.Read(lBuffer, 0, lTamanhoBufferDownload);
                    lBytesRecuperados = lBytesRecuperados + lBytesRecebidos;
                    //Variavel que guarda os bytes lidos em um segundo
                    QtBytesLidos += lBytesRecebidos;
                    if (AtualizaTamanhoBaixado != null)
                        AtualizaTamanhoBaixado(lBytesRecebidos);
                    if (lBytesRecuperados > lTamanhoArquivoPorcentagem)
                    {
                        lPorcentagemBaixada++;
                        AtualizaPercentual(lPorcentagemBaixada);
                        lBytesRecuperados = 0;
                    }
                    // Abortar or Aguardar end the transfer with ABORTADO and keep the partial
                    // file.
                    if (Abortar || Aguardar)
                    {
                        lHttpWebResponse.Close();
                        lFileStream.Close();
                        Status = ABORTADO;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    FalhaLeituraArquivo(ex, lHttpWebResponse, lFileStream);
                    return;
                }
            }
            // Normal end: BAIXADO stops the speed thread, and the percentage jumps to 100 whatever
            // step it had reached.
            lFileStream.Close();
            lHttpWebResponse.Close();
            Status = BAIXADO;
            AtualizaPercentual(100);
            AtualizaVelocidade(0);
        }
    }
}
