using System;
using System.Diagnostics;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Util;
using Recursos;
using System.IO;

namespace Configuracao  /* Configuração do sistema */
{
    /// <summary>
    /// Lista de Configuracoes
    /// </summary>
    public static class Configuracoes
    {
        #region CONFIGURACOES
        /// <summary>   Esta configuração guarda o DOC_ID da entidade com última mensagem verificada. </summary>
        private static bool ultimaMensagemVerificada;

        /// <summary>  Esta configuração guarda o doc_id da última mensagem de alteração de status entrega em
        /// 																	Ok na entidade monitor </summary>
        private static bool statusEntregaOk;

        /// <summary>   Esta configuração guarda o TIME_SPAN de execução da ProcedureCheckProcessingMessages em
        /// 																	O.K. </summary>
        private static bool tempoProcessamentoOk;

        /// <summary>   Esta configuração guarda o doc_id da última mensagem de alteração no status puxar
        /// 																	em andamento O.K. </summary>
        private static bool statusPuxarAndamentoOk;

        /// <summary>   Esta configuração guarda o doc_id da última mensagem de alteração no status puxar
        /// 																	em O.K. </summary>
        private static bool statusPuxarOk;

        /// <summary>   Esta configuração guarda se ela deve verificar mensagents ou não </summary>
        private static string verificaMensagens;

        #endregion

        #region ACESSADORES
        /// <summary>   Esta configuração guarda o DOC_ID da entidade com última mensagem verificada. </summary>
        /// <returns>   Retorna o valor da configuração da alteração de status entrega em ok na entidade
        /// 																	monitor. </returns>
        public static bool UltimaMensagemVerificada() { return ultimaMensagemVerificada; }

        /// <summary>   Define o valor desta configuração. </summary>
        /// <param name="valor">   Novo valor da configuração. </param>
        public static void UltimaMensagemVerificada(bool valor) { ultimaMensagemVerificada = valor; }

        /// <summary>  Esta configuração guarda o doc_id da última mensagem de alteração de status entrega em
        /// 																	Ok na entidade monitor </summary>
        /// <returns>  Retorna o valor da configuração da alteração de status entrega em ok na entidade
        /// 																	monitor. </returns>
        public static bool StatusEntregaOk() { return statusEntregaOk; }

        /// <summary>   Define o valor desta configuração. </summary>
        /// <param name="valor">   Novo valor da configuração. </param>
        public static void StatusEntregaOk(bool valor) { statusEntregaOk = valor; }

        /// <summary>   Esta configuração guarda o TIME_SPAN de execução da ProcedureCheckProcessingMessages em
        /// 																	O.K. </summary>
        /// <returns>   Retorna o valor da configuração do TIME_SPAN de execução da
        /// 																	ProcedureCheckProcessingMessages em O.K. </returns>
        public static bool TempoProcessamentoOk() { return tempoProcessamentoOk; }

        /// <summary>   Define o valor desta configuração. </summary>
        /// <param name="valor">   Novo valor da configuração. </param>
        public static void TempoProcessamentoOk(bool valor) { tempoProcessamentoOk = valor; }

        /// <summary>   Esta configuração guarda o doc_id da última mensagem de alteração no status puxar
        /// 																	em andamento O.K. </summary>
        /// <returns>   Retorna o doc_id da última mensagem de alteração no status puxar em andamento
        /// 																	O.K. </returns>
        public static bool StatusPuxarAndamentoOk() { return statusPuxarAndamentoOk; }

        /// <summary>   Define o valor desta configuração. </summary>
        /// <param name="valor">   Novo valor da configuração. </param>
        public static void StatusPuxarAndamentoOk(bool valor) { statusPuxarAndamentoOk = valor; }

        /// <summary>   Esta configuração guarda o doc_id da última mensagem de alteração no status puxar
        /// 																	em O.K. </summary>
        /// <returns>   Retorna o doc_id da última mensagem de alteração no status puxar em O.K. </returns>
        public static bool StatusPuxarOk() { return statusPuxarOk; }

