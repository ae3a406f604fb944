using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using ConexoesDBODBC;
using Internet;
using System.Data;
using System.Threading;
using System.Net;
using atendimento.AtendimentoOnvio.API;

namespace atendimento
{
    /// <summary>
    /// Checks for new agent versions in the background and downloads the files into DownloadAgente,
    /// recording the state in GEVERSAO_AGENTE.
    /// </summary>
    public class ThreadDownload
    {
        private const string URL_LISTA_ARQUIVOS_DOWNLOADS_OFICIAL = "http://app01.atualizacoes.example/linkAtualizacao.jsp?tipo=2&sistemaVersao=1&versao=";
        public const int MINUTOS_AGUARDAR = 60;
        /// <summary>
        /// Values written to EXISTE_VERSAO_NOVA_BAIXADA by setNovaVersaoBaixada.
        /// </summary>
        public const int NAO_EXISTE_VERSAO_BAIXADA = 0;
        public const int EXISTE_VERSAO_BAIXADA = 1;
        public const int BAIXANDO_NOVA_VERSAO = 2;

        public List<DadosArquivoDownload> listaArquivosDownload = new List<DadosArquivoDownload>();
        public Internet.Download InternetDownload = new Internet.Download();
        private MultiConexaoSybase iConexao = new MultiConexaoSybase();

        public bool ibBaixadoComSucesso;
        public bool ibThreadIniciada;
        public bool ibVerificarVersaoAposAtualizacaoBanco;
        public bool ibVerificarAgora;

        public string VersaoContabil { get; set; }

        private bool parar;
        public bool ibParar
        {
            get { return parar; }
            set
            {
                parar = value;
                // Also aborts a download in progress, not only the wait loop.
                InternetDownload.Abortar = value;
            }
        }

        /// <summary>
        /// Função que obtém do registro a URL de download de novas versões do Agente de Comunicação.
        /// Caso não esteja setado no registro então utiliza a URL oficial
        /// </summary>
        /// <returns></returns>
        public string getURLDownload()
        {
            string lsurlretorno = URL_LISTA_ARQUIVOS_DOWNLOADS_OFICIAL;

            try
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Domínio Sistemas Ltda.").OpenSubKey("DorleVex");

                if (rk != null)
                {
                    try
                    {
                        lsurlretorno = rk.GetValue("url_autoupdate").ToString();
                    }
                    catch
                    {
                        lsurlretorno = URL_LISTA_ARQUIVOS_DOWNLOADS_OFICIAL;
                    }                    
                }
            }
            catch
            {
                lsurlretorno = URL_LISTA_ARQUIVOS_DOWNLOADS_OFICIAL;
            }
            return lsurlretorno;
        }

        /// <summary>
        /// Função que obtém do registro o tempo entre verificações de novas atualizações do Agente de Comunicação.
        /// Caso não esteja setado no registro então utiliza o MINUTOS_AGUARDAR para setar a variável de tempo.
        /// </summary>
        /// <returns></returns>
        public int getMinutosAguardar()
        {
            int lstempoaguardar = MINUTOS_AGUARDAR;

            try
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Domínio Sistemas Ltda.").OpenSubKey("DorleVex");

                if (rk != null)
                {
                    try
                    {
                        lstempoaguardar = int.Parse(rk.GetValue("min_aguardar_autoupdate").ToString());
                    }
                    catch
                    {
                        lstempoaguardar = MINUTOS_AGUARDAR;
                    }
                }
            }
            catch
            {
                lstempoaguardar = MINUTOS_AGUARDAR;
            }

            // After a database update the interval drops to 1 minute until a check finds no newer
            // version or a download succeeds.
            if (ibVerificarVersaoAposAtualizacaoBanco)
            {
                lstempoaguardar = 1;
            }

