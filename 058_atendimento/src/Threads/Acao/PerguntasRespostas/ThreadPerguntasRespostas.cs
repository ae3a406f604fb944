/*
 * Runs the questions-and-answers download on a schedule. Each cycle first checks that an
 * integration user and password are set and that login succeeds. Inside the time window, it
 * inserts an open action row, uses that row's code in the logs and waits a random delay. It then
 * authenticates, checks versions, saves the last check time and deletes removed records, and
 * always marks the action done. Every cycle ends with a wait. processoThread connects, runs the
 * cycle once in mono-user mode or repeatedly until ibParar is set, and then marks the group
 * Stopped.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;
using atendimento.Enums;
using atendimento.Threads.Acao;
using atendimento.Controle.PerguntasRespostas;
using System.Threading;
using atendimento.Solbenor;
using atendimento.Solbenor.Contabil;
using atendimento.Threads.Acao.Legado;

namespace atendimento.Threads.Acao.PerguntasRespostas
{
    class ThreadPerguntasRespostas : Legado.ThreadAcao
    {
        /// <summary>
        /// Metodo que é inicializado na classe passada pelo controle de thread, neste método fazemos a chamada das outras rotinas
        /// principais para realização do processo do utilitário no cliente, esta rotina principal tem o metodo iniciaProcesso, o
        /// qual processa as tabelas da fonte, e tambem as realiza o destino.
        /// </summary>
        protected override GeneralReturns nucleoProcessoThread()
        {
            // Always returns Success; an exception from the download steps still reaches
            // processoThread after the finally block runs.
            GeneralReturns retorno = GeneralReturns.Success;

            carregaDadosIntegra();

            bool lbExisteUsuario;
            // lbExisteUsuario tells whether both user and password were set, which decides below
            // whether a failed login is logged.
            if (usuariosValidosIntegra(out lbExisteUsuario))
            {
                if (isHoraExecucaoThread())
                {
                    // The action row is inserted before getCodigoAcao, so the MAX over open rows
                    // for table 71 finds it and the log carries its code.
                    insereAcaoPerguntasRespostas();

                    iGravaLogGeral.ilCodigoAcao = getCodigoAcao();

                    iGravaLogGeral.gravarLog("Inicio processo de verificação de novos pacotes.", 1, 0);

                    try
                    {
                        ControlePerguntasRespostas lControlePerguntasRespostas = new ControlePerguntasRespostas();
                        lControlePerguntasRespostas.iConexao = iConexao;
                        lControlePerguntasRespostas.iGravaLog = iGravaLogGeral;

                        // The random delay comes after the action row exists and before
                        // authentication.
                        aguardarTempoRandomico();

                        if (lControlePerguntasRespostas.autentica())
                        {
                            // The check time is saved only when verificaVersoes returns true;
                            // otherwise isHoraExecucaoThread still sees the older time, and the
                            // download is tried again in the next cycle.
                            if (lControlePerguntasRespostas.verificaVersoes())
                            {
                                insereUltimaVerificacao();
                            }
                        }

                        lControlePerguntasRespostas.deletaRegistrosExcluidos();

                    }
                    finally
                    {
                        // Runs even when authentication fails or a step throws, closing every open
                        // action row of table 71.
                        marcarAcaoConcluida();
                        iGravaLogGeral.gravarLog("Fim processo de verificação de novos pacotes.", 1, 0);
                    }
                }
            }
            else
            {
                string statusMessage = "Perguntas e Respostas : Usuário não habilitado ou possui senha incorreta para conteúdo contábil tributário, não será realizado" +
                                       " download das perguntas e respostas";

                // Logged only when user and password are set but login failed; blank credentials
                // stay silent.
                if (lbExisteUsuario)
                {
                    ControleEventLog.of_incluir_log(statusMessage, "");
                    iGravaLogGeral.gravarLog(statusMessage, 1, 0);
                }
            }

            // The wait follows every cycle, including those outside the time window.
            aguardar();

            return retorno;
        }

        /// <summary>
        /// método de controle de thread, este método que chama o método nucleoProcessoThread, ou seja, no caso de repetição da thread
        /// </summary>
        protected override void processoThread()
        {
            // A failure while setting the Stopped status in the catch block is ignored so that the
            // finally block still disconnects.
            try
            {
                iGravaLogGeral.iiGrupo = atendimento.Enums.ExecutionGroup.QuestionsAndAnswers;
                iGravaLogGeral.iiTabela = atendimento.Enums.TransferTables.PerguntasERespostas;

                if (conectarBanco())
                {
                    inicializa();

                    // In mono-user mode the core runs once, and ibThreadIniciada is not reset in
                    // finally.
                    if (iArgumento.ibMonoUsuario)
                    {
                        nucleoProcessoThread();
                    }
                    else
                    {
                        while (true)
                        {
                            if (iArgumento.ibParar)
                            {
                                break;
                            }

                            nucleoProcessoThread();
                        }
                    }

                    iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Stopped);

                    iConexao.desconectar();
                }
            }
            catch(Exception ex)
            {
                iGravaLogGeral.gravarLog(ex.Message + " Principal ST:" + ex.StackTrace.ToString(), 1, 0);
                try { iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Stopped); } catch (Exception) { }
            }
            finally
            {
                iConexao.desconectar();

                if (!iArgumento.ibMonoUsuario)
                {
                    iArgumento.ibThreadIniciada = false;
                }
            }
        }

        /// <summary>
        /// Metodo que aguarda um tempo aleatório de até 60 segundos antes da verificação dos pacotes.
        /// </summary>
        private void aguardarTempoRandomico()
        {
            // Random.Next(1, 60) excludes 60, so the delay is 1 to 59 seconds. For example, 37
            // gives up to 37 one-second sleeps, ended early by ibParar or by ibAguardarSleep
            // turning false.
            Random oRandom = new Random();
            int tempoAguardar = oRandom.Next(1, 60);
            long tempoAguardado = 0;

            while (true)
            {
                if (tempoAguardado >= tempoAguardar)
                {
                    break;
                }

                if (iArgumento.ibParar)
                {
                    break;
                }

                if (ibAguardarSleep == false)
                {
                    break;
                }

                tempoAguardado++;

                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Metodo que chama o aguardar de 60 segundos sempre que não encontrar usuario/senha informados.
        /// </summary>
        protected override void aguardar()
        {
            // Credentials are reloaded before the wait is chosen. With both set, the base wait is
            // used; otherwise a 60-second wait is polled once per second.
            bool isExisteUsuario = true;

            carregaDadosIntegra();
            if (String.IsNullOrEmpty(iIntegra.Usuario) || String.IsNullOrEmpty(iIntegra.Senha))
            {
                isExisteUsuario = false;
            }

            if (isExisteUsuario)
            {
                base.aguardar();
            }
            else
            {
                long totalTempoEspera = 0;
                long totalTempoEsperado = 0;
                totalTempoEsperado = 60;

                // The group shows WaitingSleep only during this wait and returns to Started
                // afterwards, even when the wait ends early.
                iControleStatusGrupo.atualizaStatusGrupo(atendimento.Enums.ExecutionGroupStatus.WaitingSleep);

                while (true)
                {
                    if (totalTempoEspera >= totalTempoEsperado)
                    {
                        break;
                    }
                    if (iArgumento.ibParar == true)
                    {
                        break;
                    }
                    if (ibAguardarSleep == false)
                    {
                        break;
                    }

                    totalTempoEspera++;

                    System.Threading.Thread.Sleep(1000);
                }

                iControleStatusGrupo.atualizaStatusGrupo(atendimento.Enums.ExecutionGroupStatus.Started);
            }
        }

        /// <summary>
        /// Metodo utilizado para verificar se no momento da execução da thread é o horario programado para atualização
        /// das perguntas e respostas.
        /// </summary>
        public bool isHoraExecucaoThread()
        {
            bool lbUltimaVerificacaoHora = false;
            DateTime ldUltimaVerificacao;
            // Formatting to a string and parsing back drops fractions of a second from the current
            // time.
            DateTime ldDataAtual = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            string stringSQL;
            // Fixed past default used when the table has no row, which makes the first check
            // behave as a new day.
            string resultUltimaVerificacao = "2017-04-01 00:00:00";

            stringSQL = "SELECT ULTIMA_VERIFICACAO FROM BETHADBA.GEPRULTIMA_VERIFICACAO";
            using (System.Data.DataTable iDataSet = iConexao.getDadosSelect(stringSQL, "ULTIMA_VERIFICACAO"))
            {
                if (iDataSet.Rows.Count > 0)
                {
                    resultUltimaVerificacao = iDataSet.Rows[0]["ULTIMA_VERIFICACAO"].ToString();
                }
            }

            // DateTime.Parse throws when the stored text does not parse, and the exception
            // propagates to the caller.
            ldUltimaVerificacao = DateTime.Parse(resultUltimaVerificacao);

            // When already checked today, it runs again only if the last check was before 12:30
            // and it is now 12:30 or later. For example, last check 09:00 and now 13:00 gives
            // true; last check 12:40 gives false.
            if (ldUltimaVerificacao.Day == ldDataAtual.Day && ldUltimaVerificacao.Month == ldDataAtual.Month && ldUltimaVerificacao.Year == ldDataAtual.Year)
            {
                if (ldUltimaVerificacao.Hour == 12)
                {
                    if (ldUltimaVerificacao.Minute >= 30)
                    {
                        lbUltimaVerificacaoHora = false;
                    }
                    else
                    {
                        lbUltimaVerificacaoHora = ldDataAtual.Hour > 12 || (ldDataAtual.Hour == 12 && ldDataAtual.Minute >= 30);
                    }
                }
                else if (ldUltimaVerificacao.Hour > 12)
                {
                    lbUltimaVerificacaoHora = false;
                }
                else
                {
                    if (ldDataAtual.Hour == 12 && ldDataAtual.Minute >= 30)
                    {
                        lbUltimaVerificacaoHora = true;
                    }
                    else if (ldDataAtual.Hour > 12)
                    {
                        lbUltimaVerificacaoHora = true;
                    }
                    else
                    {
                        lbUltimaVerificacaoHora = false;
                    }
                }
            }
            else
            {
                // On any other day, and with no stored check, the check opens at 08:30: 08:29
                // gives false, while 08:30 and 15:00 give true. Because each run saves its time,
                // this allows at most two runs a day, for example 09:00 and then 12:30 or later.
                if (ldDataAtual.Hour == 8 && ldDataAtual.Minute >= 30)
                {
                    lbUltimaVerificacaoHora = true;
                }
                else if (ldDataAtual.Hour > 8)
                {
                    lbUltimaVerificacaoHora = true;
                }
                else
                {
                    lbUltimaVerificacaoHora = false;
                }
            }


            return lbUltimaVerificacaoHora;
        }

        /// <summary>
        /// Metodo que insere o registro da ultima verificação de perguntas e respostas para o cliente.
        /// </summary>
        public void insereUltimaVerificacao()
        {
            // Keeps a single timestamp: existing rows are updated, or a row is inserted when the
            // table is empty. The local time is written as yyyy-MM-dd HH:mm:ss, and failures are
            // only logged.
            string sqlInsert = "";
            sqlInsert = "SELECT ULTIMA_VERIFICACAO FROM BETHADBA.GEPRULTIMA_VERIFICACAO";
            using (DataTable iDataSetUltimaVerificacao = iConexao.getDadosSelect(sqlInsert, "ULTIMA_VERIFICACAO"))
            {
                if (iDataSetUltimaVerificacao.Rows.Count > 0)
                {
                    sqlInsert = "";
                    sqlInsert = "UPDATE BETHADBA.GEPRULTIMA_VERIFICACAO SET ULTIMA_VERIFICACAO = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    try
                    {
                        iConexao.executaSQL(sqlInsert);
                    }
                    catch (Exception e)
                    {
                        iGravaLogGeral.gravarLog("Erro ao atualizar registro de ultima verificação no banco de dados: " + e.Message, 1, 0);
                    }
                }
                else
                {
                    sqlInsert = "";
                    sqlInsert = "INSERT BETHADBA.GEPRULTIMA_VERIFICACAO VALUES('" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";
                    try
                    {
                        iConexao.executaSQL(sqlInsert);
                    }
                    catch (Exception e)
                    {
                        iGravaLogGeral.gravarLog("Erro ao atualizar registro de ultima verificação no banco de dados: " + e.Message, 1, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Metodo que insere nova ação para processamento do importador de perguntas e respostas.
        /// </summary>
        public void insereAcaoPerguntasRespostas()
        {
            StringBuilder sqlInsert = new StringBuilder();
            // Inserts an open action with STATUS 0 for table 71 using fixed values. If this insert
            // fails, it is only logged, and getCodigoAcao may then find no open row.
            sqlInsert.Append(" INSERT BETHADBA.GEATENDIMENTOACOES (CODIGO_TABELA, CLAUSULA, ACAO, STATUS, CODI_EMP, ORDEM, ORIGEM_ACAO, DATA_INSERCAO    , ORIGEM_REENVIO_ERRO, ORIGEM_REENVIO_ACAO_ERRO, I_FILIAL, NUMERO_TENTATIVAS, EMPRESA_USA_DA, INCLUSAO_EMPRESA) ");
            sqlInsert.Append(" VALUES(71,'CLAUSULA PERGUNTAS_RESPOSTAS',1,0,0,0,0, CURRENT TIMESTAMP,0,0,0,0,0,0) ");
            try
            {
                iConexao.executaSQL(sqlInsert.ToString());
            }
            catch (Exception e)
            {
                iGravaLogGeral.gravarLog("Erro ao inserir ação de registro de recebimento do perguntas e respostas no banco de dados: " + e.Message, 1, 0);
            }
        }

        /// <summary>
        /// Metodo que marca a ação como concluida.
        /// </summary>
        public void marcarAcaoConcluida()
        {
            string sqlUpdate = "";
            // Closes all open rows of table 71 at once, including any left by earlier cycles.
            sqlUpdate = " UPDATE BETHADBA.GEATENDIMENTOACOES SET STATUS = 1 WHERE CODIGO_TABELA = 71 AND STATUS = 0 ";
            try
            {
                iConexao.executaSQL(sqlUpdate);
            }
            catch (Exception e)
            {
                iGravaLogGeral.gravarLog("Erro ao marcar ação de registro de recebimento do perguntas e respostas no banco de dados para concluída: " + e.Message, 1, 0);
            }
        }

        /// <summary>
        /// Metodo que busca o último código de registro de ação de PR para o banco de dados local;
        /// </summary>
        public long getCodigoAcao()
        {
            long lResult = 0;
            string sqlSelect = "";
            try
            {
                // With no open row, MAX yields NULL, whose string form is empty, so long.Parse
                // throws; the error is logged and 0 is returned.
                sqlSelect = "SELECT MAX(CODIGO) AS CODIGO_MAXIMO FROM BETHADBA.GEATENDIMENTOACOES WHERE CODIGO_TABELA = 71 AND STATUS = 0";
                using (DataTable iDataSet = iConexao.getDadosSelect(sqlSelect, "SELECT_MAX_CODIGO_ACOES"))
                {
                    lResult = long.Parse(iDataSet.Rows[0]["CODIGO_MAXIMO"].ToString());
                }
            }
            catch (Exception e)
            {
                iGravaLogGeral.gravarLog("Erro ao buscar codigo da ação de registro de recebimento do perguntas e respostas no banco de dados : " + e.Message, 1, 0);
            }

            return lResult;
        }

        /// <summary>
        /// Metodo que verifica se realmente existe usuário e senha para o produto pré contábil.
        /// </summary>
        public bool usuariosValidosIntegra(out bool abExisteUsuario)
        {
            // abExisteUsuario is true when both user and password are non-empty, even if the login
            // then fails. The result is true only when the login also succeeds.
            bool lbResult = false;

            carregaDadosIntegra();
            lbResult = !(String.IsNullOrEmpty(iIntegra.Usuario) || String.IsNullOrEmpty(iIntegra.Senha));

            abExisteUsuario = lbResult;
            if (lbResult)
            {
                lbResult = iIntegra.efetuaLoginIntegraVerificaUsuario();
            }

            return lbResult;
        }
    }
}