        /// <summary>   Define o valor desta configuração. </summary>
        /// <param name="valor">   Novo valor da configuração. </param>
        public static void StatusPuxarOk(bool valor) { statusPuxarOk = valor; }

        /// <summary>   Esta configuração guarda se ela deve verificar mensagents ou não </summary>
        /// <returns>   Retorna se o sistema deve ou não verificar mensagens no servidor de mensagens. </returns>
        public static string VerificaMensagens() { return verificaMensagens; }

        /// <summary>   Define se o sistema deve verificar mensagens ou não. </summary>
        /// <param name="valor">   Define se o sistema deve verificar mensagens ou não .</param>
        public static void VerificaMensagens(string valor) { verificaMensagens = valor; }

        #endregion

    }


    /// <summary>
    /// Recupera a Configurações no banco de dados
    /// </summary>
    public static class ConfiguracoesGlobais
    {
        #region TIPO DE LOG
        /// <summary>   Nenhum tipo de log deve ser executado. </summary>
        public const long TipoLogNenhum = 0;

        /// <summary>   Tipo de log de otimizações de código, com intuito de otimizar uma periodicidade de
        /// 																	inserção de log. </summary>
        public const long TipoLogOtimizacao = 1;

        /// <summary>   Tipo de LOG padrão do sistema. </summary>
        public const long TipoLogPadrao = 2;

        /// <summary>   Tipo de Log de verificação de conexão - Verificador de Modo de conexão. </summary>
        public const long TipoLogConexao = 3;

        #endregion

        /// <summary>   Quantidade máxima de caracteres suportada pelo Event Viewer. </summary>
        private const int TamanhoMaximoEventViewer = 32766;

        #region DESCRIÇÕES DE TIPO DE LOG
        /// <summary>
        /// Plain descriptions for each log level; GravaLog itself maps levels through the
        /// Textos.TipoLog* values.
        /// </summary>
        public const string DescricaoInformacao = "Informação";

        public const string DescricaoAviso = "Aviso";

        public const string DescricaoErro = "Erro";

        public const string DescricaoFalha = "Falha";

        public const string DescricaoSucesso = "Sucesso";
        #endregion



        #region ATRIBUTOS DAS CONFIGURAÇÕES GLOBAIS
        /// <summary>   Especifica o diretório que o sistema depositará os arquivos de log sistema e se o
        /// 																	sistema verificará mensagens ou não, dependendo do uso da aplicação servidora. </summary>
        public static string NomeLog = "RENRATORServiceApp";

        /// <summary>   Nome origem com que os logs serão depositados no Event Viewer no Windows. </summary>
        public static string OrigemLog = "RENRATOR_Atendimento_Process";

        /// <summary>   Define a pasta que a seção de execução será depositada. </summary>
        public static string NomeSecao = Textos.Vazio();

        /// <summary>   Define a pasta que o programa vai depositar os logs. </summary>
        public static string PastaLogs = Textos.Vazio();

        /// <summary>   Atributo da Senha do Servidor de Mensagens. </summary>
        public static string SenhaServidorMensagens = Textos.Vazio();

        /// <summary>   Define a última constante gravada no arquivo de log. </summary>
        public static string UltimaConstanteLog = Textos.Vazio();

        /// <summary>   Data da última interação com o cron. </summary>
        public static string DataUltimaInteracaoCron = Textos.Vazio();

        /// <summary>   Especifica se devem ser exibidos os logs com periodicidade reduzida. </summary>
        public static bool ExibeLogsReduzidos = false;

        /// <summary>  Especifica se o sistema agendado será executado em nuvem ou se ficará na máquina do cliente. </summary>
        public static bool ExecutaEmNuvem = false;

        /// <summary>   Especifica se ele deverá depositar arquivos de log no sistema. </summary>
        public static bool GravaArquivosLog = false;

        /// <summary>   Se a aplicação vai deletar os registros antigos na tabela de arquivos Mult. </summary>
        public static bool DeletaRegistrosAntigos = false;

        #endregion