            return lstempoaguardar;
        }

        /// <summary>
        /// Função que baixas as novas versões do Agente de Comunicação em uma thread em background.
        /// </summary>
        public void processoThread()
        {
            ibThreadIniciada = true;

            while (!ibParar)
            {
                if (existeVersaoBaixar())
                {
                    // Seta que está baixando a nova versão do Agente de Comunicação
                    conectarBanco();
                    // Marked as downloading before the old files are deleted, so the database does
                    // not report a complete download while the folder is being replaced.
                    setNovaVersaoBaixada(BAIXANDO_NOVA_VERSAO);
                    desconectarBanco();

                    deletaArquivosDownload();

                    // Requests the list again, separately from the request made by
                    // existeVersaoBaixar.
                    preencheListaArquivosDownload();

                    bool lbTodosBaixados = true;
                    foreach (DadosArquivoDownload loDadosArquivo in listaArquivosDownload)
                    {
                        realizaDownloadArquivo(loDadosArquivo);
                        // ibBaixadoComSucesso only holds the last file's result. This AND keeps
                        // the failure of any earlier file.
                        lbTodosBaixados = lbTodosBaixados && ibBaixadoComSucesso;
                    }
                    // With an empty list the result is whatever was left from the previous cycle.
                    ibBaixadoComSucesso = ibBaixadoComSucesso && lbTodosBaixados;

                    if (ibBaixadoComSucesso)
                    {
                        conectarBanco();

                        // Seta que existe uma nova versão baixada com sucesso
                        setNovaVersaoBaixada(EXISTE_VERSAO_BAIXADA);

                        desconectarBanco();

                        ibVerificarVersaoAposAtualizacaoBanco = false;
                    }
                    else
                    {
                        // Partial files are removed before reporting that no downloaded version
                        // exists.
                        deletaArquivosDownload();

                        // Seta que não existe mais uma versão baixada com sucesso ou que nunca baixou uma nova versão ainda
                        conectarBanco();
                        setNovaVersaoBaixada(NAO_EXISTE_VERSAO_BAIXADA);
                        desconectarBanco();
                    }
                }

                // Aguarda o tempo determinado para próxima requisição de nova versão
                aguardar(getMinutosAguardar());
            }

            ibThreadIniciada = false;
        }

        /// <summary>
        /// Função que realiza a requisição da atualização e a seta na list de arquivos
        /// </summary>
        public void preencheListaArquivosDownload()
        {
            string lrst = "";
            DadosArquivoDownload loDadosArquivo;

            lrst = requisicaoLinkSGD();

            // On an empty response, which also follows a failed request, the previous list is
            // kept.
            if (!(lrst.Equals("")))
            {
                char[] lsdelim = { '\n' };
                string[] larrlinks = lrst.Split(lsdelim);

                listaArquivosDownload.Clear();

                int liContador = 0;
                foreach (string lslinha in larrlinks)
                {
                    liContador++;

                    if (!lslinha.Equals(""))
                    {
                        loDadosArquivo = parseaLinhaArquivo(lslinha);
                        listaArquivosDownload.Add(loDadosArquivo);
                    }
                }
            }
        }
        /// <summary>
        /// Função que realiza o download de um arquivo especifico
        /// </summary>
        /// <param name="aDadosArquivoDownload">DadosArquivoDownload que deseja realizar o download</param>
        public void realizaDownloadArquivo(DadosArquivoDownload aDadosArquivoDownload)
        {            
            string lsretorno = "";
            // getDiretorioAgente may end in "..", so the path can hold a relative step.
            lsretorno = getDiretorioPastaDownloads() + "\\" + aDadosArquivoDownload.NomeArquivo;

            // Tratamentos de proxy
            if (DadosProxy.ibUtilizaProxy)
            {
                WebProxy proxy = new WebProxy(DadosProxy.isEnderecoProxy,DadosProxy.iiPorta);
                proxy.Credentials = new NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
                InternetDownload.Proxy = proxy;
            }

            // Inicia o download do arquivo
            InternetDownload.IniciaDownload(aDadosArquivoDownload.Link, lsretorno, atualizaPorcentagemDownload, atualizaVelocidadeDownload, mensagemErroLogMensagem);

            // Aguarda enquanto o download está em andamento
            while (InternetDownload.Status == 0)
            {
                Thread.Sleep(100);
            }

            // Download concluído
            if (InternetDownload.Status == 1)
            {
                aDadosArquivoDownload.Baixado = true;

                // Seta variavel geral que baixou tudo com êxito
                ibBaixadoComSucesso = true;
            }
            else
            {
                aDadosArquivoDownload.Baixado = false;

                // Seta variavel geral que baixou tudo com êxito
                ibBaixadoComSucesso = false;
            }

            // Must be reset before the next file, because the loop above polls Status.
            InternetDownload.reiniciaVariaveis();
        }
            
        /// <summary>
        /// CallBack que é chamado toda vez que o download atualiza a porcentagem de download que está.
        /// </summary>
        /// <param name="ai_porcentagem">Porcetagem de download atual</param>
        public void atualizaPorcentagemDownload(int ai_porcentagem)
        {
        }

        /// <summary>
        /// CallBack que é chamado toda vez que o download atualiza a velocidade de download atual.
        /// </summary>
        /// <param name="ai_velocidade">Velocidade em bytes atual</param>
        public void atualizaVelocidadeDownload(int ai_velocidade)
        {
        }

        /// <summary>
        /// CallBack que é chamado toda vez que existe alguma falha no download de algum arquivo.
        /// </summary>
        /// <param name="as_mensagem_log">Mensagem de falha</param>
        /// <param name="ai_tipo">1 significa que é erro, 2 apenas resposta</param>
        public void mensagemErroLogMensagem(string as_mensagem_log, int ai_tipo)
        {         
        }

        /// <summary>
        /// Passa uma linha e caso a mesma esteja no formato correto de uma linha de arquivo para download então preenche e retorna o DadosArquivoDownload
        /// </summary>
        /// <param name="as_arquivo">Linha passada em string</param>
        /// <returns>DadosArquivoDownload com dados do arquivo.</returns>
        public DadosArquivoDownload parseaLinhaArquivo(string as_arquivo)
        {
            DadosArquivoDownload loDadosArquivo;
            char[] lsdelim = { '|' };

            string[] larrargumentos = as_arquivo.Split(lsdelim);
            loDadosArquivo = new DadosArquivoDownload();
            loDadosArquivo.Link = larrargumentos[1];

            // Busca o nome e codigo no Link
            loDadosArquivo.NomeArquivo = Path.GetFileName(larrargumentos[1]);

            return loDadosArquivo;
        }

        /// <summary>
        /// Realiza a leitura da versao contábil no banco.
        /// </summary>
        /// <returns></returns>
        public string getVersaoContabil()
        {
            string lssql = "";
            string lsretorno = "";

            lssql = Selects.getSelectVersaoContabil();

            // Opens and closes its own connection. Returns empty when there is no row, which
            // leaves the download URL ending in "versao=".
            conectarBanco();

            using (DataTable llsis = iConexao.getDadosSelect(lssql, "VERSAO_CONTABIL_AUTOUPDATE"))
            {
                if (llsis.Rows.Count > 0)
                {
                    lsretorno = llsis.Rows[0]["versao_contabil"].ToString();
                }
            }

            desconectarBanco();

            return lsretorno;
        }

        /// <summary>
        /// Realiza a requisição da lista de arquivos de download da nova versão.
        /// </summary>
        /// <returns></returns>
        public string requisicaoLinkSGD()
        {
            string lsretorno = "";

            try
            {
                HttpWebRequest loHWR = (HttpWebRequest)WebRequest.Create(getURLDownload() + getVersaoContabil());
                // 32000 ms = 32 seconds.
                loHWR.Timeout = 32000;

                // Tratamentos de proxy
                if (DadosProxy.ibUtilizaProxy)
                {
                    WebProxy proxy = new WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
                    proxy.Credentials = new NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
                    loHWR.Proxy = proxy;
                }

                HttpWebResponse loHWRESP = (HttpWebResponse)loHWR.GetResponse();
                StreamReader loReader = new StreamReader(loHWRESP.GetResponseStream());

                lsretorno = loReader.ReadToEnd();

                loReader.Close();
                loHWRESP.Close();
            }
            catch(Exception e)
            {
                ControleEventLog.of_incluir_log("Erro ao realizar requisição de nova versão do Agente de Comunicação: " + e.Message, "Erro");
                // An empty result is read by the callers as "no new version".
                lsretorno = "";
            }

            return lsretorno;
        }

        /// <summary>
        /// Retorna falso caso não exista nova atualização a ser baixada caso tenha nova versão no sgd retorna true
        /// </summary>
        /// <returns></returns>
        public bool existeVersaoBaixar()
        {
            string lrst;
            bool lbretorno;
            string lsversaosistema = "";

            lrst = requisicaoLinkSGD();

            try
            {
                if (!(lrst.Equals("")))
                {
                    char[] lsdelim = { '\n' };
                    string[] larrlinks = lrst.Split(lsdelim);

                    // Only the first line decides. A newer version than 9.21 means there is
                    // something to download.
                    string[] arr = larrlinks[0].Split('|');
                    lsversaosistema = arr[0];

                    lbretorno = ControleVersao.comparaVersao(lsversaosistema, "9.21") > 0;

                    // No newer version, so the check after the database update is over and the
                    // normal interval returns.
                    if (!lbretorno && ibVerificarVersaoAposAtualizacaoBanco)
                    {
                        ibVerificarVersaoAposAtualizacaoBanco = false;
                    }
                }
                else
                {
                    lbretorno = false;
                }
            }
            catch(Exception e)
            {
                lbretorno = false;
                ControleEventLog.of_incluir_log("Erro ao comparar nova versão de download do Agente de Comunicação: " + e.Message, "Erro");
            }

            return lbretorno;
        }

        /// <summary>
        /// Realiza a exclusão dos arquivos do diretório DownloadAgente.
        /// </summary>
        public void deletaArquivosDownload()
        {
            if (System.IO.Directory.Exists(getDiretorioPastaDownloads()))
            {
                // Recursive delete of the whole folder, not only its files.
                System.IO.Directory.Delete(getDiretorioPastaDownloads(), true);
            }
        }

        /// <summary>
        /// Realiza a exclusão do diretório tmp do agente.
        /// </summary>
        public void deletaDirTMPAppSubstituirArquivos()
        {
            if (System.IO.Directory.Exists(getDiretorioAgente() + @"\tmp"))
            {
                System.IO.Directory.Delete(getDiretorioAgente() + @"\tmp", true);
            }
        }

        /// <summary>
        /// Chama o processo que copia os arquivos de download que estão na pasta de downloads para o diretorio oficial.
        /// </summary>
        public void chamaAplicativoSubstituirArquivos()
        {
            string args = "";

            // AtualizaArquivosAgente.exe takes the download folder base64-encoded (UTF-8).
            args = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(getDiretorioPastaDownloads()));

            Process meuProcesso = new Process();
            meuProcesso.StartInfo.FileName = getDiretorioAgente() + "\\AtualizaArquivosAgente.exe";
            meuProcesso.StartInfo.Arguments = args;
            meuProcesso.StartInfo.UseShellExecute = false;
            meuProcesso.StartInfo.CreateNoWindow = true;
            meuProcesso.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            try
            {
                meuProcesso.Start();
                // Close frees this handle without waiting for the process or stopping it, so the
                // copy goes on after this method returns.
                meuProcesso.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public bool copiaAplicativoSubstituirArquivosNovo()
        {

            string sourceDirectory = getDiretorioAgente() + @"\tmp";
            bool lbRetorno = false;

            try
            {
                // Top-level files only, overwriting existing ones. A failure midway returns false
                // with some files already copied.
                foreach (string newPath in Directory.GetFiles(sourceDirectory))
                {
                    File.Copy(newPath, Path.Combine(getDiretorioAgente(), Path.GetFileName(newPath)), true);
                }
                lbRetorno = true;
            }
            catch
            {
                lbRetorno = false;
            }

            return lbRetorno;
        }

        public bool verificaDirTMPAppSubstituirExiste()
        {
            bool lbretorno;

            lbretorno = System.IO.Directory.Exists(getDiretorioAgente() + @"\tmp");

            return lbretorno;
        }

        /// <summary>
        /// Função que retorna o diretório de downloads do agente de comunicação
        /// </summary>
        /// <returns></returns>
        public string getDiretorioPastaDownloads()
        {
            string lsretorno = "";

            lsretorno = getDiretorioAgente() + "\\DownloadAgente";
            return lsretorno;

        }

        public string getDiretorioAgente()
        {
            bool ibexistediretorioaplicacao = true;
            string lsretorno = "";

            // When running from a "\Servico" folder the agent folder is its parent. For example
            // "C:\App\Servico\" becomes "C:\App\Servico\..", which resolves to C:\App.
            ibexistediretorioaplicacao = AppDomain.CurrentDomain.BaseDirectory.Contains("\\Servico");

            if (ibexistediretorioaplicacao)
            {
                lsretorno = AppDomain.CurrentDomain.BaseDirectory + "..";
            }
            else
            {
                lsretorno = AppDomain.CurrentDomain.BaseDirectory;
            }

            return lsretorno;
        }

        /// <summary>
        /// Sub-rotina que aguarda X minutos e verifica a variavel de execução a cada segundo para finalizar caso ela seje false.
        /// </summary>
        /// <param name="ai_minutos">Quantidade de minutos que deseja aguardar.</param>
        private void aguardar(int ai_minutos)
        {
            long llcont;
            long llAguardar = 0;

            // MINUTOS_AGUARDAR is used here as seconds per minute, so 60 minutes gives 3600
            // one-second steps. Changing that constant also changes the length of every wait.
            llAguardar = ai_minutos * ThreadDownload.MINUTOS_AGUARDAR;
            for (llcont = 0; llcont < llAguardar; llcont++)
            {
                if (ibParar || ibVerificarAgora)
                {
                    // A request to check now is used up here, so it only cuts one wait short.
                    ibVerificarAgora = false;
                    return;
                }

                // Executa em 1 segundo de wait
                System.Threading.Thread.Sleep(1000);
            }

            ibVerificarAgora = false;
        }

        /// <summary>
        /// Função que realiza a conexão da thread com o banco.
        /// </summary>   
        /// <returns>true caso tenha conectado e false caso ouve alguma falha na conexão.</returns>            
        private bool conectarBanco()
        {
            try
            {
                iConexao.conectar(DadosConexao.isConexao, DadosConexao.isUsuario, DadosConexao.isSenha, "Controle_Servico_Ativo");
                iConexao.ibDataCenter = ControleEventLog.ibDataCenter;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Função que realiza a desconexão da thread com o banco
        /// </summary>
        /// <returns>true caso tenha desconectado com sucesso</returns>
        private bool desconectarBanco()
        {
            try
            {
                iConexao.desconectar();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Atualiza no banco a situação da versão nova baixada.
        /// </summary>      
        private bool setNovaVersaoBaixada(int aiVersaoNovaBaixada)
        {
            string lssql = "";

            try
            {
                // Atualiza o valor de existe_versao_nova_baixada
                lssql = "UPDATE BETHADBA.GEVERSAO_AGENTE SET EXISTE_VERSAO_NOVA_BAIXADA = " + aiVersaoNovaBaixada.ToString() + " WHERE CODIGO = 1";
                iConexao.executaSQL(lssql);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Atualiza no banco a versão desejada do agente caso seja anterior à versão atual.
        /// </summary>      
        private bool realizaUpdateVersaoDesejada()
        {
            string lssql = "";
            string lsVersaoDesejada = "";

            bool lbretorno;

            lssql = "SELECT VERSAO_DESEJADA FROM BETHADBA.GEVERSAO_AGENTE WHERE CODIGO = 1";

            conectarBanco();

            using (DataTable llsis = iConexao.getDadosSelect(lssql, "VersaoDesejada"))
            {
                // Assumes the row with CODIGO = 1 exists; with no rows this throws.
                lsVersaoDesejada = llsis.Rows[0]["VERSAO_DESEJADA"].ToString();
                // Writes 9.21 only when the stored desired version is older. Otherwise it returns
                // true without an update.
                lbretorno = ControleVersao.comparaVersao("9.21", lsVersaoDesejada) > 0;
            }

            if (lbretorno)
            {
                try
                {
                    // Atualiza o valor de versao_desejada
                    lssql = "UPDATE BETHADBA.GEVERSAO_AGENTE SET VERSAO_DESEJADA = '9.21' WHERE CODIGO = 1";
                    iConexao.executaSQL(lssql);

                    lbretorno = true;
                }
                catch
                {
                    lbretorno = false;
                }
            }
            else
            {
                desconectarBanco();
                return true;
            }

            return lbretorno;
        }

        /// <summary>
        /// Sub-rotina para realizar a atualização depois de atualização do banco.
        /// </summary>      
        public void setVerificarNovaVersaoAposAtualizacaoBanco()
        {
            ibVerificarVersaoAposAtualizacaoBanco = true;
            // Ends the current wait within a second. After that, checks run every minute until the
            // post-update state is cleared.
            ibVerificarAgora = true;
        }
    }
}
