/*
 * Runs a polling loop that reads a database schedule row and, when a newer desired agent version
 * is pending and the watched user is not connected, downloads that version into a download folder.
 * Each cycle connects if needed and calls ObterStatusAgenda, which may reschedule through
 * ReagendarAtualizacao. When an update is due, the loop marks it in progress, clears the folder,
 * fetches either one release archive or a per-file list, and then writes a final status based on
 * DownloadConcluido. Between cycles it disconnects and waits on the shared
 * CancellationTokenSource. Cancelling that source sets Abortado, which ends the loop and also
 * aborts the Downloader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Internet;
using Microsoft.Win32;

namespace 꽫;

public class AtualizadorAgente
{
    private const string UrlLinkAtualizacao = "https://app01.updates.example/linkAtualizacao.jsp?tipo=2&sistemaVersao=1&versao=";

    public const int MinutosVerificacaoPadrao = 5;
    public const int IntervaloPadrao = 15;
    public const int IntervaloMaximo = 1440;
    public const int StatusPendente = 0;
    public const int StatusConcluido = 1;
    public const int StatusEmAndamento = 2;
    private const string CaminhoArtefatoAgente = "tr/renrator-framework_communication-agent-legacy";
    private const string NomeArquivoRelease = "release.zip";

    /// <summary>
    /// Outcome of the last download attempt, written by BaixarArquivo and BaixarRelease and read by
    /// Verificar to choose between status 1 and status 0.
    /// </summary>
    public bool DownloadConcluido;

    public bool EmExecucao;

    /// <summary>
    /// While true, ObterMinutosVerificacao returns 1. Verificar clears it only after a download
    /// completes.
    /// </summary>
    public bool AtualizacaoForcada;

    /// <summary>
    /// One-shot flag consumed by Aguardar: the next wait returns at once and the flag resets to
    /// false.
    /// </summary>
    public bool PularEspera;

    /// <summary>
    /// Filled by CarregarListaArquivos in per-file mode; release-archive mode never touches it.
    /// </summary>
    public List<global::꽀.ArquivoAtualizacao> Arquivos = new List<global::꽀.ArquivoAtualizacao>();

    public Download Downloader = new Download();

    private MultiConexaoSybase conexao = new MultiConexaoSybase();

    private string configuracao;

    private bool abortado;

    /// <summary>
    /// Cached once by each constructor, so a later change to the registry value only takes effect
    /// on a new instance.
    /// </summary>
    private bool usaPacoteRelease;

    private CancellationTokenSource cancellationTokenSource;

    private const int TipoErro = 2;

    private const int TipoAviso = 4;

    public string Configuracao
    {
        get
        {
            return configuracao;
        }
        set
        {
            configuracao = value;
        }
    }

    /// <summary>
    /// The setter mirrors the value into Downloader.Abortar, so cancelling the loop also stops a
    /// transfer in progress, and a timed-out wait resets both to false.
    /// </summary>
    private bool Abortado
    {
        get
        {
            return abortado;
        }
        set
        {
            abortado = value;
            Downloader.Abortar = value;
        }
    }

    /// <summary>
    /// Replaces the field's default connection with the given one. cts is required, because
    /// Aguardar waits on its token.
    /// </summary>
    public AtualizadorAgente(MultiConexaoSybase surrogate, CancellationTokenSource cts)
    {
        conexao = surrogate;
        cancellationTokenSource = cts;
        usaPacoteRelease = UsaPacoteRelease();
    }

    /// <summary>
    /// Keeps the connection created by the field initializer.
    /// </summary>
    public AtualizadorAgente(CancellationTokenSource cts)
    {
        cancellationTokenSource = cts;
        usaPacoteRelease = UsaPacoteRelease();
    }

    /// <summary>
    /// If a key in the chain is missing, the next chained OpenSubKey call throws and the outer
    /// catch returns the default. If only the last key is missing, the null check returns the
    /// default. If the value is absent, GetValue returns null, ToString throws, and the inner catch
    /// returns the default.
    /// </summary>
    public string ObterUrlAtualizacao()
    {
        string strURLDownload = a.gv.꽩꼚();
        try
        {
            RegistryKey pathBase = Registry.LocalMachine.OpenSubKey(a.gv.꽨()).OpenSubKey(a.gv.꽅()).OpenSubKey(a.gv.꽧());
            if (pathBase != null)
            {
                try
                {
                    strURLDownload = pathBase.GetValue(a.gv.꽩꽹()).ToString();
                }
                catch
                {
                    strURLDownload = a.gv.꽩꼚();
                }
            }
        }
        catch
        {
            strURLDownload = a.gv.꽩꼚();
        }

        return strURLDownload;
    }

    /// <summary>
    /// Uses the same registry lookup as ObterUrlAtualizacao; a missing or non-integer value gives
    /// 5. A forced update overrides any value with 1, so checks repeat every minute until a
    /// download succeeds.
    /// </summary>
    public int ObterMinutosVerificacao()
    {
        int intSegundosVerificacao = 5;
        try
        {
            RegistryKey pathBase = Registry.LocalMachine.OpenSubKey(a.gv.꽨()).OpenSubKey(a.gv.꽅()).OpenSubKey(a.gv.꽧());
            if (pathBase != null)
            {
                try
                {
                    intSegundosVerificacao = int.Parse(pathBase.GetValue(a.gv.꽩꽜()).ToString());
                }
                catch
                {
                    intSegundosVerificacao = 5;
                }
            }
        }
        catch
        {
            intSegundosVerificacao = 5;
        }

        if (AtualizacaoForcada)
        {
            intSegundosVerificacao = 1;
        }

        return intSegundosVerificacao;
    }

    /// <summary>
    /// A missing key returns 15. A present key whose value is missing or not numeric throws and
    /// also returns 15. A parsed number goes through ValidarIntervalo.
    /// </summary>
    public static int ObterIntervaloConfiguracao()
    {
        int result = 15;
        try
        {
            using RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(a.gv.꽰꼲());
            if (registryKey != null)
            {
                return ValidarIntervalo(int.Parse(registryKey.GetValue(a.gv.꽩꽾()).ToString()));
            }

            return result;
        }
        catch
        {
            return 15;
        }
    }

    /// <summary>
    /// Accepts only 1 to 1440. For example, 0 gives 15, 1440 stays 1440 and 1441 gives 15.
    /// </summary>
    public static int ValidarIntervalo(int intervalo)
    {
        if (intervalo <= 0 || intervalo > 1440)
        {
            return 15;
        }

        return intervalo;
    }

    public void Executar()
    {
        Verificar(umaVez: false);
    }

    /// <summary>
    /// estado must be a ThreadNameRegistry, otherwise the cast throws before the loop starts. The
    /// current thread is registered under its name so that log lines can be tied to it.
    /// </summary>
    public void ExecutarThread(object estado)
    {
        int qtidadeServicosStep = global::꽷.ThreadNameRegistry.GetCurrentThreadId();
        ((global::꽷.ThreadNameRegistry)estado).TryRegister(qtidadeServicosStep, Thread.CurrentThread.Name);
        Verificar(umaVez: false);
    }

    /// <summary>
    /// Verificar skips the download while this returns true, so an update never starts while that
    /// user is connected.
    /// </summary>
    private bool UsuarioConectado()
    {
        return ((ConexaoDBODBC)conexao).VerificaUsuarioConectado(a.gv.꼨꽧());
    }

    /// <summary>
    /// With umaVez true, the method runs a single cycle and returns without disconnecting or
    /// waiting, and it also returns at once if connecting fails. Exceptions from the schedule query
    /// are not caught here, so they end the loop, but finally still clears EmExecucao.
    /// </summary>
    public void Verificar(bool umaVez)
    {
        try
        {
            EmExecucao = true;
            while (!this.Abortado)
            {
                // Reconnects only when the connection is closed. On failure it waits one check
                // interval and retries, so no query runs without a connection.
                if (!((ConexaoDBODBC)conexao).IsConexaoAberta())
                {
                    if (!Conectar())
                    {
                        if (umaVez)
                        {
                            return;
                        }

                        this.Aguardar(this.ObterMinutosVerificacao());
                        continue;
                    }
                }

                (bool, string, string, bool) tuple = ObterStatusAgenda();
                bool versaoMaior = tuple.Item1;
                string versaoAtual = tuple.Item2;
                string versaoDesejada = tuple.Item3;
                bool forcarAtualizacao = tuple.Item4;
                // forcarAtualizacao is true only when the schedule status is 0 (pending), so a
                // newer version alone does not start a download.
                if (versaoMaior & forcarAtualizacao)
                {
                    if (!this.UsuarioConectado())
                    {
                        global::꽀.EventLogServico.IncluirLog(a.gv.꽩꾍(), Thread.CurrentThread.Name, a.gv.꽩꼳(), EventLogEntryType.Information.ToString());
                        global::꽀.EventLogServico.IncluirLog(string.Format(a.gv.꽩꼙(), versaoAtual, versaoDesejada, versaoMaior), Thread.CurrentThread.Name, a.gv.꽩꽡(), EventLogEntryType.Information.ToString());
                        global::꽀.EventLogServico.IncluirLog(a.gv.꽩꽽() + versaoDesejada + a.gv.꽩꽘(), Thread.CurrentThread.Name, a.gv.꽩꼝(), EventLogEntryType.Information.ToString(), conexao);
                        // Marks the schedule as in progress (2) before the folder is emptied.
                        // Emptying the folder matters in release mode, because extraction fails if
                        // files already exist.
                        this.AtualizarStatus(2);
                        LimparPastaDownload();
                        CarregarListaArquivos();
                        if (usaPacoteRelease)
                        {
                            this.BaixarRelease(versaoDesejada);
                        }
                        else
                        {
                            this.BaixarArquivos();
                        }

                        if (DownloadConcluido)
                        {
                            this.AtualizarStatus(1);
                            AtualizacaoForcada = false;
                        }
                        else
                        {
                            // On failure, partial files are removed and the status goes back to
                            // pending (0), so a later cycle retries.
                            LimparPastaDownload();
                            this.AtualizarStatus(0);
                        }
                    }
                    else
                    {
                        global::꽀.EventLogServico.IncluirLog(a.gv.꽩꽶(), Thread.CurrentThread.Name, a.gv.꽩꽊(), EventLogEntryType.Information.ToString());
                    }
                }
                else if (versaoMaior && !forcarAtualizacao)
                {
                    global::꽀.EventLogServico.IncluirLog(a.gv.꽩꽲(), Thread.CurrentThread.Name, a.gv.꽩꾇(), EventLogEntryType.Information.ToString());
                }

                if (umaVez)
                {
                    return;
                }

                // Closes the connection so it is not held during the wait; the next iteration
                // reconnects at its top.
                if (((ConexaoDBODBC)conexao).IsConexaoAberta())
                {
                    Desconectar();
                }

                this.Aguardar(this.ObterMinutosVerificacao());
            }
        }
        finally
        {
            EmExecucao = false;
        }
    }

    /// <summary>
    /// Each BaixarArquivo call overwrites DownloadConcluido, so the OR keeps track of failures.
    /// With three files where the second fails, the flag ends false even though the last one
    /// succeeded. With an empty list, the flag keeps its previous value.
    /// </summary>
    private void BaixarArquivos()
    {
        bool houveFalha = false;
        foreach (global::꽀.ArquivoAtualizacao item in Arquivos)
        {
            this.BaixarArquivo(item);
            houveFalha |= !DownloadConcluido;
        }

        if (houveFalha)
        {
            DownloadConcluido = false;
        }
    }

    /// <summary>
    /// Blocks on the async client, which downloads the latest release archive into the download
    /// folder, then extracts that archive into the same folder.
    /// </summary>
    public void BaixarRelease(string urlVersao)
    {
        try
        {
            string text = ObterPastaDownload();
            global::꽀.EventLogServico.IncluirLog(a.gv.꽩꽴() + urlVersao + a.gv.꽩꾕() + text, Thread.CurrentThread.Name, a.gv.꽩꽬(), EventLogEntryType.Information.ToString());
            string parametroDownload = ObterParametroDownload();
            global::꽀.EventLogServico.IncluirLog(a.gv.꽩꽕() + parametroDownload, Thread.CurrentThread.Name, a.gv.꽩꼶(), EventLogEntryType.Information.ToString());
            // Wait wraps a failure in an AggregateException, which is why the catch below also
            // logs the inner exception's message.
            new global::TorreTro.Observability.GitHubApiClient(a.gv.꽩꼟() + urlVersao, parametroDownload, a.gv.꽩꾒(), a.gv.꽩꽞()).BaixarUltimaReleaseAsync(text).Wait();
            global::꽀.EventLogServico.IncluirLog(a.gv.꽩꼧() + text, Thread.CurrentThread.Name, a.gv.꽩꽝(), EventLogEntryType.Information.ToString());
            ZipFile.ExtractToDirectory(Path.Combine(text, a.gv.꽩꽞()), text);
            global::꽀.EventLogServico.IncluirLog(a.gv.꽩꼜(), Thread.CurrentThread.Name, a.gv.꽩꽠(), EventLogEntryType.Information.ToString());
            DownloadConcluido = true;
        }
        catch (Exception ex)
        {
            // Any failure in downloading, extracting or logging ends here and reports the download
            // as not done.
            global::꽀.EventLogServico.IncluirLog(a.gv.꽩꼽() + ex.Message + a.gv.꽩꼡() + ex.InnerException?.Message, Thread.CurrentThread.Name, a.gv.꽩꼯(), EventLogEntryType.Error.ToString());
            DownloadConcluido = false;
        }
    }

    /// <summary>
    /// Registry.GetValue returns null for a missing key and the empty default for a missing value,
    /// so both cases yield an empty string.
    /// </summary>
    private string ObterParametroDownload()
    {
        return Registry.GetValue(a.gv.꾆(), a.gv.꽩꼿(), string.Empty)?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Returns at once in release mode. When the list text equals the value that
    /// ObterListaAtualizacao returns on failure, the current Arquivos are kept rather than cleared.
    /// </summary>
    public void CarregarListaArquivos()
    {
        if (usaPacoteRelease)
        {
            return;
        }

        string strVersao = ObterListaAtualizacao();
        if (!strVersao.Equals(a.gv.꽵()))
        {
            char[] separator = new[] { '\n' };
            // Splits only on '\n', so a '\r' at the end of a line stays part of that line's last
            // field.
            string[] linhas = strVersao.Split(separator);
            Arquivos.Clear();
            int contador = 0;
            foreach (string linha in linhas)
            {
                contador++;
                if (!linha.Equals(a.gv.꽵()))
                {
                    global::꽀.ArquivoAtualizacao item = this.CriarItemArquivo(linha);
                    Arquivos.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Creates the download folder if needed, logging and rethrowing if creation fails. It then
    /// starts the transfer and polls Status every 100 ms while it is 0. Status 1 means success; any
    /// other value marks the item and DownloadConcluido as failed.
    /// </summary>
    public void BaixarArquivo(global::꽀.ArquivoAtualizacao agilizaSwt)
    {
        string text = ObterPastaDownload();
        string text2 = Path.Combine(text, agilizaSwt.Nome());
        if (!Directory.Exists(text))
        {
            global::꽀.EventLogServico.IncluirLog(a.gv.꽩꽔() + text, Thread.CurrentThread.Name, a.gv.꾗(), EventLogEntryType.Information.ToString(), conexao);
            try
            {
                Directory.CreateDirectory(text);
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꽩꽉() + text + a.gv.꽷꼲() + ex.Message, Thread.CurrentThread.Name, a.gv.꽩꼷(), a.gv.꼣(), conexao);
                throw;
            }
        }

        // A proxy with credentials is assigned only when the proxy service is enabled.
        if (global::꽀.DadosProxyServico.UtilizaProxy)
        {
            WebProxy webProxy = new WebProxy(global::꽀.DadosProxyServico.EnderecoProxy, global::꽀.DadosProxyServico.Porta);
            webProxy.Credentials = new NetworkCredential(global::꽀.DadosProxyServico.Usuario, global::꽀.DadosProxyServico.Senha);
            Downloader.Proxy = webProxy;
        }

        Downloader.userAgent = 꽫꽈.꽀();
        global::꽀.EventLogServico.IncluirLog(a.gv.꽩꼼() + agilizaSwt.Nome() + a.gv.꽩꽚() + text2 + a.gv.꼻꽊(), Thread.CurrentThread.Name, a.gv.꽩꼪(), EventLogEntryType.Information.ToString(), conexao);
        Downloader.IniciaDownload(agilizaSwt.Endereco(), text2, AtualizaPercentual, AtualizaVelocidade, TrataErro);
        while (Downloader.Status == 0)
        {
            Thread.Sleep(100);
        }

        if (Downloader.Status == 1)
        {
            agilizaSwt.DefinirBaixado(true);
            DownloadConcluido = true;
            long length = new FileInfo(text2).Length;
            global::꽀.EventLogServico.IncluirLog(a.gv.꽩꽓() + agilizaSwt.Nome() + a.gv.꽩꽨() + FormatarTamanho(length), Thread.CurrentThread.Name, a.gv.꽩꽅(), EventLogEntryType.Information.ToString(), conexao);
        }
        else
        {
            agilizaSwt.DefinirBaixado(false);
            DownloadConcluido = false;
        }

        // Resets the Downloader's state so the next item starts from a clean status.
        Downloader.reiniciaVariaveis();
    }

    /// <summary>
    /// Each threshold selects a divisor. For example, 1536 bytes is below 1048576, so it is divided
    /// by 1024 to give 1.5, then formatted with the shared pattern and culture. Sizes below 1024
    /// are printed as whole bytes in the invariant culture.
    /// </summary>
    private static string FormatarTamanho(long bytes)
    {
        CultureInfo cultura = CultureInfo.GetCultureInfo(a.gv.꽩꽧());
        if (bytes < 1024L)
        {
            return bytes.ToString(CultureInfo.InvariantCulture) + a.gv.꽩꾁();
        }

        if (bytes < 1048576L)
        {
            return (bytes / 1024d).ToString(a.gv.꽩꼭(), cultura) + a.gv.꽩꼛();
        }

        if (bytes < 1073741824L)
        {
            return (bytes / 1048576d).ToString(a.gv.꽩꼭(), cultura) + a.gv.꽩꼸();
        }

        return (bytes / 1073741824d).ToString(a.gv.꽩꼭(), cultura) + a.gv.꽩꾆();
    }

    public void AtualizaPercentual(int percentual)
    {
    }

    public void AtualizaVelocidade(int velocidade)
    {
    }

    /// <summary>
    /// Only types 2 (TipoErro) and 4 (TipoAviso) are logged, each with its own log type; every
    /// other type is ignored.
    /// </summary>
    public void TrataErro(string mensagem, int tipo)
    {
        switch (tipo)
        {
            case 2:
            case 4:
                {
                    string msgType = ((tipo == 2) ? a.gv.꼣() : a.gv.꼢());
                    global::꽀.EventLogServico.IncluirLog(a.gv.꽩꽁() + mensagem, Thread.CurrentThread.Name, a.gv.꽩꽳(), msgType, conexao);
                    break;
                }
        }
    }

    /// <summary>
    /// Each line is '|'-separated and the second field is the download address; for example, a
    /// field ending in "dir/a.dll" gives the name "a.dll". A line without '|' throws
    /// IndexOutOfRangeException, which escapes through CarregarListaArquivos.
    /// </summary>
    public global::꽀.ArquivoAtualizacao CriarItemArquivo(string linha)
    {
        char[] separator = new[] { '|' };
        string[] array = linha.Split(separator);
        global::꽀.ArquivoAtualizacao obj = new global::꽀.ArquivoAtualizacao();
        obj.DefinirEndereco(array[1]);
        obj.DefinirNome(Path.GetFileName(array[1]));
        return obj;
    }

    /// <summary>
    /// Opens the connection only if it was closed, and closes it again afterwards, so the caller's
    /// connection state is unchanged. With no rows, the default value is returned.
    /// </summary>
    public string ObterVersaoSistema()
    {
        string comando = a.gv.꽵();
        string versao = a.gv.꽵();
        comando = global::꽀.SelectsServico.SelectNomeBancoVersao();
        bool conexaoJaAberta = ((ConexaoDBODBC)conexao).IsConexaoAberta();
        if (!conexaoJaAberta)
        {
            this.Conectar();
        }

        ODBCManager oDBCManager = new ODBCManager();
        oDBCManager.CommandModel = comando.ToString();
        oDBCManager.TableName = a.gv.꽩꽛();
        using (DataTable dataTable = conexao.GetDataTable(oDBCManager, false))
        {
            if (dataTable.Rows.Count > 0)
            {
                versao = dataTable.Rows[0][a.gv.꼯()].ToString();
            }
        }

        if (!conexaoJaAberta)
        {
            this.Desconectar();
        }

        return versao;
    }

    /// <summary>
    /// The request address is the registry base URL with the database version appended directly.
    /// The request has a 32-second timeout and uses the same proxy rules as BaixarArquivo. Every
    /// failure is logged and returns the value that CarregarListaArquivos treats as "nothing to
    /// load".
    /// </summary>
    public string ObterListaAtualizacao()
    {
        string result = a.gv.꽵();
        try
        {
            string requestUriString = this.ObterUrlAtualizacao() + this.ObterVersaoSistema();
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(requestUriString);
            httpWebRequest.Timeout = 32000;
            if (global::꽀.DadosProxyServico.UtilizaProxy)
            {
                WebProxy webProxy = new WebProxy(global::꽀.DadosProxyServico.EnderecoProxy, global::꽀.DadosProxyServico.Porta);
                webProxy.Credentials = new NetworkCredential(global::꽀.DadosProxyServico.Usuario, global::꽀.DadosProxyServico.Senha);
                httpWebRequest.Proxy = webProxy;
            }

            httpWebRequest.UserAgent = 꽫꽈.꽀();
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream());
            result = streamReader.ReadToEnd();
            streamReader.Close();
            httpWebResponse.Close();
        }
        catch (WebException ex)
        {
            global::꽀.EventLogServico.IncluirLog(string.Format(a.gv.꽩꽑(), ex.Message, ex.Status), Thread.CurrentThread.Name, a.gv.꽩꽂(), a.gv.꼣(), conexao);
            result = a.gv.꽵();
        }
        catch (Exception ex2)
        {
            global::꽀.EventLogServico.IncluirLog(a.gv.꽩꾄() + ex2.Message, Thread.CurrentThread.Name, a.gv.꽩꽂(), a.gv.꼣(), conexao);
            result = a.gv.꽵();
        }

        return result;
    }

    [Obsolete("Use IsVersaoDesejadaMaiorQueAtual() instead.", true)]
    public bool ExisteNovaVersao()
    {
        string strVersao = ObterListaAtualizacao();
        bool existe;
        try
        {
            if (!strVersao.Equals(a.gv.꽵()))
            {
                char[] separator = new[] { '\n' };
                string[] array = strVersao.Split(separator);
                char[] separator2 = new[] { '|' };
                string[] array2 = array[0].Split(separator2);
                existe = global::꽀.VerificacaoVersao.VersaoDoTexto(array2[0]).CompareTo(global::꽀.VerificacaoVersao.VersaoAssembly()) > 0;
                if (!existe && AtualizacaoForcada)
                {
                    AtualizacaoForcada = false;
                }
            }
            else
            {
                existe = false;
            }
        }
        catch (Exception ex)
        {
            existe = false;
            global::꽀.EventLogServico.IncluirLog(a.gv.꽩꼬() + ex.Message, Thread.CurrentThread.Name, a.gv.꽩꽭(), a.gv.꼣(), conexao);
        }

        return existe;
    }

    /// <summary>
    /// Reads the first schedule row and compares its current and desired versions. If
    /// DeveForcarAtualizacao says to reschedule and ReagendarAtualizacao changes at least one row,
    /// the status is treated as pending (0), so the same cycle downloads. For example, status 1, a
    /// schedule present and the consolidator flag at 1 gives a reschedule, and forcar becomes true.
    /// </summary>
    public (bool, string, string, bool) ObterStatusAgenda()
    {
        int intervalo = ObterIntervaloConfiguracao();
        MultiConexaoSybase conexaoAgenda = conexao;
        ODBCManager oDBCManager = new ODBCManager();
        // The interval is written with the invariant culture, so the digits in the query text
        // never depend on the machine's locale.
        oDBCManager.CommandModel = a.gv.꽩꽱() + intervalo.ToString(CultureInfo.InvariantCulture) + a.gv.꽩꾖();
        oDBCManager.TableName = a.gv.꽩꾎();
        using (DataTable dataTable = conexaoAgenda.GetDataTable(oDBCManager, false))
        {
            if (dataTable.Rows.Count > 0)
            {
                DataRow dataRow = dataTable.Rows[0];
                string stringVersaoAtual = dataRow[a.gv.꽇꼻()].ToString();
                string stringVersaoDesejada = dataRow[a.gv.꽇꽿()].ToString();
                bool desejadaMaiorQueAtual = global::꽀.VerificacaoVersao.VersaoDoTexto(stringVersaoAtual).CompareTo(global::꽀.VerificacaoVersao.VersaoDoTexto(stringVersaoDesejada)) < 0;
                int statusAgenda = Convert.ToInt32(dataRow[a.gv.꽩꾌()]);
                bool semAgenda = dataRow.IsNull(a.gv.꽩꼤());
                bool consolidadorRedeAtivo = Convert.ToInt32(dataRow[a.gv.꽩꽙()]) == 1;
                if (DeveForcarAtualizacao(statusAgenda, semAgenda, consolidadorRedeAtivo, desejadaMaiorQueAtual) && this.ReagendarAtualizacao(semAgenda, intervalo))
                {
                    statusAgenda = 0;
                }

                bool forcarAtualizacao = statusAgenda == 0;
                return new ValueTuple<bool, string, string, bool>(desejadaMaiorQueAtual, stringVersaoAtual, stringVersaoDesejada, forcarAtualizacao);
            }
        }

        // No rows yields false in both flags, so Verificar does nothing in that cycle.
        return new ValueTuple<bool, string, string, bool>(false, string.Empty, string.Empty, false);
    }

    /// <summary>
    /// Recursive delete. Verificar depends on it before every download and after failures.
    /// </summary>
    public void LimparPastaDownload()
    {
        if (Directory.Exists(ObterPastaDownload()))
        {
            Directory.Delete(ObterPastaDownload(), recursive: true);
        }
    }

    public void LimparPastaAtualizacao()
    {
        if (Directory.Exists(ObterPastaBase() + a.gv.꽩꾀()))
        {
            Directory.Delete(ObterPastaBase() + a.gv.꽩꾀(), recursive: true);
        }
    }

    /// <summary>
    /// Starts the updater executable from the base folder in a hidden window, passing the download
    /// folder wrapped in the same delimiter on both sides. It does not wait for that process to
    /// exit, and start errors are only written to the console.
    /// </summary>
    public void IniciarAtualizador()
    {
        string str = a.gv.꽵();
        str = a.gv.꾈꼳() + ObterPastaDownload() + a.gv.꾈꼳();
        Process process = new Process();
        process.StartInfo.FileName = ObterPastaBase() + a.gv.꽩꽺();
        process.StartInfo.Arguments = str;
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.CreateNoWindow = true;
        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        try
        {
            process.Start();
            process.Close();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    /// <summary>
    /// Copies only the top-level files of the update folder over the base folder, overwriting
    /// existing files. If any copy fails it returns false, and files copied before the failure stay
    /// in place.
    /// </summary>
    public bool CopiarArquivosAtualizacao()
    {
        string text = ObterPastaBase() + a.gv.꽩꾀();
        bool copiado = false;
        try
        {
            string[] files = Directory.GetFiles(text);
            foreach (string text2 in files)
            {
                File.Copy(text2, Path.Combine(ObterPastaBase(), Path.GetFileName(text2)), overwrite: true);
            }

            copiado = true;
        }
        catch
        {
            copiado = false;
        }

        return copiado;
    }

    public bool ExistePastaAtualizacao()
    {
        return Directory.Exists(ObterPastaBase() + a.gv.꽩꾀());
    }

    /// <summary>
    /// Built by string concatenation rather than Path.Combine, so the suffix must supply its own
    /// separator.
    /// </summary>
    public string ObterPastaDownload()
    {
        return ObterPastaBase() + a.gv.꽩꼞();
    }

    /// <summary>
    /// When the application directory contains the marker substring, a suffix is appended to it;
    /// otherwise the application directory itself is the base.
    /// </summary>
    public string ObterPastaBase()
    {
        string result = a.gv.꽵();
        if (AppDomain.CurrentDomain.BaseDirectory.Contains(a.gv.꽩꼢()))
        {
            result = AppDomain.CurrentDomain.BaseDirectory + a.gv.꽩꾏();
        }
        else
        {
            result = AppDomain.CurrentDomain.BaseDirectory;
        }

        return result;
    }

    /// <summary>
    /// Returns without waiting when aborted or when PularEspera is set. WaitOne returns true only
    /// if the token is cancelled; Abortado then becomes true, which ends Verificar and aborts the
    /// Downloader.
    /// </summary>
    private void Aguardar(int minutos)
    {
        if (this.Abortado)
        {
            return;
        }

        if (PularEspera)
        {
            PularEspera = false;
            return;
        }

        TimeSpan timeout = TimeSpan.FromMinutes(minutos);
        bool cancelado = cancellationTokenSource.Token.WaitHandle.WaitOne(timeout);
        this.Abortado = cancelado;
    }

    /// <summary>
    /// Any exception is reported as false. IsDataCenter is copied only after a successful connect.
    /// </summary>
    private bool Conectar()
    {
        try
        {
            conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), a.gv.꼨꾗());
            conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private bool Desconectar()
    {
        try
        {
            ((ConexaoDBODBC)conexao).Desconectar();
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Status 2 uses one command text and every other status uses a second one; both receive the
    /// status and a fixed argument of 1. Verificar ignores the boolean result.
    /// </summary>
    private bool AtualizarStatus(int status)
    {
        string commandText = a.gv.꽵();
        try
        {
            if (status == 2)
            {
                commandText = a.gv.꽩꽈();
            }
            else
            {
                commandText = a.gv.꽩꾓();
            }

            ODBCManager oDBCManager = new ODBCManager();
            oDBCManager.CommandModel = commandText.ToString();
            oDBCManager.AddArgumentsValue(a.gv.꽩꾌(), status);
            oDBCManager.AddArgumentsValue(a.gv.꾔(), 1);
            ((ConexaoDBODBC)conexao).ExecuteCommand(oDBCManager, false);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// The command depends on whether a schedule exists; when one does, the interval is
    /// concatenated into both the command and the log text. Returns true only when at least one row
    /// changed; errors are logged and give false.
    /// </summary>
    private bool ReagendarAtualizacao(bool semAgenda, int intervalo)
    {
        try
        {
            string commandText;
            string text;
            if (semAgenda)
            {
                commandText = a.gv.꼠꽀();
                text = a.gv.꼠꽫();
            }
            else
            {
                commandText = a.gv.꼠꼻() + intervalo.ToString(CultureInfo.InvariantCulture) + a.gv.꼠꼨();
                text = a.gv.꼠꽒() + intervalo.ToString(CultureInfo.InvariantCulture) + a.gv.꼠꾈();
            }

            ODBCManager oDBCManager = new ODBCManager();
            oDBCManager.CommandModel = commandText;
            if (((ConexaoDBODBC)conexao).ExecuteCommand(oDBCManager, false) > 0)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽷() + text + a.gv.꼠꽇(), Thread.CurrentThread.Name, a.gv.꼠꽋(), a.gv.꼢());
                return true;
            }
        }
        catch (Exception ex)
        {
            global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽰() + ex.Message, Thread.CurrentThread.Name, a.gv.꼠꾅(), a.gv.꼣());
        }

        return false;
    }

    /// <summary>
    /// With no schedule, it reschedules when the status is not 0 and the version is newer: (1,
    /// true, false, true) gives true, and (0, true, true, true) gives false. With a schedule
    /// present, the version is ignored: (2, false, true, false) gives true, and (1, false, false,
    /// true) gives false.
    /// </summary>
    public static bool DeveForcarAtualizacao(int statusAgenda, bool semAgenda, bool consolidadorRedeAtivo, bool desejadaMaiorQueAtual)
    {
        if (semAgenda)
        {
            return statusAgenda != 0 & desejadaMaiorQueAtual;
        }

        return (statusAgenda == 1 || statusAgenda == 2) & consolidadorRedeAtivo;
    }

    private bool AtualizarVersaoDesejada()
    {
        string commandText = a.gv.꽵();
        string updateStatusQuery = a.gv.꽵();
        commandText = a.gv.꼠꼲();
        this.Conectar();
        bool versaoDesatualizada;
        ODBCManager oDBCManager = new ODBCManager();
        oDBCManager.CommandModel = commandText.ToString();
        oDBCManager.TableName = a.gv.꼠꽿();
        oDBCManager.AddArgumentsValue(a.gv.꾔(), 1);
        using (DataTable dataTable = conexao.GetDataTable(oDBCManager, false))
        {
            string stringVersaoDesejada = dataTable.Rows[0][a.gv.꽇꽿()].ToString();
            versaoDesatualizada = global::꽀.VerificacaoVersao.VersaoAssembly().CompareTo(global::꽀.VerificacaoVersao.VersaoDoTexto(stringVersaoDesejada)) == 1;
        }

        if (!versaoDesatualizada)
        {
            this.Desconectar();
            return true;
        }

        try
        {
            updateStatusQuery = a.gv.꼠꾉() + global::꽀.VerificacaoVersao.VersaoAplicativo() + a.gv.꼠꽄();
            ODBCManager updateManager = new ODBCManager();
            updateManager.CommandModel = updateStatusQuery.ToString();
            updateManager.AddArgumentsValue(a.gv.꽇꽿(), global::꽀.VerificacaoVersao.VersaoAplicativo());
            updateManager.AddArgumentsValue(a.gv.꾔(), 1);
            ((ConexaoDBODBC)conexao).ExecuteCommand(updateManager, false);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Affects only the next call to Aguardar, so a wait that is already running is not cut short.
    /// After that, checks run every minute until a download completes.
    /// </summary>
    public void ForcarAtualizacao()
    {
        AtualizacaoForcada = true;
        PularEspera = true;
    }

    /// <summary>
    /// Compares the registry value's text with the configured value. A missing key makes GetValue
    /// return null, so the comparison fails. Exceptions log a warning and select per-file mode.
    /// </summary>
    public bool UsaPacoteRelease()
    {
        try
        {
            return Registry.GetValue(a.gv.꾆(), a.gv.꽷꼝(), a.gv.꽳())?.ToString() == a.gv.꼛();
        }
        catch (Exception)
        {
            global::꽀.EventLogServico.IncluirLog(a.gv.꼠꼵(), Thread.CurrentThread.Name, a.gv.꼠꾐(), EventLogEntryType.Warning.ToString());
            return false;
        }
    }
}
