/*
 * Runs the periodic check for new solutions-center packages. processoThread connects and then runs
 * nucleoProcessoThread once in single-user mode, or repeatedly until iArgumento.ibParar is set.
 * Each pass reads the last-verification timestamp from GECSULTIMA_VERIFICACAO and decides whether
 * a daily window (05:30, 12:30, 19:30) is due. When it is due, the pass inserts a pending table-73
 * action, logs under its code, waits a random delay, and authenticates and checks versions through
 * ControleCentralSolucoes. It stores a new timestamp only when both steps succeed, then closes the
 * pending actions.
 */
using atendimento.Controle.CentralSolucoes;
using atendimento.Enums;
using atendimento.Threads.Acao.Legado;
using System;
using System.Data;
using System.Text;
using System.Threading;

namespace atendimento.Threads.Acao.CentralSolucoes
{
    /// <summary>
    /// Thread responsável por atualizar pacotes para download da central de soluções.
    /// </summary>
    class ThreadCentralSolucoes : ThreadAcao
    {
        /// <summary>
        /// Método que é executado no getRotina de thread.
        /// </summary>
        protected override GeneralReturns nucleoProcessoThread()
        {
            GeneralReturns leRetorno = GeneralReturns.Success;

            // When no window is due, the pass skips straight to aguardar, which paces the service
            // loop.
            if (isHoraExecucaoThread())
            {
                // The row is inserted before getCodigoAcao, so the MAX(CODIGO) query can find it
                // and this run's logs carry its code.
                insereAcaoCentraldeSolucoes();

                iGravaLogGeral.ilCodigoAcao = getCodigoAcao();

                iGravaLogGeral.gravarLog("Inicio processo de verificação de novos pacotes.", 1, 0);

                try
                {
                    ControleCentralSolucoes ccs = new ControleCentralSolucoes();
                    ccs.iConexao = iConexao;
                    ccs.iGravaLog = iGravaLogGeral;

                    aguardarTempoRandomico();

                    // The && operator short-circuits, so verificaVersoes runs only after a
                    // successful autentica. The timestamp is written only when both return true. A
                    // failed run therefore stays due and is tried again on the next pass.
                    if (ccs.autentica() && ccs.verificaVersoes())
                    {
                        insereUltimaVerificacao();
                    }

                    // This runs whether or not authentication and the version check succeeded.
                    ccs.deletaRegistrosExcluidos();
                }
                finally
                {
                    // This sits in finally, so pending table-73 actions are closed even when
                    // ControleCentralSolucoes throws. The exception still reaches processoThread's
                    // catch.
                    marcarAcaoConcluida();
                    
                    iGravaLogGeral.gravarLog("Fim processo de verificação de novos pacotes.", 1, 0);
                }
            }

            aguardar();

            return leRetorno;
        }

