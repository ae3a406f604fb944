/*
 * Downloads and starts an application update when the version stored as desired in the database is
 * newer than the running one. Comportamento drives each cycle: it compares versions, reads the
 * download status kept in the first ChatbotVersion row, fetches a newline-separated list of
 * version|URL entries from the update repository, downloads each matching file into a folder under
 * the working directory and, when every file arrives, launches the external updater process and
 * stops the invoking agent and the launcher. The ChatbotVersion row is the shared state, with its
 * download status and RunningUpdate flag written as each stage completes. DefinirLauncher must be
 * called before a cycle reaches the update or resume steps, because both use the launcher.
 */
using System.Collections.Generic;
using System.IO;
using Servicos;
using Internet;
using System;
using System.Management;
using System.Windows.Forms;
using OnvioMessengerCommons.Database.Tables;
using OnvioMessengerCommons.Enums;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;
using DatabaseIntegration;
using InterfaceAtualizacaoAutomatica;
using 싲;

namespace AgenteExecucaoAssistenteVirtual
{
    /// <summary>
    /// Only versoesDownloadadas and the Download object d carry state from one cycle to the next;
    /// everything else is reread from the database or the network on each run.
    /// </summary>
    public class AgenteAtualizacao : Agente
    {
        #region Variaveis internas
        /// <summary>
        /// Set only through DefinirLauncher; it is used to shut down after the updater starts or to
        /// resume when the updater could not be started.
        /// </summary>
        private Launcher LauncherExecucao { get; set; }
        /// <summary>
        /// Result of the last download round: true only when at least one entry was listed and
        /// every entry was downloaded.
        /// </summary>
        private bool sucesso;
        /// <summary>
        /// Entries for the desired version from the last fetched list; cleared only when a
        /// non-empty list comes back, and each entry's FoiDownload is set by ProcessaDownload.
        /// </summary>
        private List<VersoesDLL> versoesDownloadadas = new List<VersoesDLL>();
        /// <summary>
        /// One downloader shared by every file; ProcessaDownload resets it after each file so the
        /// next one starts from a fresh status.
        /// </summary>
        Download d = new Download();
        #endregion

        public AgenteAtualizacao(string id) : base(id) { }

        public void DefinirLauncher(Launcher launcher)
        {
            LauncherExecucao = launcher;
        }

        protected override void Comportamento()
        {
            // Nothing happens unless the desired version is strictly newer; a failed version read
            // also gives false here, so database errors skip the whole cycle.
            if (VerificaVersao())
            {
                // The stored status is compared as an integer: any value other than 2, including
                // the -1 returned on a read failure, takes the download path.
                if (RetornaSituacaoVersaoBaixada() != 2)
                {
                    _logger.Log(Resources.InicioComportamento, Resources.ThreadIniciada);

                    DefineSituacaoVersaoBaixada(ChatbotDownloadVersionStatus.DownloadingNewVersion);
                    // Removes files left by any earlier round so the update folder holds only
                    // files of this round.
                    ExcluirVersoesBaixadas();
                    DownloadVersoes();
                    //Baixa cada uma das dll's da versão.
                    foreach (VersoesDLL item in versoesDownloadadas)
                    {
                        ProcessaDownload(item);
                    }
                    // An empty list counts as failure, because TrueForAll on no entries would
                    // otherwise report success.
                    this.sucesso = versoesDownloadadas.Count > 0 && versoesDownloadadas.TrueForAll(v => v.FoiDownload);

                    if (this.sucesso)
                    {
                        DefineSituacaoVersaoBaixada(ChatbotDownloadVersionStatus.ExistsDownloadVersion);
                        bool atualizacaoStartada = IniciarAtualizacao();

                        // IniciarAtualizacao stops the agent and the launcher only when it
                        // succeeds, so on false the launcher has to be resumed here.
                        if (!atualizacaoStartada)
                        {
                            RetomarExecucao();
                        }
                    }
                    else
                    {
                        // Partial downloads are removed before the status is reset, so no
                        // incomplete file set is left behind.
                        ExcluirVersoesBaixadas();
                        DefineSituacaoVersaoBaixada(ChatbotDownloadVersionStatus.NoDowloadedVersion);
                    }

                }
                else
                {
                    // This branch uses files already downloaded in an earlier cycle and goes
                    // straight to starting the updater.
                    DefineSituacaoVersaoBaixada(ChatbotDownloadVersionStatus.ExistsDownloadVersion);
                    bool _atualizacao = IniciarAtualizacao();

                    if (!_atualizacao)
                        RetomarExecucao();
                }
            }
        }