        #region GERAL
        /// <summary>   Recupera configurações no banco de dados. </summary>
        /// <returns>   Retorna o nome do servidor que está rodando o serviço. </returns>
        public static string NomeMaquina()
        {

            // Besides naming the host in logs, this value is the encryption key that ConfigInicial
            // compares and stores.
            string nomeMaquina = Environment.MachineName; //#MACHINE_NAME  


            #region CASO SEJA NECESSÁRIO ESCREVER APLICAÇÃO

            // The process id read here is not used, so this block has no effect on the result.
            if (ExibeLogsReduzidos)
            {
                Process processo = Process.GetCurrentProcess(); //#PROCESS_ATUAL 
                int idProcesso = processo.Id; //#ID_PROCESSO
            }
            #endregion

            return nomeMaquina;
        }


        /// <summary>   Cria a origem do Event Viewer. <para />
        /// 															  </summary>
        private static void CriaOrigemEventViewer()
        {
            try
            {
                // SourceExists needs administrative rights to search every log and may throw. The
                // catch then tries to create the source directly, and if that throws too, the
                // exception is ignored.
                if (!EventLog.SourceExists(OrigemLog))
                {
                    EventLog.CreateEventSource(OrigemLog, NomeLog);
                }
            }
            catch
            {
                try
                {
                    EventLog.CreateEventSource(OrigemLog, NomeLog);
                }
                catch { }
            }
            // The source is assigned on every call, so the shared EventLog instance always writes
            // under OrigemLog.
            cLogSistema.Source = OrigemLog;
        }
        #endregion

        #region LOG EM ARQUIVO

        /// <summary>   Define se é necessário meramente depositar o arquivo de log <para />
        /// 															  </summary>
        /// <param name="mensagem">   O primeiro contém a mensagem de erro. </param>
        /// <param name="aplicacao">  O segundo contém o nome da aplicação que gerou o erro. </param>
        /// <param name="servidor">   Terceiro contém o nome do servidor que está executando o processo. </param>
        /// <param name="tipo">       Quarto contém o tipo de entrada no log do sistema. </param>
        /// <param name="pasta">      Quinto especifica se o sistema vai depositar a informação em outra pasta. </param>
        public static void GravaLogArquivo(string mensagem, string aplicacao, string servidor, long tipo = TipoLogPadrao, string pasta = "")
        {
            string descricao = Textos.Vazio();
            string origem = Textos.Vazio();

            // File logging with a numeric level runs only when ExibeLogsReduzidos is set and the
            // level is not TipoLogNenhum; otherwise the call does nothing.
            if (ExibeLogsReduzidos && tipo != TipoLogNenhum)
            {
                switch (tipo)
                {
                    case TipoLogOtimizacao: descricao = Textos.DescricaoLogOtimizacao(); break;
                    case TipoLogPadrao:
                        descricao = Textos.DescricaoLogPadrao();
                        origem = Textos.InicioOrigemLog() + pasta + Textos.FimOrigemLog();
                        break;
                    case TipoLogConexao: descricao = Textos.DescricaoLogConexao(); break;
                }
                // For levels other than TipoLogOtimizacao, a message equal to the last one logged
                // is dropped. Only back-to-back repeats are filtered, and optimisation entries are
                // always written.
                if (tipo != TipoLogOtimizacao && mensagem != UltimaConstanteLog)
                {
                    UltimaConstanteLog = mensagem;
                }
                else if (tipo != TipoLogOtimizacao)
                {
                    return;
                }
                #region ARMAZENANDO OS LOGS EM ARQUIVO TXT <para />
                try
                {
                    if (string.IsNullOrEmpty(origem))
                    {
                        // An origin is set only for TipoLogPadrao; other levels fall back to the
                        // application name, or to "Segurança" when none is given.
                        origem = string.IsNullOrEmpty(aplicacao) ? "Segurança" : aplicacao;
                    }
                    string log_date = string.Format(Textos.FormatoDataLog(), DateTime.Now);
                    // One file per session and formatted date. For example, with session "abc" the
                    // name starts "ABC" followed by the separator and the date, so the date format
                    // decides how often files roll over.
                    string nomeArq = NomeSecao.ToUpper() + Textos.SeparadorNomeArquivo() + log_date + Textos.ExtensaoArquivoLog();
                    string text = Convert.ToString(DateTime.Now) + Textos.SeparadorData() + Convert.ToString(Process.GetCurrentProcess().Id) + Textos.SeparadorDescricao() + descricao + Textos.Separador() + origem + Textos.Separador() + servidor + Textos.Separador() + mensagem;
                    // The default folder depends on the current directory. For a Windows service
                    // this is usually the system directory, not the executable's folder, unless
                    // PastaLogs is set.
                    string path = Environment.CurrentDirectory + Textos.PastaLogPadrao();


                    #region ARQUIVO COMPARTILHADO
                    // PastaLogs is joined directly to the file name, so it must end with a path
                    // separator.
                    if (PastaLogs != Textos.Vazio())
                    {
                        path = PastaLogs;
                    }
                    #endregion

                    if (nomeArq != Textos.Vazio())
                    {
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                        // Any I/O error is swallowed by the catch below, so a log line can be lost
                        // without notice.
                        File.AppendAllText(path + nomeArq, text + Environment.NewLine);
                    }
                }
                catch
                {

                }
                #endregion
            }
        }


