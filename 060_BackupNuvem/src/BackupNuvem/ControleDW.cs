/*
 * Drives one run of the cloud backup from command-line arguments, either building the backup
 * schedule from an INI file (action 1) or registering a finished backup file and uploading it
 * (action 2). The constructor checks the first argument, carregarArgumentos must then fill the
 * parameters, and processarAcao runs the chosen action. Both actions keep schedule rows in the
 * GEBACKUP_NUVEM_BACKUPS table in step through the application's connection and bank controller,
 * and both end in enviarDadosUpload. That method authenticates, checks the license, marks overdue
 * pending rows and then runs a ThreadEnvio once, waiting for it to finish.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Threading;
using System.IO;
using BackupNuvem.Comum;
using ConexoesDBODBC;
using BackupNuvem.BancoBase;
using BackupNuvem.Banco;
using BackupNuvem.Visual;
using BackupNuvem.Threads;
using Newtonsoft.Json;
using ServicoBackupNuvem;
using 꺢;

namespace BackupNuvem
{
	public class ControleDW
	{
        /// <summary>
        /// Argument names. They are matched exactly in carregarArgumentos as "name=value", except
        /// gerar_log, which needs no value. "datacenter" is only looked for as the first argument,
        /// and carregarArgumentos ignores it.
        /// </summary>
        public const string PARAMETRO_DOMINIO_WEB = "datacenter";
        public const string PARAMETRO_CLIENTE = "cliente";
        public const string PARAMETRO_CONEXAO = "conexao";
        public const string PARAMETRO_ACAO = "acao";
        public const string PARAMETRO_ARQUIVO_AGENDA = "arquivo_agenda";
        public const string PARAMETRO_ARQUIVO_BANCO = "arquivo_banco";
        public const string PARAMETRO_SENHA_ARQUIVO_BANCO = "senha_arquivo_banco";
        public const string PARAMETRO_GERAR_LOG = "gerar_log";

        /// <summary>
        /// Negative codes that this class puts in Retorno.iiCodigoAdicional so the caller can tell
        /// failures apart. The message alone is not enough for that.
        /// </summary>
        public const int RETORNO_ERRO_PARAMETROS = -1;
        public const int RETORNO_ERRO_CONEXAO = -2;
        public const int RETORNO_ERRO_ARQUIVO_AGENDA_INEXISTENTE = -3;
        public const int RETORNO_ERRO_ARQUIVO_BANCO_CODIGO_CLIENTE_INVALIDO = -4;
        public const int RETORNO_ERRO_ENVIO_BANCO = -5;
        public const int RETORNO_AGENDAMENTO_NAO_ENCONTRADO = -6;
        public const int RETORNO_AGENDAMENTO_JA_ENVIADO = -7;
        public const int RETORNO_AGENDAMENTO_SITUACAO_INVALIDA = -8;
        public const int RETORNO_ERRO_LOGIN = -9;
        public const int RETORNO_LIBERACAO_DIFERENTE = -10;
        public const int RETORNO_ERRO_ARQUIVO_BANCO_INEXISTENTE = -11;
        public const int RETORNO_ERRO_ARQUIVO_BANCO_INACESSIVEL = -12;
        public const int RETORNO_ERRO_PREPARACAO_UPLOAD = -13;
        public const int RETORNO_AGENDAMENTO_ATRASADO_90_DIAS = -14;

        /// <summary>
        /// Gives access to the database connection (iConexao) and the bank controller
        /// (iControleBanco), which every read and write in this class goes through.
        /// </summary>
        private ControleAplicacao iControleAplicacao;
        private String[] isArgumentos;

        public Boolean ibDominioWeb { get; set; }
        public Int32 iiAcao { get; set; }
        public String isArquivoAgenda { get; set; }
        public String isArquivoBanco { get; set; }
        public String isSenhaArquivoBanco { get; set; }

        /// <summary>
        /// The arguments are stored as they are. Only the datacenter check runs here, so
        /// carregarArgumentos must be called before processarAcao, or the action and file paths
        /// stay unset.
        /// </summary>
        public ControleDW(ControleAplicacao aControleAplicacao, String[] asArgumentos)
		{
            iControleAplicacao = aControleAplicacao;
            isArgumentos = asArgumentos;
            verificaArgumentoDW();
		}

        private void verificaArgumentoDW()
        {
            if (isArgumentos.Length > 0)
            {
                // Only position 0 counts, and a result of 0 from Utils.compararString is treated
                // as a match. An empty argument array leaves the flag false.
                ibDominioWeb = Utils.compararString(isArgumentos[0], PARAMETRO_DOMINIO_WEB) == 0;
            }
            else
            {
                ibDominioWeb = false;
            }
        }

        public Retorno carregarArgumentos()
        {
            Retorno lRetorno = new Retorno();
            String[] lArgumentoSplit;
            String lArgumento;
            String lValor = "";

            // Each argument is split on "=". The name is the text before it and the value is the
            // piece right after it. An argument without "=" is taken whole as the name.
            foreach (String lArgumentoParam in isArgumentos)
            {
                if (lArgumentoParam.Contains("="))
                {
                    lArgumentoSplit = lArgumentoParam.Split(new String[] { "=" }, StringSplitOptions.None);
                    lArgumento = lArgumentoSplit[0];
                    lValor = lArgumentoSplit[1];
                }
                else
                {
                    lArgumento = lArgumentoParam;
                }

                switch (lArgumento)
                {
                    case PARAMETRO_CLIENTE:
                        try
                        {
                            // A value that is not numeric leaves the client code as it was and
                            // only records a message. The final check below then decides whether
                            // the run fails.
                            DadosAplicacao.iiCodigoCliente = Convert.ToInt32(lValor);
                        }
                        catch
                        {
                            lRetorno.isMensagemRetorno = "Formato do parâmetro 'cliente' inválido.";
                        }
                        break;
                    case PARAMETRO_CONEXAO:
                        DadosAplicacao.isConexao = lValor;
                        // The connection name also picks the text log file, so each connection
                        // writes to its own log.
                        ControleLog.isNomeArquivoLog = "log_backup_nuvem_cliente_" + DadosAplicacao.isConexao + ".txt";
                        break;
                    case PARAMETRO_ACAO:
                        try
                        {
                            iiAcao = Convert.ToInt32(lValor);
                        }
                        catch
                        {
                            lRetorno.isMensagemRetorno = "Formato do parâmetro 'acao' inválido.";
                        }
                        break;
                    case PARAMETRO_ARQUIVO_AGENDA:
                        isArquivoAgenda = lValor;
                        break;
                    case PARAMETRO_ARQUIVO_BANCO:
                        isArquivoBanco = lValor;
                        break;
                    case PARAMETRO_SENHA_ARQUIVO_BANCO:
                        isSenhaArquivoBanco = lValor;
                        break;
                    case PARAMETRO_GERAR_LOG:
                        ControleLog.ibGerarLogTxt = true;
                        break;
                }
            }

            // The client code, the connection and the action are all required. The client code and
            // the action must be non-zero, and the connection must be non-empty. When any is
            // missing, the generic message replaces a format message set above, and the code
            // becomes -1.
            lRetorno.ibSucesso = DadosAplicacao.iiCodigoCliente != 0 && !String.IsNullOrEmpty(DadosAplicacao.isConexao) && iiAcao != 0;

            if (!lRetorno.ibSucesso)
            {
                lRetorno.iiCodigoAdicional = RETORNO_ERRO_PARAMETROS;
                lRetorno.isMensagemRetorno = "Algum argumento obrigatório ausente.";
            }

            return lRetorno;
        }

        public Retorno processarAcao()
        {
            Retorno lRetorno = new Retorno();
            // Notification flags are cleared and logs older than 90 days are deleted before either
            // action runs. limparLogs has no try/catch, so a database error there leaves this
            // method before the switch.
            limparConfiguracaoNotificacoes();
            limparLogs();

            switch (iiAcao)
            {
                case 1:
                    lRetorno = carregarAgenda();
                    break;
                case 2:
                    lRetorno = realizarUpload();
                    break;
                default:
                    // Any action other than 1 or 2 is logged and returned with the parameter error
                    // code.
                    lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Ação inválida");
                    lRetorno.iiCodigoAdicional = RETORNO_ERRO_PARAMETROS;
                    break;
            }

            return lRetorno;
        }

        private Retorno enviarDados()
        {
            // The schedule path has no specific backup to target, so it passes Guid.Empty.
            // realizarUpload passes the sequential of the backup it prepared.
            return enviarDadosUpload(Guid.Empty);
        }       

        private Retorno enviarDadosUpload(Guid sequencialBackupUpload)
        {
            Retorno lRetorno = new Retorno();

            try
            {
                ThreadEnvio lThreadEnvio;
                // The bound station record is created when none exists, and then saved with this
                // machine's name before the license check.
                DadosEstacaoVinculada lDadosEstacaoVinculada = iControleAplicacao.iControleBanco.getDadosEstacaoVinculada();

                if (lDadosEstacaoVinculada == null)
                {
                    lDadosEstacaoVinculada = new DadosEstacaoVinculada();
                }

                lDadosEstacaoVinculada.nomeEstacao = Environment.MachineName;

                iControleAplicacao.iControleBanco.salvarDadosEstacaoVinculada(lDadosEstacaoVinculada);
                // Waits one second between saving the station data and contacting the web service.
                Thread.Sleep(1000);

                lRetorno = verificarLiberacao();
                // Overdue pending rows are marked whether or not the license check succeeded. Only
                // the sending thread depends on that result.
                marcarBackupsAtrasados();

                if (lRetorno.ibSucesso)
                {
                    lThreadEnvio = new ThreadEnvio("Upload DW");
                    // The thread is set to run once, in the same mode as the current action and
                    // for the target backup. WaitUntilFinished blocks, so the caller can re-read
                    // the backup row afterwards and see the thread's outcome.
                    lThreadEnvio.SetRunOnce(true);
                    lThreadEnvio.SetExecutionMode(iiAcao);
                    lThreadEnvio.SetTargetBackup(sequencialBackupUpload);
                    lThreadEnvio.Start();
                    lThreadEnvio.WaitUntilFinished();
                }
            }
            catch (Exception lExcecao)
            {
                // Exceptions are only logged. The returned Retorno is whatever had been assigned
                // before the failure.
                ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Erro desconhecido", lExcecao);
            }

            return lRetorno;
        }

        private Retorno verificarLiberacao()
        {
            // Authentication must succeed first. Otherwise the result carries the login error code
            // (-9) and nothing is sent.
            Retorno lRetorno = funcoesWeb.Autenticar();

            if (lRetorno.ibSucesso)
            {
                BackupUtils lBackupUtils = new BackupUtils(iControleAplicacao.iConexao);
                lRetorno = lBackupUtils.verificarLiberacao();

                if (lRetorno.ibSucesso)
                {
                    // On success the license response's message holds JSON for DadosCliente. It is
                    // saved whatever client code it contains.
                    DadosCliente lDadosCliente = JsonConvert.DeserializeObject<DadosCliente>(lRetorno.isMensagemRetorno);
                    iControleAplicacao.iControleBanco.salvarDadosCliente(lDadosCliente);

                    // A client code that differs from the command-line code is only logged. It
                    // does not stop the run.
                    if (lDadosCliente.codigoCliente != DadosAplicacao.iiCodigoCliente)
                    {
                        ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "A liberação do banco não corresponde ao código do cliente informado. Código obtido pela liberação: " + lDadosCliente.codigoCliente + ". Código do parâmetro: " + DadosAplicacao.iiCodigoCliente);
                    }
                }
                else
                {
                    // A failed license check is logged and then turned into success, so the upload
                    // still goes ahead after a valid login.
                    ControleLog.inserirLogBanco(iControleAplicacao.iConexao, lRetorno.isMensagemRetorno);
                    lRetorno.ibSucesso = true;
                }
            }
            else
            {
                lRetorno.iiCodigoAdicional = RETORNO_ERRO_LOGIN;
            }

            return lRetorno;
        }        

        private Retorno carregarAgenda()
        {
            Retorno lRetorno = new Retorno();
            ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Gerando agenda...");

            // A missing INI file returns -3 without reading anything or sending.
            if (File.Exists(this.isArquivoAgenda))
            {
                try
                {
                    AgendaDW lAgendaDW = new AgendaDW();
                    // The INI day is 1-based with 1 for Sunday, and the minus one aligns it with
                    // DayOfWeek. For example, dia=2 becomes 1, which is Monday. An empty value
                    // makes Convert throw, and that ends in the catch below.
                    lAgendaDW.iiDiaCompleto = Convert.ToInt16(lerValorIni("Completo", "dia")) - 1; //Sendo 0 - Domingo
                    lAgendaDW.itsHoraCompleto = TimeSpan.Parse(lerValorIni("Completo", "hora"));
                    lAgendaDW.itsHorariosModificacaoDomingo = lerHorariosModificacoes("domingo");
                    lAgendaDW.itsHorariosModificacaoSegunda = lerHorariosModificacoes("segunda");
                    lAgendaDW.itsHorariosModificacaoTerca = lerHorariosModificacoes("terca");
                    lAgendaDW.itsHorariosModificacaoQuarta = lerHorariosModificacoes("quarta");
                    lAgendaDW.itsHorariosModificacaoQuinta = lerHorariosModificacoes("quinta");
                    lAgendaDW.itsHorariosModificacaoSexta = lerHorariosModificacoes("sexta");
                    lAgendaDW.itsHorariosModificacaoSabado = lerHorariosModificacoes("sabado");

                    // Rows are sent only after the schedule has been written successfully. An
                    // error in the schedule stops the send.
                    lRetorno = atualizarAgendamentos(lAgendaDW);

                    if (lRetorno.ibSucesso)
                    {
                        lRetorno = enviarDados();
                    }
                }
                catch (Exception lExcecao)
                {
                    // Bad numbers or times anywhere in the INI land here as a single generic
                    // error, and no schedule rows are written.
                    lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Erro nos valores da agenda.", lExcecao);
                }
            }
            else
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Arquivo da agenda inexistente.");
                lRetorno.iiCodigoAdicional = RETORNO_ERRO_ARQUIVO_AGENDA_INEXISTENTE;
            }

            return lRetorno;            
        }

        private String lerValorIni(String asSecao, String asChave)
        {
            String lsRetorno;
            try
            {
                // The INI file is opened again on every call. A read error, or a null or empty
                // value, gives "" so callers get a value they can parse or split.
                ArquivoIni lIniPparser = new ArquivoIni(isArquivoAgenda);
                lsRetorno = lIniPparser.LeValor(asSecao, asChave);
                if (String.IsNullOrEmpty(lsRetorno))
                {
                    lsRetorno = "";
                }
            }
            catch 
            {
                lsRetorno = "";
            }

            return lsRetorno;
        }

        private List<TimeSpan> lerHorariosModificacoes(String asDia)
        {   
            String lsLinhaHorarios;
            String[] larrLinhaHorarios;

            List<TimeSpan> itsRetorno = new List<TimeSpan>();

            lsLinhaHorarios = lerValorIni("Modificacoes", asDia);
            // A comma-separated list such as "08:00,12:30" gives two times. A missing key gives
            // "", which yields an empty list, so a day without modifications is valid. A malformed
            // entry makes TimeSpan.Parse throw up to carregarAgenda.
            larrLinhaHorarios = lsLinhaHorarios.Split(new String[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            foreach (String lsHorario in larrLinhaHorarios)
            {
                itsRetorno.Add(TimeSpan.Parse(lsHorario));
            }

            return itsRetorno;
        }

        public Retorno atualizarAgendamentos(AgendaDW aAgendaDW)
        {
            Retorno lRetorno = new Retorno();

            // Descending order puts the latest pending slot in the first row.
            String lsFiltro = " WHERE SITUACAO = 0 ORDER BY DATA_HORA_AGENDADA DESC";
            DateTime ldtInicial, ldtFinal;
            // The horizon is the value Utils.getDateTimeUltimaHoraDia gives for the date ten days
            // from now. Generation fills the gap up to it.
            DateTime ldtDataHoraAgendadaInicial = Utils.getDateTimeUltimaHoraDia(DateTime.Now.AddDays(10));

            using (DataTable ldtDadosBackup = iControleAplicacao.iConexao.getDadosSelect(DadosBackup.isSQL + lsFiltro, "GEBACKUP_NUVEM_BACKUPS"))
            {
                if (ldtDadosBackup.Rows.Count > 0)
                {
                    DadosBackup lDadosBackup = new DadosBackup(ldtDadosBackup.Rows[0]);
                    // Generation resumes on the day after the latest pending slot. If that slot is
                    // two days ahead, generation starts three days ahead and runs to the horizon.
                    // If the latest slot is already on the horizon day, nothing is added and the
                    // result is success.
                    ldtInicial = Utils.getDateTimePrimeiraHoraDia(lDadosBackup.dataHoraAgendada);
                    ldtFinal = ldtInicial.AddDays(1);

                    if (ldtDataHoraAgendadaInicial.Date >= ldtFinal.Date)
                    {
                        lRetorno = gerarAgendamentosEntreDatas(ldtFinal, ldtDataHoraAgendadaInicial, aAgendaDW);
                    }
                    else
                    {
                        lRetorno.ibSucesso = true;
                    }
                
                }
                else
                {
                    // With no pending rows, generation starts from now with seconds zeroed. Slots
                    // earlier today are then skipped by the strict comparison in
                    // gerarAgendamentosEntreDatas.
                    lRetorno = gerarAgendamentosEntreDatas(Utils.getDateTimeSegundosZerado(DateTime.Now), ldtDataHoraAgendadaInicial, aAgendaDW);          
                }
            }

            return lRetorno;
        }

        public Retorno gerarAgendamentosEntreDatas(DateTime adtInicial, DateTime adtFinal, AgendaDW aAgendaDW)
        {
            // The result starts as success, so a range that produces no new slots still counts as
            // success.
            Retorno lRetorno = new Retorno(true);

            try
            {
                DadosBackup lDadosBackup = null;
                List<TimeSpan> litsHorariosModificacao;
                String lsFiltro = " WHERE SITUACAO = 0";
                String lsSQL = DadosBackup.isSQL + lsFiltro;

                // The pending rows are loaded only so that new rows can be added to the same
                // DataTable and written back in one update.
                using (DataTable ldtDadosBackup = iControleAplicacao.iConexao.getDadosSelect(lsSQL, "GEBACKUP_NUVEM_BACKUPS"))
                {
                    foreach (DateTime ldtAgendado in Utils.diasEntre(adtInicial, adtFinal))
                    {
                        // A full backup (type 2) is added only on the configured weekday, at the
                        // configured time.
                        if (aAgendaDW.iiDiaCompleto == (int)ldtAgendado.DayOfWeek)
                        {
                            lDadosBackup = new DadosBackup();
                            lDadosBackup.tipo = 2;
                            lDadosBackup.adaptarUploadS3 = 3;
                            lDadosBackup.dataHoraAgendada = (ldtAgendado + aAgendaDW.itsHoraCompleto);

                            // A slot is kept only when it is strictly later than the start of the
                            // range. With a start of 14:00 today, a 12:00 slot is dropped and an
                            // 18:00 slot is added. A slot equal to the start is also dropped.
                            if (lDadosBackup.dataHoraAgendada > adtInicial)
                            {
                                lDadosBackup.criaDataRow(ldtDadosBackup);
                            }
                        }

                        // Modification backups (type 1) are added for each time listed for that
                        // weekday, and also on the full-backup day.
                        litsHorariosModificacao = aAgendaDW.getListaHorariosPorDia(ldtAgendado.DayOfWeek);

                        foreach (TimeSpan lsHorarioModificacao in litsHorariosModificacao)
                        {
                            lDadosBackup = new DadosBackup();
                            lDadosBackup.tipo = 1;
                            lDadosBackup.adaptarUploadS3 = 3;
                            lDadosBackup.dataHoraAgendada = (ldtAgendado + lsHorarioModificacao);

                            if (lDadosBackup.dataHoraAgendada > adtInicial)
                            {
                                lDadosBackup.criaDataRow(ldtDadosBackup);
                            }
                        }

                    }

                    // GetChanges returns null when no row was added. Otherwise only the new rows
                    // are handed to updateDataTable, not the pending rows that were loaded.
                    using (DataTable ldtRetornoCommit = ldtDadosBackup.GetChanges())
                    {
                        if (ldtRetornoCommit != null)
                        {
                            iControleAplicacao.iConexao.updateDataTable(ldtRetornoCommit.GetChanges(), DadosBackup.isSQL);
                        }
                    }

                }
            }
            catch (Exception lExcecao)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Erro ao gerar os agendamentos DW.", lExcecao);
            }

            return lRetorno;
        }

        private Retorno verificarArquivoBanco()
        {
            Retorno lRetorno;

            if (File.Exists(isArquivoBanco))
            {
                try
                {
                    // Opening the file for reading and closing it right away shows whether it can
                    // be read. A lock or permission error gives -12 instead of -11.
                    using (FileStream lFsBancoOrigem = new FileStream(isArquivoBanco, FileMode.Open, FileAccess.Read))
                    { }
                    lRetorno = new Retorno(true);
                }
                catch (Exception lExcecao)
                {
                    lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Arquivo de backup inacessível", lExcecao);
                    lRetorno.iiCodigoAdicional = RETORNO_ERRO_ARQUIVO_BANCO_INACESSIVEL;
                }
            }
            else
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Arquivo de backup inexistente");
                lRetorno.iiCodigoAdicional = RETORNO_ERRO_ARQUIVO_BANCO_INEXISTENTE;
            }

            return lRetorno;
        }

        private Retorno realizarUpload()
        {
            String lsCodigoClienteArquivo;
            Retorno lRetorno = new Retorno(true);
            DadosBackup lDadosBackup = null;

            try
            {
                lRetorno = verificarArquivoBanco();

                if (lRetorno.ibSucesso)
                {
                    // The file name must start with the client code before the first "_". A
                    // non-numeric start makes Convert.ToInt32 throw, which gives -13.
                    lsCodigoClienteArquivo = Path.GetFileName(this.isArquivoBanco).Split(new String[] { "_" }, StringSplitOptions.RemoveEmptyEntries)[0];

                    // A mismatch is only logged, the same way as in verificarLiberacao.
                    if (Convert.ToInt32(lsCodigoClienteArquivo) != DadosAplicacao.iiCodigoCliente)
                    {                        
                        ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Código do cliente do arquivo não corresponde ao código passado por parâmetro. Código do arquivo: " + lsCodigoClienteArquivo + ". Código do parâmetro: " + DadosAplicacao.iiCodigoCliente);
                    }

                    // The scheduled time and type are parsed from the file name and used to find
                    // the matching schedule row. When no row matches, the parsed record is used as
                    // a new backup.
                    DadosBackup lDadosBackupArquivo = geraDadosBackup();
                    lDadosBackup = iControleAplicacao.iControleBanco.getDadosBackup(getFiltroSQL(lDadosBackupArquivo));
                    if (lDadosBackup == null)
                    {
                        lDadosBackup = lDadosBackupArquivo;
                    }

                    if (lDadosBackup != null)
                    {
                        // Backups scheduled more than 90 days ago are refused with -14, and no log
                        // entry is written.
                        if (lDadosBackup.dataHoraAgendada >= DateTime.Now.AddDays(-90))
                        {
                            switch (lDadosBackup.situacao)
                            {
                                // -5 is the value marcarBackupsAtrasados gives to overdue pending
                                // rows, so a slot that was marked late can still receive its file.
                                // These cases store the file path, password, size and hash, and
                                // move the row to 5.
                                case -7:
                                case -5:
                                case 0:
                                    lDadosBackup.situacao = 5;
                                    lDadosBackup.caminhoArquivoResultado = isArquivoBanco;
                                    lDadosBackup.senhaArquivoCompactado = isSenhaArquivoBanco;
                                    lDadosBackup.tamanhoArquivo = new System.IO.FileInfo(isArquivoBanco).Length;
                                    
                                    lDadosBackup.hashArquivoResultado = Utils.calcularHashArquivoS3(isArquivoBanco);
                                    
                                    iControleAplicacao.iControleBanco.salvarDadosBackup(lDadosBackup);
                                    break;
                                // Situation 7 is kept and the row is saved unchanged, unless
                                // adaptarUploadS3 is 1. In that case it moves to 5, the flag
                                // becomes 2, and the hash is recomputed from the path already
                                // stored in the row, not from the file given now.
                                case 7:
                                    lDadosBackup.situacao = 7;
                                    if (lDadosBackup.adaptarUploadS3 == 1)
                                    {
                                        ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Adaptando Upload do backup de sequencial " + lDadosBackup.sequencial + "  para Amazon S3");
                                        lDadosBackup.situacao = 5;
                                        lDadosBackup.adaptarUploadS3 = 2;

                                        lDadosBackup.hashArquivoResultado = Utils.calcularHashArquivoS3(lDadosBackup.caminhoArquivoResultado);
                                    }
                                    iControleAplicacao.iControleBanco.salvarDadosBackup(lDadosBackup);
                                    break;
                                case -9:
                                case 8:
                                    // Situations -9 and 8 refuse the upload with -7, and the send
                                    // step below is skipped.
                                    lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Backup já enviado.");
                                    lRetorno.iiCodigoAdicional = RETORNO_AGENDAMENTO_JA_ENVIADO;
                                    break;
                                case -6:
                                case 5:
                                case 6:
                                    // These situations are reset to 5. The stored file path,
                                    // password and size are kept, so the file given now is not
                                    // recorded for them.
                                    lDadosBackup.situacao = 5;
                                    if (lDadosBackup.adaptarUploadS3 == 1)
                                    {
                                        ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Adaptando Upload do backup de sequencial " + lDadosBackup.sequencial + "  para Amazon S3");
                                        lDadosBackup.situacao = 5;
                                        lDadosBackup.adaptarUploadS3 = 2;

                                        lDadosBackup.hashArquivoResultado = Utils.calcularHashArquivoS3(lDadosBackup.caminhoArquivoResultado);
                                    }
                                    iControleAplicacao.iControleBanco.salvarDadosBackup(lDadosBackup);
                                    break;
                                default:
                                    lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Situação do backup inválida.");
                                    lRetorno.iiCodigoAdicional = RETORNO_AGENDAMENTO_SITUACAO_INVALIDA;
                                    break;
                            }
                        }
                        else
                        {
                            lRetorno.ibSucesso = false;
                            lRetorno.iiCodigoAdicional = RETORNO_AGENDAMENTO_ATRASADO_90_DIAS;
                        }                        
                    }
                    else
                    {
                        lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Backup não encontrado na agenda.");
                        lRetorno.iiCodigoAdicional = RETORNO_AGENDAMENTO_NAO_ENCONTRADO;
                    }
                }
            }
            catch (Exception lExcecao)
            {
                // Any failure while parsing the name, hashing or saving gives -13, and the send
                // step below is skipped.
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Erro ao preparar upload", lExcecao);
                lRetorno.iiCodigoAdicional = RETORNO_ERRO_PREPARACAO_UPLOAD;
            }

            try
            {
                if (lRetorno.ibSucesso)
                {
                    // The row is read back by time and type, so the sequential stored in the
                    // database is the one that goes to the sending thread. If the row is not
                    // found, the null access is caught below as -5.
                    lDadosBackup = iControleAplicacao.iControleBanco.getDadosBackup(getFiltroSQL(lDadosBackup));
                    lRetorno = enviarDadosUpload(lDadosBackup.sequencial);

                    if (lRetorno.ibSucesso)
                    {
                        lDadosBackup = iControleAplicacao.iControleBanco.getDadosBackup(getFiltroSQL(lDadosBackup));
                        // After the thread finishes, only situation 8 counts as delivered. Any
                        // other value sets -5, but ibSucesso stays as the send returned it.
                        if (lDadosBackup.situacao != 8)
                        {
                            lRetorno.iiCodigoAdicional = RETORNO_ERRO_ENVIO_BANCO;
                        }
                    }
                }
            }
            catch (Exception lExcecao)
            {
                lRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Erro ao realizar upload", lExcecao);
                lRetorno.iiCodigoAdicional = RETORNO_ERRO_ENVIO_BANCO;
            }

            return lRetorno;

        }

        private DadosBackup geraDadosBackup()
        {
            Int32 liAno, liMes, liDia;
            Int32 liHora, liMinuto;

            DadosBackup lDadosBackup = new DadosBackup();

            // The expected name is "<client>_<yyyyMMdd>_<HHmm><flag>.dom". Every ".dom" is
            // removed, and empty pieces from consecutive underscores are dropped.
            String lsArquivoSemCaminhoSemExtensao = Path.GetFileName(this.isArquivoBanco).Replace(".dom", "");
            String[] lsResultadoSplit = lsArquivoSemCaminhoSemExtensao.Split(new String[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
            String lsDataCompleta = lsResultadoSplit[1];
            // The time part "0830C" gives "0830" here and "C" below. That means 08:30 and a full
            // backup.
            String lsHoraCompleta = lsResultadoSplit[2].Substring(0, lsResultadoSplit[2].Length - 1); //tira o último dígito do horario, pois ele indica se o arquivo é completo ou apenas modificações
            String lsArquivoCompleto = lsResultadoSplit[2].Substring(lsResultadoSplit[2].Length - 1, 1);

            // "C" marks a full backup (type 2). Any other flag is treated as modifications (type
            // 1), which matches the types the schedule generator writes.
            if (Utils.compararString(lsArquivoCompleto, "C") == 0)
            {
                lDadosBackup.tipo = 2;
            }
            else
            {
                lDadosBackup.tipo = 1;
            }

            // A date or time part that is too short or not numeric throws up to realizarUpload,
            // which returns -13.
            liAno = Convert.ToInt16(lsDataCompleta.Substring(0, 4));
            liMes = Convert.ToInt16(lsDataCompleta.Substring(4, 2));
            liDia = Convert.ToInt16(lsDataCompleta.Substring(6, 2));

            liHora = Convert.ToInt16(lsHoraCompleta.Substring(0, 2));
            liMinuto = Convert.ToInt16(lsHoraCompleta.Substring(2, 2));

            lDadosBackup.dataHoraAgendada = new DateTime(liAno, liMes, liDia, liHora, liMinuto, 0);
            lDadosBackup.adaptarUploadS3 = 3;

            return lDadosBackup;
        }

        private String getFiltroSQL(DadosBackup aDadosBackup)
        {
            // A row is identified by its exact scheduled minute plus its type. A full backup and a
            // modification backup at the same time therefore stay distinct.
            return " WHERE DATA_HORA_AGENDADA = " + Utils.getDateTimeFormatoBanco(aDadosBackup.dataHoraAgendada) + " AND TIPO = " + aDadosBackup.tipo;
        }        

        private void marcarBackupsAtrasados()
        {
            String lsFiltro, lsSQL;
            // Seconds are zeroed before the cutoff is taken one minute earlier. At 10:05:40 the
            // cutoff is 10:04:00, so a row at 10:03 is marked late and one at 10:04 is not.
            DateTime ldtDataHora = Utils.getDateTimeSegundosZerado(DateTime.Now);
            lsFiltro = " WHERE SITUACAO = 0";
            lsSQL = DadosBackup.isSQL + lsFiltro;
            ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Verificando backups atrasados...");
            try
            {
                using (DataTable ldtDadosBackup = iControleAplicacao.iConexao.getDadosSelect(lsSQL, "GEBACKUP_NUVEM_BACKUPS"))
                {
                    foreach (DataRow ldrDadosBackup in ldtDadosBackup.Rows)
                    {
                        DadosBackup lDadosBackup = new DadosBackup(ldrDadosBackup);

                        if (lDadosBackup.dataHoraAgendada < ldtDataHora.AddMinutes(-1))
                        {
                            // Overdue pending rows get -5, which realizarUpload still accepts for
                            // an upload.
                            lDadosBackup.situacao = -5;
                            lDadosBackup.alteraDataRow(ldrDadosBackup);
                        }
                    }
                    using (DataTable ldtRetornoCommit = ldtDadosBackup.GetChanges())
                    {
                        if (ldtRetornoCommit != null)
                        {
                            // Only the changed rows are written back. Errors are logged and do not
                            // stop the send.
                            iControleAplicacao.iConexao.updateDataTable(ldtRetornoCommit.GetChanges(), lsSQL);
                        }
                    }
                }
            }
            catch (Exception lExcecao)
            {
                ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Erro ao verificar backups atrasados", lExcecao);
            }
        }

        private void limparConfiguracaoNotificacoes()
        {
            try
            {
                DadosConfiguracaoNotificacoes lDadosConfiguracaoNotificacoes = iControleAplicacao.iControleBanco.getDadosConfiguracaoNotificacoes();

                if (lDadosConfiguracaoNotificacoes != null)
                {
                    // The three notification flags are zeroed and saved only when at least one is
                    // set, so an already clear record causes no write.
                    if (lDadosConfiguracaoNotificacoes.backupErro != 0 ||
                        lDadosConfiguracaoNotificacoes.backupSucesso != 0 ||
                        lDadosConfiguracaoNotificacoes.envioErro != 0)
                    {
                        lDadosConfiguracaoNotificacoes.backupErro = 0;
                        lDadosConfiguracaoNotificacoes.backupSucesso = 0;
                        lDadosConfiguracaoNotificacoes.envioErro = 0;

                        iControleAplicacao.iControleBanco.salvarDadosConfiguracaoNotificacoes(lDadosConfiguracaoNotificacoes);
                    }

                }
            }
            catch (Exception lExcecao)
            {
                ControleLog.inserirLogBanco(iControleAplicacao.iConexao, "Erro ao excluir as configurações de notificação", lExcecao);
            }
        }

        private void limparLogs()
        {
            // Log rows older than 90 days are deleted. The cutoff uses the same date formatting as
            // the backup filters.
            String lsSQL = "DELETE FROM BETHADBA.GEBACKUP_NUVEM_LOGS" +
                           " WHERE DATA_HORA < " + Utils.getDateTimeFormatoBanco(DateTime.Now.AddDays(-90));

            iControleAplicacao.iConexao.executaSQL(lsSQL);
        }

        /// <summary>
        /// Weekly schedule read from the INI file. iiDiaCompleto uses 0 for Sunday, matching
        /// (int)DayOfWeek, and each list holds the modification backup times for one weekday.
        /// </summary>
        public class AgendaDW
        {
            public Int32 iiDiaCompleto;
            public TimeSpan itsHoraCompleto;

            public List<TimeSpan> itsHorariosModificacaoDomingo = new List<TimeSpan>();
            public List<TimeSpan> itsHorariosModificacaoSegunda = new List<TimeSpan>();
            public List<TimeSpan> itsHorariosModificacaoTerca = new List<TimeSpan>();
            public List<TimeSpan> itsHorariosModificacaoQuarta = new List<TimeSpan>();
            public List<TimeSpan> itsHorariosModificacaoQuinta = new List<TimeSpan>();
            public List<TimeSpan> itsHorariosModificacaoSexta = new List<TimeSpan>();
            public List<TimeSpan> itsHorariosModificacaoSabado = new List<TimeSpan>();

            /// <summary>
            /// Returns the list object itself, not a copy. Each of the seven weekdays is mapped, so
            /// the result is non-null as long as the lists have not been replaced with null.
            /// </summary>
            public List<TimeSpan> getListaHorariosPorDia(DayOfWeek aDia)
            {
                List<TimeSpan> lRetorno = null;

                switch (aDia)
                {
                    case DayOfWeek.Sunday:
                        lRetorno = itsHorariosModificacaoDomingo;
                        break;
                    case DayOfWeek.Monday:
                        lRetorno = itsHorariosModificacaoSegunda;
                        break;
                    case DayOfWeek.Tuesday:
                        lRetorno = itsHorariosModificacaoTerca;
                        break;
                    case DayOfWeek.Wednesday:
                        lRetorno = itsHorariosModificacaoQuarta;
                        break;
                    case DayOfWeek.Thursday:
                        lRetorno = itsHorariosModificacaoQuinta;
                        break;
                    case DayOfWeek.Friday:
                        lRetorno = itsHorariosModificacaoSexta;
                        break;
                    case DayOfWeek.Saturday:
                        lRetorno = itsHorariosModificacaoSabado;
                        break;
                }

                return lRetorno;
            }
        }

    }
}