        /// <summary>
        /// Processo de inicialização da thread para baixar os pacotes de ajuda
        /// </summary>
        protected override void processoThread()
        {
            try
            {
                // The group and table are set before connecting, so every later log line is tagged
                // with them.
                iGravaLogGeral.iiGrupo = ExecutionGroup.SolutionsCenter;
                iGravaLogGeral.iiTabela = TransferTables.PerguntasESolucoes;

                if (conectarBanco())
                {
                    inicializa();

                    //Permite rotina executável (monousuario).
                    if (iArgumento.ibMonoUsuario)
                    {
                        // In single-user mode there is exactly one pass and no loop.
                        nucleoProcessoThread();
                    }
                    //Rotina de servico (multiusuario).
                    else
                    {
                        //Loop eterno de execução.
                        while (true)
                        {
                            //Se o objeto de comunicacao tiver setteado como verdadeiro finaliza a thread.
                            if (iArgumento.ibParar)
                            {
                                break;
                            }

                            // ibParar is checked before each pass. The aguardar at the end of
                            // nucleoProcessoThread keeps this loop from spinning.
                            nucleoProcessoThread();
                        }
                    }

                    iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Stopped);

                    iConexao.desconectar();
                }
            }
            catch (Exception ex)
            {
                // The log is written first. Setting the Stopped status is then attempted, and any
                // failure there is swallowed so the finally block still runs.
                iGravaLogGeral.gravarLog(ex.Message + " Principal ST:" + ex.StackTrace.ToString(), 1, 0);
                try { iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Stopped); } catch (Exception) { }
            }
            finally
            {
                // The finally block disconnects on every exit path, including after an exception.
                iConexao.desconectar();
                if (!iArgumento.ibMonoUsuario)
                {
                    // Only the service mode clears ibThreadIniciada, which marks the thread as no
                    // longer running.
                    iArgumento.ibThreadIniciada = false;
                }
            }
        }

        /// <summary>
        /// Método para aguardar número randômico de tempo.
        /// </summary>
        private void aguardarTempoRandomico()
        {
            Random rand = new Random();
            // The upper bound of Random.Next is exclusive, so the wait is 1 to 59 one-second
            // sleeps.
            int lliAguardarTempo = rand.Next(1, 60);
            long i = 0;

            //Loop para travar a execução até atingir a quantidade estabelecida no objeto.
            while (i < lliAguardarTempo)
            {
                // A stop request or a false ibAguardarSleep ends the wait before the full delay.
                if (iArgumento.ibParar) break;
            
                //Para aguardar thread de monitoramento.
                if (!ibAguardarSleep)
                {
                    return;
                }

                i++;
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Verifica se é o horario de executar a thread.
        /// </summary>
        /// <returns>Retorna "true" se for o horario e "false" caso não seja.</returns>
        public bool isHoraExecucaoThread()
        {
            DateTime loDataUltimaVerificacao;
            // Formatting and parsing again drops the milliseconds from the current time.
            DateTime loAtual = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            bool lbHoraAtualizacao = false;
            string lsComando;

            // If the table is empty, this past date makes the days differ, so the check is due
            // from 05:30 on any day.
            string lsDataUltimaVerificacao = "2017-04-01 00:00:00";
            lsComando = "SELECT ULTIMA_VERIFICACAO FROM MELTADEX.GECSULTIMA_VERIFICACAO";
            using (DataTable ldtDados = iConexao.getDadosSelect(lsComando, "ULTIMA_VERIFICACAO"))
            {
                if (ldtDados.Rows.Count > 0)
                {
                    lsDataUltimaVerificacao = ldtDados.Rows[0]["ULTIMA_VERIFICACAO"].ToString();
                }
            }
            loDataUltimaVerificacao = DateTime.Parse(lsDataUltimaVerificacao);

            // On the same calendar day, the time of the last check picks the next window. After
            // 19:30, nothing more is due today. From 12:30, the check is due at 19:30. From 05:30,
            // it is due at 12:30. Example: last check at 13:00, now 19:45, result true. Now 18:00,
            // result false.
            if (loDataUltimaVerificacao.Day == loAtual.Day && loDataUltimaVerificacao.Month == loAtual.Month && loDataUltimaVerificacao.Year == loAtual.Year)
            {
                    if (loDataUltimaVerificacao.Hour > 19 || (loDataUltimaVerificacao.Hour == 19 && loDataUltimaVerificacao.Minute >= 30))
                        lbHoraAtualizacao = false;
                    else if (loDataUltimaVerificacao.Hour > 12 || (loDataUltimaVerificacao.Hour == 12 && loDataUltimaVerificacao.Minute >= 30))
                    {
                        if (loAtual.Hour > 19 || (loAtual.Hour == 19 && loAtual.Minute >= 30))
                            lbHoraAtualizacao = true;
                        else
                            lbHoraAtualizacao = false;
                    }
                    else if (loDataUltimaVerificacao.Hour > 5 || (loDataUltimaVerificacao.Hour == 5 && loDataUltimaVerificacao.Minute >= 30))
                    {
                        if (loAtual.Hour > 12 || (loAtual.Hour == 12 && loAtual.Minute >= 30))
                            lbHoraAtualizacao = true;
                        else
                            lbHoraAtualizacao = false;
                    }
            }
            else
            {
                // On a different day, the check is due as soon as the current time reaches 05:30.
                // Example: last check yesterday at 20:00, now 06:10, result true.
                if (loAtual.Hour > 5 || (loAtual.Hour == 5 && loAtual.Minute >= 30))
                    lbHoraAtualizacao = true;
                else
                    lbHoraAtualizacao = false;
            }

            return lbHoraAtualizacao;
        }

        /// <summary>
        /// Inserir a última verificação.
        /// </summary>
        public void insereUltimaVerificacao()
        {
            string comandosql = "";

            comandosql = "SELECT ULTIMA_VERIFICACAO FROM MELTADEX.GECSULTIMA_VERIFICACAO";
            // The table is treated as a single row: it is updated if a row exists and inserted if
            // not. The timestamp uses the same yyyy-MM-dd HH:mm:ss format that
            // isHoraExecucaoThread parses.
            using (DataTable ldtDados = iConexao.getDadosSelect(comandosql, "ULTIMA_VERIFICACAO"))
            {
                if (ldtDados.Rows.Count > 0)
                {
                    try
                    {
                        comandosql = "";
                        // The UPDATE has no WHERE clause, so every row in the table gets the new
                        // timestamp.
                        comandosql = "UPDATE MELTADEX.GECSULTIMA_VERIFICACAO SET ULTIMA_VERIFICACAO = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                        iConexao.executaSQL(comandosql);
                    }
                    catch (Exception ex)
                    {
                        iGravaLogGeral.gravarLog("Erro ao atualizar registro de ultima verificação da central de solucoes no banco de dados: " + ex.Message, 1, 0);
                    }
                }
                else
                {
                    try
                    {
                        comandosql = "";
                        comandosql = "INSERT MELTADEX.GECSULTIMA_VERIFICACAO VALUES('" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";
                        iConexao.executaSQL(comandosql);
                    }
                    catch (Exception ex)
                    {
                        iGravaLogGeral.gravarLog("Erro ao atualizar registro de ultima verificação da central de solucoes no banco de dados: " + ex.Message, 1, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Inserir ação central de soluções.
        /// </summary>
        public void insereAcaoCentraldeSolucoes()
        {
            StringBuilder lsComandoSql = new StringBuilder();
            
            lsComandoSql.Append(" INSERT MELTADEX.GEATENDIMENTOACOES (CODIGO_TABELA, CLAUSULA, ACAO, STATUS, CODI_EMP, ORDEM, ORIGEM_ACAO, DATA_INSERCAO    , ORIGEM_REENVIO_ERRO, ORIGEM_REENVIO_ACAO_ERRO, I_FILIAL, NUMERO_TENTATIVAS, EMPRESA_USA_DA, INCLUSAO_EMPRESA) ");
            // The new action uses table code 73, ACAO 1, Pending status and the current timestamp,
            // with the other columns set to 0.
            lsComandoSql.Append(" VALUES(73,'CLAUSULA CENTRAL DE SOLUCOES',1," + (int)ActionStatus.Pending + ",0,0,0, CURRENT TIMESTAMP,0,0,0,0,0,0) ");

            try
            {
                // A failure is only logged. The pass goes on, and getCodigoAcao may then pick up
                // an older pending row.
                iConexao.executaSQL(lsComandoSql.ToString());
            }
            catch (Exception ex)
            {
                iGravaLogGeral.gravarLog("Erro ao inserir ação de registro de recebimento da central de solucoes no banco de dados: " + ex.Message, 1, 0);
            }
        }

        /// <summary>
        /// Marca ação central de soluções como concluída.
        /// </summary>
        public void marcarAcaoConcluida()
        {
            string comandosql = "";
            // This writes STATUS 1 to every table-73 action still Pending, not only the one
            // inserted in this pass.
            comandosql = " UPDATE MELTADEX.GEATENDIMENTOACOES SET STATUS = 1 WHERE CODIGO_TABELA = 73 AND STATUS = " + (int)ActionStatus.Pending;

            try
            {
                iConexao.executaSQL(comandosql);
            }
            catch (Exception ex)
            {
                iGravaLogGeral.gravarLog("Erro ao marcar ação de registro de recebimento da central de solucoes no banco de dados para concluída: " + ex.Message, 1, 0);
            }
        }

        /// <summary>
        /// Retorna Codigo da ultima ação central de soluções.
        /// </summary>
        public long getCodigoAcao()
        {
            long llcodigo = 0;
            string comandosql = "";
            try
            {
                // The highest code among pending table-73 actions is taken. If none exists, MAX
                // yields NULL and long.Parse fails. The error is logged and 0 is returned.
                comandosql = "SELECT MAX(CODIGO) AS CODIGO_MAXIMO FROM MELTADEX.GEATENDIMENTOACOES WHERE CODIGO_TABELA = 73 AND STATUS = " + (int)ActionStatus.Pending;
                using (DataTable ldtDados = iConexao.getDadosSelect(comandosql, "SELECT_MAX_CODIGO_ACOES_CENTRALSOLUCOES"))
                {
                    llcodigo = long.Parse(ldtDados.Rows[0]["CODIGO_MAXIMO"].ToString());
                }
            }
            catch (Exception ex)
            {
                iGravaLogGeral.gravarLog("Erro ao buscar codigo da ação de registro de recebimento da central de solucoes no banco de dados : " + ex.Message, 1, 0);
            }
            return llcodigo;
        }
    }
}