        /// <summary>   Armazena os logs na máquina onde a aplicação servidora está rodando <para />
        /// 																  </summary>
        /// <param name="mensagem">   O primeiro contém a mensagem de erro. </param>
        /// <param name="aplicacao">  O segundo contém o nome da aplicação que gerou o erro. </param>
        /// <param name="servidor">   Terceiro contém o nome do servidor que está executando o processo. </param>
        /// <param name="tipo">       Contém uma descrição do tipo de log. </param>
        public static void GravaLogArquivo(string mensagem, string aplicacao, string servidor, string tipo)
        {
            // This overload has no try/catch and no repeat filter, so an I/O error reaches the
            // caller. GravaLog catches it, which skips both the Event Viewer entry and the
            // database entry.
            if (ExibeLogsReduzidos)
            {
                string log_date = string.Format(Textos.FormatoDataLog(), DateTime.Now);
                string nomeArq = NomeSecao.ToUpper() + Textos.SeparadorNomeArquivo() + log_date + Textos.ExtensaoArquivoLog();
                string text = Convert.ToString(DateTime.Now) + Textos.SeparadorData() + Convert.ToString(Process.GetCurrentProcess().Id) + Textos.Separador() + tipo + Textos.Separador() + aplicacao + Textos.Separador() + servidor + Textos.SeparadorMensagem() + mensagem;
                string path = Environment.CurrentDirectory + Textos.PastaLogPadrao();


                #region ARQUIVO COMPARTILHADO
                if (PastaLogs != Textos.Vazio())
                {
                    path = PastaLogs;
                }
                #endregion
                #region ARMAZENANDO OS LOGS EM ARQUIVO TXT<para />
                if (nomeArq != Textos.Vazio())
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    File.AppendAllText(path + nomeArq, text + Environment.NewLine);
                }
                #endregion
            }

        }

        #endregion