        /// <summary>
        /// Função que Processa a verificacao com valores do DB.
        /// </summary>
        /// <returns></returns>
        private bool VerificaVersao()
        {
            try
            {
                // A positive CompareTo means the desired version is higher; e.g. desired 2.1.0
                // against running 2.0.5 gives true, while an equal or lower desired version gives
                // false.
                return VersaoDesejada().CompareTo(VersaoAplicacao.Atual) > 0;
            }
            catch (Exception ex)
            {
                // VersaoDesejada rethrows its own errors, so a missing or unparsable desired
                // version ends up here and the method returns false.
                _logger.Log(Resources.ErrorVerificarVersionAtu, Resources.FalhaNoProcessoDeVerificaoDeVerso, ex);
            }
            return false;

        }

        /// <summary>
        /// Retorna as Versões a serem baixadas, com apoio da queryMontagem.
        /// </summary>
        /// <returns></returns>
        private string CarregaVersoesAbaixar()
        {
            string download;
            try
            {

                // The request URL is the repository address followed directly by the query text
                // built from the installed version, with no separator added between them.
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(RetornaURLAcervoAtualizacao() + RetornaQueryDownload());
                // The timeout is in milliseconds, so the request gives up after 32 seconds.
                httpWebRequest.Timeout = 32000;

                // The proxy settings come from Shared and are applied the same way to the file
                // downloads in ProcessaDownload.
                if (Shared.USE_PROXY)
                {
                    // coding proxy server
                    WebProxy proxy = new WebProxy(Shared.HOST_PROXY, Shared.PORTA_PROXY);
                    proxy.Credentials = new NetworkCredential(Shared.USUARIO_PROXY, Shared.SENHA_PROXY);
                    httpWebRequest.Proxy = proxy;
                }

                // GetResponse throws on timeouts and on error status codes, and the catch below
                // turns any of these into Resources.Empty.
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream());
                download = streamReader.ReadToEnd();
                streamReader.Close();
                httpWebResponse.Close();
            }

            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorCarregarVersoesDoWebAtu, Resources.NoCarregarVersoesParaDowload, ex);
                // DownloadVersoes compares against this value to tell that no list was obtained.
                download = Resources.Empty;
            }

            return download;
        }

        /// <summary>
        /// Função que retorna a URL do acervo de atualização
        /// </summary>
        /// <returns></returns>
        private string RetornaURLAcervoAtualizacao()
        {
            // The base address is read from the system properties; when it is null or empty, the
            // default from Resources is used.
            string url = GeneralSystemPropertiesManager.Instance.GetFirstOrDefault(Resources.PropVersionUpdateBaseAddress, false, Resources.Empty);

            if (string.IsNullOrEmpty(url))
                url = Resources.ADMVersaoUpdate;

            // The full address is Resources.UrlToCheck, then the base address, then
            // Resources.AdressComContab, joined without separators.
            url += Resources.AdressComContab;

            return Resources.UrlToCheck + url;
        }

        /// <summary>
        /// Função que monta uma Query para retornar a versão que deve ser acessada a partir de uma versao atual.
        /// </summary>
        /// <returns></returns>
        private string RetornaQueryDownload()
        {
            string s = Resources.Empty;
            try
            {
				// Any failure while reading the row or its fields leaves the query as
				// Resources.Empty, so the list is then requested from the repository address
				// alone.
				GeneralSystemProperties gsp = QueryExtensions.GetFirstOrDefault<GeneralSystemProperties>(Conexao.GeneralSystemProperties);
				// The two filter strings are removed from the version text, and the minor release
				// is appended through the MinorReleaseFilter format.
				s = gsp.ContabilVersion.Replace(Resources.VersionFilterOld, Resources.Empty).Replace(Resources.VersionFilterNew,Resources.Empty)
					+ string.Format(Resources.MinorReleaseFilter, gsp.ContabilMinorRelease);
            }
            catch(Exception ex) {
                _logger.Log(Resources.ErrorBuildQueryDownloadSAT, Resources.NoCarregarQueryParaDowload, ex);
            }

			return s;
        }

        /// <summary>
        /// Método que Altera  situacao da versao atual do Acervo no DB
        /// </summary>
        private bool DefineSituacaoVersaoBaixada(ChatbotDownloadVersionStatus status)
        {
            try
            {
                // Read-modify-write of the first ChatbotVersion row, so the other fields of that
                // row are kept as stored.
                ChatbotVersion actualVersionObj = QueryExtensions.GetFirstOrDefault<ChatbotVersion>(Conexao.ChatbotVersions);
                actualVersionObj.NewDownloadedVersionAvailable = status;
                Conexao.ChatbotVersions.InsertOrUpdate(actualVersionObj);
                return true;
            }
            catch (Exception ex)
            {
                // Callers ignore the returned flag, so a failed write is only logged.
                _logger.Log(Resources.ErrorDefineSituacaoVersaoBaixada, Resources.FalhaAoDefinirSituacaoList, ex);
                return false;
            }
        }

        /// <summary>
        /// Método que obtem o status de um downstream
        /// </summary>
        /// <returns></returns>
        private int RetornaSituacaoVersaoBaixada()
        {
            try
            {
                // Returns the enum's numeric value so that Comportamento can compare it with 2.
                return (int)QueryExtensions.GetFirstOrDefault<ChatbotVersion>(Conexao.ChatbotVersions).NewDownloadedVersionAvailable;
            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorRetornaSituacaoVersaoBaixada, Resources.FalhaAoObterSituacaoList, ex);
                // -1 signals a read failure; Comportamento treats it like any status other than 2
                // and downloads again.
                return -1;
            }
        }

        /// <summary>
        /// Exclui o diretório de atualização, com todas as dlls e suporteAtualiza ja atualizados com uma nova versão baixada.
        /// </summary>
        private void ExcluirVersoesBaixadas()
        {
            try
            {
                // Deletes the update folder recursively; errors such as locked files are only
                // logged and the round continues.
                if (Directory.Exists(AcervoUpdate()))
                    Directory.Delete(AcervoUpdate(), true);
            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorExcluirVersoes, Resources.FalhaAoExcluirVersoesList, ex);
            }
        }

        private string DiretorioAtual()
        {
            // All update paths are relative to the process working directory, not to the
            // executable's folder.
            return Directory.GetCurrentDirectory();
        }

        private string AcervoUpdate()
        {
            return Path.Combine(DiretorioAtual(), Resources.PastaAcervoUpdate);
        }

        /// <summary>
        /// Método que carrega a lista de versões a serem baixadas
        /// </summary>
        /// <returns></returns>
        private void DownloadVersoes()
        {
            try
            {
                //Nesse Momento pega a lista de versões Disponiveis.
                string versoes = CarregaVersoesAbaixar();

                // When the list could not be loaded, versoesDownloadadas is neither cleared nor
                // refilled.
                if (!versoes.Equals(Resources.Empty))
                {
                    char[] sep = { '\n' }; //Aqui seleciona o caracter que separador das versões.

                    // Each line is expected as version|URL; blank lines are skipped below.
                    string[] tmp = versoes.Split(sep); //Separando cada versão da lista em uma posição desse vetor.

                    versoesDownloadadas.Clear();

                    foreach (string dll in tmp)
                    {
                        _logger.Log(Resources.VersoesAtu, Resources.ListaQueVaiSerProcessada + dll);

                        if (!dll.Equals(Resources.Empty))
                        {
                            //Para cada versão de atualização disponível, será preparado o download de cada arquivo da versão.
                            VersoesDLL vDLL = RetornaNomeDLL(dll);

                            //Mas aqui, só baixa se a versão consultada for a mesma que a necessária.
                            if (vDLL.Versao.CompareTo(VersaoDesejada()) == 0)
                                versoesDownloadadas.Add(vDLL);
                        }
                    }
                }

                // This only logs the empty result; Comportamento then sees an empty list and
                // treats the round as failed.
                if (versoesDownloadadas.Count <= 0)
                    _logger.Log(Resources.DownloadVersoesAtu, string.Format(Resources.ListaDeVersoesZerada, VersaoDesejada()));

            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorDownloadVersoesAtu, Resources.FalhaAoBaixarVersoes, ex);
            }
        }

        /// <summary>
        /// Objeto que contem as informações da versão a ser baixada
        /// </summary>
        /// <param name="dll"></param>
        /// <returns></returns>
        private VersoesDLL RetornaNomeDLL(string dll)
        {
            // The entry is returned even when parsing fails, with the fields that were not reached
            // left null.
            VersoesDLL vDLL = new VersoesDLL();
            try
            {
                char[] separator = { '|' };
                string[] dlls = dll.Split(separator);
                vDLL.URL = dlls[1];
                vDLL.Arquivo = Path.GetFileName(dlls[1]);
                vDLL.Versao = Version.Parse(dlls[0]);
            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorRetornaNomeDLL, Resources.FalhanaExtracaoDosDadosVersoesSeparadas, ex);
            }
            return vDLL;
        }

        /// <summary>
        /// Processa o Download do arquivo que esta na URL.
        /// </summary>
        /// <param name="vDLL"></param>
        private void ProcessaDownload(VersoesDLL vDLL)
        {
            try
            {
                string localArmazena = Resources.Empty;
                // Creates the update folder for the first file, since ExcluirVersoesBaixadas
                // removed it at the start of the round.
                if (!Directory.Exists(AcervoUpdate()))
                    Directory.CreateDirectory(AcervoUpdate());

                // Resources.SeparatorDir joins the folder and the file name taken from the URL.
                localArmazena = AcervoUpdate() + Resources.SeparatorDir + vDLL.Arquivo;

                //Se o arquivo existe então excluir e baixa o arquivo novo
                if (File.Exists(localArmazena))
                    File.Delete(localArmazena);

                // The proxy is set on the shared downloader, so it stays in place for later files;
                // when proxy use is off, d keeps whatever proxy it already had.
                if (Shared.USE_PROXY)
                {
                    WebProxy proxy = new WebProxy(Shared.HOST_PROXY, Shared.PORTA_PROXY);
                    proxy.Credentials = new NetworkCredential(Shared.USUARIO_PROXY, Shared.SENHA_PROXY);
                    d.Proxy = proxy;
                }

                _logger.Log(Resources.ProcessaDownloadAtu, Resources.BaixarArquivoDaURL + vDLL.URL);
                //Processo de download do arquivo.
                d.IniciaDownload(vDLL.URL, localArmazena, UpdateConsoleProgress, UpdateConsoleVelocity, ErrorToStr_);

                // Polls every 100 ms until the downloader's status leaves Executando; the agent
                // thread is blocked meanwhile and no time limit applies here.
                while (d.Status == Download.downLoadStatus.Executando)
                {
                    System.Threading.Thread.Sleep(100);
                }

                // Only Terminou counts as success; any other end status marks the entry as not
                // downloaded, which makes the whole round fail.
                if (d.Status == Download.downLoadStatus.Terminou)
                {
                    _logger.Log(Resources.DownloadFinish, Resources.DownloadFinalizado);
                    vDLL.FoiDownload = true;
                }
                else
                {
                    _logger.Log(Resources.DownloadNotFinish, Resources.FalhaNoProcessoDeDownload);
                    vDLL.FoiDownload = false;
                }

                // Resets the shared downloader so the next file does not start from this file's
                // end status.
                d.reiniciaVariaveis();
            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorProcessaDownload, Resources.FalhaNoProcessoDeDownload, ex);
                vDLL.FoiDownload = false;
            }
        }

        /// <summary>
        /// Callback para atualizar o progresso do download
        /// </summary>
        /// <param name="p"></param>
        public void UpdateConsoleProgress(int p)
        {

        }

        /// <summary>
        /// Callback para atualizar a velocidade do download
        /// </summary>
        /// <param name="p"></param>
        public void UpdateConsoleVelocity(int p)
        {

        }

        /// <summary>
        /// Callback para caso ocorra erros
        /// </summary>
        /// <param name="erro"></param>
        /// <param name="id"></param>
        public void ErrorToStr_(string erro, int id)
        {

        }

        /// <summary>
        /// Método que inicia o processo de atualizacao.
        /// </summary>
        /// <returns></returns>
        private bool IniciarAtualizacao()
        {
            try
            {
                _logger.Log(Resources.IniciarAtualizacao, Resources.StartandoSuporteAtualiza);
                // Flags the update as running in the ChatbotVersion row before the updater process
                // is started.
                ChatbotVersion actualVersionObj = QueryExtensions.GetFirstOrDefault<ChatbotVersion>(Conexao.ChatbotVersions);
                actualVersionObj.RunningUpdate = ChatbotYesNo.Yes;
                Conexao.ChatbotVersions.InsertOrUpdate(actualVersionObj);
                // Throws if the process cannot be started, which sends control to the catch so the
                // caller resumes the launcher.
                InvocaAplicativoAtualiza();
                // The status is reset after the updater has been launched, so the stored status no
                // longer reports a ready download.
                DefineSituacaoVersaoBaixada(ChatbotDownloadVersionStatus.NoDowloadedVersion);
                FinalizarAgente();
                return true;
            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorStartestAtu, Resources.FalhaAoStartar, ex);
                return false;
            }
        }

        private void FinalizarAgente()
        {
            _logger.Log(Resources.FinalizarAgenteAtu, Resources.FinalizaAgenteAtualizacaoStartaria);
            PararAgenteInvocador(false);
            // Throws NullReferenceException if DefinirLauncher was never called;
            // IniciarAtualizacao catches it and reports failure.
            LauncherExecucao.Encerrar();
        }

        private void RetomarExecucao()
        {
            _logger.Log(Resources.RetomarExecucaoAtu, Resources.RetomandoExecucao);
            // Has the same launcher precondition as FinalizarAgente, but nothing in this class
            // catches the exception here.
            LauncherExecucao.Retomar();
        }

        /// <summary>
        /// Função que retorna a versao configurada a ser atualizada.
        /// </summary>
        /// <returns></returns>
        private Version VersaoDesejada()
        {
            try
            {
                // Parses DesiredVersion from the first ChatbotVersion row on every call; a null or
                // badly formatted value throws, and the exception is rethrown after logging.
                return Version.Parse(QueryExtensions.GetFirstOrDefault<ChatbotVersion>(Conexao.ChatbotVersions).DesiredVersion);
            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorVersaoDesejada, Resources.MassageError, ex);
                throw;
            }

        }

        protected override void Caminho()
        {
        }

        protected override void Setup()
        {
            // Sets the agent's time limit value through the base class and turns on informational
            // logging.
            SetTempoMaximo(60);
            InfoLog = true;
        }

        /// <summary>
        /// Função que retorna os argumentos de linha de comando para o aplicativo de atualização.
        /// </summary>
        /// <returns></returns>
        private string RetornaDadosRegedit()
        {
            // Seven name/value pairs are passed to the updater: the working directory, the updater
            // executable path inside the update folder, this app domain's friendly name, the
            // current process name and fixed values from Resources.
            List<Parametro> d = new List<Parametro>();

            string current = DiretorioAtual();

            d.Add(new Parametro(Resources.REGEDIT0, Resources.ValorParametroPadrao));
            d.Add(new Parametro(Resources.REGEDIT1, current));
            d.Add(new Parametro(Resources.REGEDIT2, Resources.ValorParametroPadrao));
            d.Add(new Parametro(Resources.REGEDIT3, Path.Combine(AcervoUpdate(), Resources.SuporteAtualizaEXE)));
            d.Add(new Parametro(Resources.REGEDIT4, AppDomain.CurrentDomain.FriendlyName));
            d.Add(new Parametro(Resources.REGEDIT5, Resources.VersaoParametro));
            d.Add(new Parametro(Resources.REGEDIT6, Process.GetCurrentProcess().ProcessName));

            string linha = Resources.Empty;

            foreach (var item in d)
            {
                // Values that contain Resources.TemENTER are wrapped in Resources.ABREASPAD on
                // both sides; other values are used as they are.
                string str = (!item.Valor.Contains(Resources.TemENTER)) ? item.Valor : Resources.ABREASPAD + item.Valor + Resources.ABREASPAD;
                // Each pair is appended with the Resources delimiters around its name and value,
                // which builds one argument string in list order.
                linha += Resources.MyABREAPS + item.Nome + Resources.MyASPAXAPCX + str + Resources.MyASPAD;
            }

            return linha;
        }

        public void InvocaAplicativoAtualiza()
        {
            string argumentos = RetornaDadosRegedit();

            ProcessStartInfo startInfo = new ProcessStartInfo();
            // The path is built by plain concatenation, so Resources.CaminhoSuporteAtualiza must
            // carry its own leading separator to point inside the working directory.
            startInfo.FileName = DiretorioAtual() + Resources.CaminhoSuporteAtualiza;
            startInfo.Arguments = argumentos;
            // Redirecting the streams requires UseShellExecute to be false, and CreateNoWindow
            // keeps the updater from opening a console window.
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            try
            {
                Process process = new Process();
                process.StartInfo = startInfo;
                process.Start();

                // The method returns right after Start; this task owns the Process object and
                // disposes of it once the updater exits.
                Task.Run(() =>
                {
                    using (process)
                    {
                        // Standard error is drained asynchronously while standard output is read
                        // to the end, so neither pipe can fill up and block the child while the
                        // other is being read.
                        var erroTask = process.StandardError.ReadToEndAsync();
                        string saida = process.StandardOutput.ReadToEnd();
                        string erro = erroTask.Result;

                        process.WaitForExit();

                        // The updater's output goes only to this process's console, not to the
                        // logger.
                        Console.WriteLine(Resources.SaidaSuporteAtualiza + saida);

                        if (!string.IsNullOrEmpty(erro))
                            Console.WriteLine(Resources.ErroSuporteAtualiza + erro);
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Rethrown so that IniciarAtualizacao sees the failed start and returns false.
                throw;
            }
        }

        /// <summary>
        /// Holds one entry per listed file of the desired version; FoiDownload starts false and is
        /// set by ProcessaDownload.
        /// </summary>
        private class VersoesDLL
        {
            public string Arquivo { get; set; }

            public string URL { get; set; }

            public bool FoiDownload { get; set; }

            public Version Versao { get; set; }
        }
    }
}