        #region CHAMADA GERAL PARA ALGUMA INFORMAÇÃO OU EXCEÇÃO
        /// <summary>   Armazena os logs do processo em execução na máquina que o sistema estará rodando e se for
        /// 																	possível armazena em arquivo de texto <para />
        /// 															  </summary>
        /// <param name="mensagem">   O primeiro contém a mensagem de erro. </param>
        /// <param name="aplicacao">  O segundo contém o nome da aplicação que gerou o erro. </param>
        /// <param name="servidor">   Terceiro contém o nome do servidor que está executando o processo. </param>
        /// <param name="tipo">       Quarto contém uma descrição do tipo de log solicitado. </param>
        /// <param name="conexao">    Conexão usada para gravar o log no banco de dados. </param>
        public static void GravaLog(string mensagem, string aplicacao, string servidor, string tipo = "", MultiConexaoSybase conexao = null)
        {
            try
            {
                string prefixo = Textos.Vazio();
                EventLogEntryType tipoEntrada = EventLogEntryType.Information;
                // The source is ensured both before and after the file write, so it is in place
                // even if a file-logging path changed it.
                CriaOrigemEventViewer();

                //TRATA O VALOR DE TIPO DE LOG
                tipo = string.IsNullOrEmpty(tipo) ? Textos.TipoLogInformacao() : tipo;

                //VERIFICA SE ELE É EXCEÇÃO DE IMPLEMENTAÇÃO OU APLICAÇÃO
                if (tipo == Textos.TipoLogErro())
                {
                    // Any type not matched below keeps the Information level.
                    tipoEntrada = EventLogEntryType.Error;
                }
                //VERIFICA SE O PROGRAMADOR COLOCOU ALGUM TIPO DE AVISO.
                else if (tipo == Textos.TipoLogAviso())
                {

                    tipoEntrada = EventLogEntryType.Warning;
                }
                //VERIFICA SE COLOCOU TIPO EXCEÇÃO DE SEGURANÇA.
                else if (tipo == Textos.TipoLogFalha())
                {
                    tipoEntrada = EventLogEntryType.FailureAudit;
                }
                //VERIFICA SE COLOCOU TIPO SUCESSO.
                else if (tipo == Textos.TipoLogSucesso())
                {
                    tipoEntrada = EventLogEntryType.SuccessAudit;
                }

                // Applied before the file write, so the file entry and the Event Viewer entry use
                // the same application name.
                aplicacao = string.IsNullOrEmpty(aplicacao) ? Textos.OrigemPadrao() : aplicacao;

                //COLOCA A ORIGEM DO PROCESSO
                GravaLogArquivo(mensagem, aplicacao, servidor, tipo);


                //INSTANCIA A APLICAÇÃO NO EVENT VIEWER                
                CriaOrigemEventViewer();
                cLogSistema.Source = OrigemLog;

                string inicio = prefixo;

                //COLOCA O NOME DA APLICAÇÃO NO EVENT VIEWER E CHAMA A CRIAÇÃO DE LOG EM ARQUIVO
                if (NomeSecao != Textos.Vazio())
                {
                    // The session name is placed first so that entries from different sessions
                    // sharing one Event Viewer source can be told apart.
                    inicio = NomeSecao + Textos.Separador();
                }

                string texto = inicio + mensagem;

                // O Event Viewer só suporta 32766 caracteres em totas as chamadas de log, acima disso ele joga uma exceção
                // uma tratativa foi implementada para evitar essa exceção e registrar meramente o que ocorre dentro dessa margem de erro.

                if (texto.Length > TamanhoMaximoEventViewer)
                    texto = texto.Substring(0, TamanhoMaximoEventViewer);

                #region INSERE NO EVENT VIEWER

                // The Event Viewer is written only when reduced logging is off, which is the
                // opposite of the file path. Any one call therefore writes to the file or to the
                // Event Viewer, never both.
                if (!ExibeLogsReduzidos)
                {
                    cLogSistema.WriteEntry(texto , tipoEntrada);
                }
                #endregion

                #region INSERE LOG NO BANCO DE DADOS

                try
                {
                    if (conexao != null)
                    {
                        LogBanco log = new LogBanco();
                        log.Conexao(conexao);
                        // The text stored in the database is the truncated text, and the numbers 3
                        // and 0 are fixed for every entry. Database errors are swallowed so that
                        // they cannot stop the Event Viewer entry.
                        log.Grava(texto, 3, 0, atendimento.Enums.SolutionCodes.None);
                    }
                }
                catch { }

                #endregion


            }
            catch (Exception erro) { 

                // Failures inside GravaLog are reported only to the Event Viewer, with just the
                // exception message, and only when reduced logging is off.
                if (!ExibeLogsReduzidos) 
                {
                    try { cLogSistema.WriteEntry(Textos.PrefixoErroLog() + erro.Message, EventLogEntryType.Error); }
                    catch { }
                }
            }
        }

        #endregion


        /// <summary>
        /// Atualiza a data da última interação com o cron
        /// </summary>
        /// <param name="data">Data da interação</param>
        /// <returns>Retorna true se a data foi alterada</returns>
        public static bool AtualizaDataCron(string data) {

            bool alterou = false;

            // Returns true only when the value changes, so repeated calls with the same value
            // report false.
            if (DataUltimaInteracaoCron != data)
            {
                DataUltimaInteracaoCron = data;
                alterou = true;
            }

            return alterou;

        }



        /// <summary>   Atributo Origem do Event Viewer. </summary>
        private static  EventLog cLogSistema = new EventLog(Textos.NomeLog());
    }


    /// <summary>
    /// Classe responsável por verificar as configurações iniciais do atendimento
    /// Moldou a quantidade de paramentros do objeto no caso de adição de campos a classe
    /// </summary>
    public static class VerificaConfigInicial
    {

        #region Construtor
        /// <summary>
        /// Responsável por retornar as configurações do sistema
        /// </summary>
        /// <returns></returns>
        public static atendimento.Enums.GeneralReturns RecuperaConfiguracoes(MultiConexaoSybase iConexao)
        {
            string comando = Textos.Vazio();
            atendimento.Enums.GeneralReturns retorno = atendimento.Enums.GeneralReturns.None;
            comando = ComandosSql.SelecionaConfiguracao();

            ODBCManager manager = new ODBCManager() { CommandModel = comando, TableName = Textos.TabelaConfiguracao() };
            // The filter is the fixed system code, so only this system's configuration row is
            // read.
            manager.AddArgumentsValue(Textos.ArgumentoCodigoSistema(), Textos.CodigoSistema());

            using (DataTable tabela = iConexao.GetDataTable(manager, false))
            {
                // When no row exists, the return stays None and ConfigAtendimento is left
                // unchanged.
                if (tabela.Rows.Count > 0)
                {
                    string chave_criptografia = tabela.Rows[0][Textos.CampoChaveCriptografia()].ToString();
                    string cod_criptografia = tabela.Rows[0][Textos.CampoCodigoCriptografia()].ToString();
                    // Convert.ToBoolean accepts only "True" or "False" text, ignoring case. A
                    // numeric 0/1 column or a null value throws FormatException, before any
                    // setting is assigned.
                    bool tipoconexao = Convert.ToBoolean(tabela.Rows[0][Textos.CampoTipoConexao()].ToString());

                    // ChaveBase is assigned before Converte, so the stored code is converted with
                    // the system key.
                    CriptografiaSistema.ChaveBase = global::Seguranca.ChaveSistema.Obtem();
                    ConfigAtendimento.CodigoCriptografia = CriptografiaSistema.Converte(cod_criptografia);
                    ConfigAtendimento.ChaveCriptografia = chave_criptografia;
                    ConfigAtendimento.TipoConexao = tipoconexao;

                    retorno = atendimento.Enums.GeneralReturns.Success;
                }
            }
            return retorno;

        }


        /// <summary>
        /// Verifica se em todos os campos tem sido preenchidos
        /// </summary>
        /// <returns></returns>
        private static bool CamposPreenchidos(MultiConexaoSybase iConexao)
        {
            bool preenchidos = false;

            string comando = ComandosSql.VerificaCampos();

            ODBCManager manager = new ODBCManager() { CommandModel = comando.ToString(), TableName = Textos.TabelaVerificacao() };
            manager.AddArgumentsValue(Textos.ArgumentoCodigoSistema(), Textos.CodigoSistema());
            // The row must be marked both active and enabled, each passed as 1. Any returned row
            // counts as configured.
            manager.AddArgumentsValue(Textos.ArgumentoAtivo(), 1);
            manager.AddArgumentsValue(Textos.ArgumentoHabilitado(), 1);

            using (DataTable tabela = iConexao.GetDataTable(manager, false))
            {
                if (tabela.Rows.Count > 0)
                {
                    preenchidos = true;
                }
            }

            return preenchidos;
        }
        #endregion

        #region Privates
        /// <summary>
        /// Verifica a configuração do sistema
        /// </summary>
        /// <returns></returns>
        private static bool VerificaConfiguracaoSistema(MultiConexaoSybase iConexao)
        {

            ConfiguracaoSistema configuracao = new ConfiguracaoSistema(iConexao);
            return configuracao.Existe();
        }

        /// <summary>
        /// Verifica se existe a chave de criptografia do sistema
        /// </summary>
        /// <returns></returns>
        private static bool ExisteChaveCriptografia(MultiConexaoSybase iConexao)
        {
            bool existe = false;

            string comando = ComandosSql.ContaRegistros(); //#COUNT_COMMAND

            ODBCManager manager = new ODBCManager() { CommandModel = comando, TableName = Textos.TabelaContagem() };

            using (DataTable tabela = iConexao.GetDataTable(manager, false))
            {
                // The COUNT always returns one row, so the counted value itself is tested.
                existe = tabela.Rows.Count > 0 && Convert.ToInt64(tabela.Rows[0][0]) > 0;
            }

            return existe;
        }

        /// <summary>
        /// Verifica se existe registro de configuração do auditor
        /// </summary>
        /// <returns></returns>
        private static bool ExisteConfiguracaoAuditor(MultiConexaoSybase iConexao)
        {
            bool existe = false;

            string comando = Textos.SelectAuditor();

            ODBCManager manager = new ODBCManager() { CommandModel = comando, TableName = Textos.TabelaAuditor() };

            using (DataTable tabela = iConexao.GetDataTable(manager, false))
            {
                existe = tabela.Rows.Count > 0;
            }

            return existe;
        }
        #endregion

        #region Publics
        /// <summary>
        /// Each destination family has its own proof of setup. A destination with no case here
        /// returns false, so a new destination type must be added to this switch.
        /// </summary>
        public static bool VerificaConfiguracao(atendimento.Enums.DestinationType destino, MultiConexaoSybase iConexao)
        {

            bool confirmado = false;

            switch (destino)
            {
                case atendimento.Enums.DestinationType.DorleVex:
                case atendimento.Enums.DestinationType.AtendimentoOnvio:
                case atendimento.Enums.DestinationType.OnvioMessenger:
                    confirmado = CamposPreenchidos(iConexao);
                    break;
                case atendimento.Enums.DestinationType.Garvelia:
                    confirmado = ExisteChaveCriptografia(iConexao);
                    break;
                case atendimento.Enums.DestinationType.AuditorAsis:
                    confirmado = ExisteConfiguracaoAuditor(iConexao);
                    break;

                case atendimento.Enums.DestinationType.OnvioViaOperations:
                case atendimento.Enums.DestinationType.ContaAzul:
                case atendimento.Enums.DestinationType.OnvioWebSocket:
                case atendimento.Enums.DestinationType.IcebergWebSocket:
                case atendimento.Enums.DestinationType.BankingPayroll:
                case atendimento.Enums.DestinationType.BankingAccountsPayable:
                case atendimento.Enums.DestinationType.BankingBaixaParcelaNF:
                case atendimento.Enums.DestinationType.Folha:
                case atendimento.Enums.DestinationType.DeRE:
                case atendimento.Enums.DestinationType.ReceitaIntegra:
                    confirmado = VerificaConfiguracaoSistema(iConexao);
                    break;
            }
            
            return confirmado;
        }


        public static bool GravaConfiguracao(MultiConexaoSybase iConexao)
        {
            // The result of the command is not checked. Any database exception reaches the caller,
            // so true only means the command ran without throwing.
            String comando = ComandosSql.GravaConfiguracao(); //#INSERT_COMMAND - UPDATE COMMAND
            ODBCManager oDBCManager = new ODBCManager() { CommandModel = comando.ToString() };

            iConexao.ExecuteCommand(oDBCManager, false);

            return true;
        }
        #endregion
    }
}
