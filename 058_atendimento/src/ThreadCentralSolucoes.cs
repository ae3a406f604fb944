/*
 * Solutions-center worker: when the schedule allows, a pass registers a pending table-73 action,
 * logs under its code, waits a random delay, authenticates and checks versions through
 * CentralSolucoes, stores the check time on success, deletes removed records and marks the action
 * done. processoThread runs one pass in single-user mode or loops until a stop is requested, and
 * aguardar runs at the end of every pass. isHoraExecucaoThread reads the GECSULTIMA_VERIFICACAO
 * table, and only a fully successful check moves it forward through insereUltimaVerificacao, so
 * failed passes can run again.
 */
using System;
using System.Data;
using System.Text;
using atendimento.ConexoesDBODBC;

namespace atendimento
{
    class ThreadCentralSolucoes : ThreadAcao
    {
        /// <summary>
        /// Returns 1 on every pass, and processoThread discards the value. When the schedule says
        /// no pass is due, only aguardar runs.
        /// </summary>
        protected override long nucleoProcessoThread()
        {
            const long liRetorno = 1;

            if (isHoraExecucaoThread())
            {
                // Must run before getCodigoAcao, which takes the highest pending table-73 code and
                // so finds this new row; a failed insert is only logged, leaving an older pending
                // code or 0.
                insereAcaoCentraldeSolucoes();
                iGravaLogGeral.ilCodigoAcao = getCodigoAcao();
                iGravaLogGeral.gravarLog("Inicio processo de verificação de novos pacotes.", 1);

                // The finally marks the action concluded and logs the end even when a step throws;
                // the exception still reaches processoThread, which logs it and ends the thread.
                try
                {
                    var centralSolucoes = new CentralSolucoes() 
                        { iConexao = iConexao, iGravaLog = iGravaLogGeral };

                    // Pauses a random 1 to 59 seconds before contacting the remote service.
                    aguardarTempoRandomico();
                    // && short-circuits, so verificaVersoes runs only after autentica succeeds;
                    // the last-check time advances only when both return true, so a failed pass
                    // leaves the schedule open.
                    if (
                        centralSolucoes.autentica() &&
                        centralSolucoes.verificaVersoes()
                       )
                    {
                        insereUltimaVerificacao();
                    }

                    centralSolucoes.deletaRegistrosExcluidos();


                }
                finally
                {
                    marcarAcaoConcluida();
                    iGravaLogGeral.gravarLog("Fim processo de verificação de novos pacotes.", 1);
                }
            }

            aguardar();

            return liRetorno;
        }

        /// <summary>
        /// Sets the logger's group and table before anything is logged, connects, initializes, then
        /// runs a single pass in single-user mode or keeps running passes until ibParar is set.
        /// </summary>
        protected override void processoThread()
        {
            try
            {
                /* processo */

                iGravaLogGeral.iiGrupo = Constantes.CODIGO_GRUPO_CENTRAL_SOLUCOES;
                iGravaLogGeral.iiTabela = (int)Constantes.CODIGO_TABELA_PERGUNTAS_SOLUCOES;

                if (conectarBanco())
                {
                    inicializa();

                    if (iArgumento.ibMonoUsuario)
                    {
                        nucleoProcessoThread();
                    }
                    else
                    {
                        while (true)
                        {
                            if (iArgumento.ibParar)
                                break;

                            nucleoProcessoThread();
                        }
                    }

                    iControleStatusGrupo.atualizaStatusGrupo(0);
                    iConexao.desconectar();
                }
            }
            catch (Exception ex)
            {
                iGravaLogGeral.gravarLog(ex.Message + " Principal ST:" + ex.StackTrace.ToString(), 1);
            }
            finally
            {
                // Runs on every exit path, so the connection is closed after an exception too;
                // clearing ibThreadIniciada records that the thread is no longer running.
                iConexao.desconectar();
                iArgumento.ibThreadIniciada = false;
            }

        }

        /// <summary>
        /// Sleeps in one-second steps up to a random total, returning early when a stop is
        /// requested or ibAguardarSleep is false.
        /// </summary>
        private void aguardarTempoRandomico()
        {
            Random rnd = new Random();

            int liQuantidadeSleep = rnd.Next(1, 60);
            long liSleep = 0;

            while (liSleep < liQuantidadeSleep)
            {
                if (iArgumento.ibParar)
                    break;

                if (!ibAguardarSleep)
                    return;

                liSleep++;
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Compares now with the stored last-check time, allowing up to three recorded checks a
        /// day: the first from 05:30, the next from 12:30 after a morning check, and the last from
        /// 19:30 after an afternoon check.
        /// </summary>
        public Boolean isHoraExecucaoThread()
        {
            var ldtUltimaVerificacao = new DateTime();
            var ldtAgora = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            var lbRetorno = false;
            string lsSql;
            // Fixed past default used when the table is empty, so the same-day test fails and a
            // pass is due from 05:30.
            string lsUltimaVerificacao = "2017-04-01 00:00:00";

            /* busca a ultima verificaçao do sistema e verifica se esta dentro do ambiente */
            lsSql = " SELECT ULTIMA_VERIFICACAO FROM BETHADBA.GECSULTIMA_VERIFICACAO";

            using (DataTable ldt = iConexao.getDadosSelect(lsSql, "ULTIMA_VERIFICACAO"))
            {
                if (ldt.Rows.Count > 0)
                {
                    lsUltimaVerificacao = ldt.Rows[0]["ULTIMA_VERIFICACAO"].ToString();
                }
            }

            // A stored value DateTime.Parse cannot read throws here, outside any try in
            // nucleoProcessoThread, so processoThread logs it and the thread stops.
            ldtUltimaVerificacao = DateTime.Parse(lsUltimaVerificacao);

            // se for o mesmo dia
            if (ldtUltimaVerificacao.Day == ldtAgora.Day &&
                ldtUltimaVerificacao.Month == ldtAgora.Month &&
                ldtUltimaVerificacao.Year == ldtAgora.Year)
            {
                // verifica se a ultima verificaçao foi depois das 19:30 
                // se sim manda exceutar apenas no proximo dia para nao influenciar na depencia do sistema NAO ATINGIR LIMITE DA API
                if (ldtUltimaVerificacao.Hour > 19 || (ldtUltimaVerificacao.Hour == 19 && ldtUltimaVerificacao.Minute >= 30))
                {
                    lbRetorno = false;
                }
                // senão verifica se a ultima verificaçao foi entre 05:30 e 12:30 com isso estimando que é manhã e existe a possibilidade de ter sido a primeira verificação do dia
                // se for a mesma manda executar
                else if ((ldtUltimaVerificacao.Hour > 5  || (ldtUltimaVerificacao.Hour == 5  && ldtUltimaVerificacao.Minute >= 30)) &&
                         (ldtUltimaVerificacao.Hour < 12 || (ldtUltimaVerificacao.Hour == 12 && ldtUltimaVerificacao.Minute < 30)))
                {
                    // Example: last check today at 08:00 gives false at 11:00 and true at 13:00.
                    if (ldtAgora.Hour > 12 || (ldtAgora.Hour == 12 && ldtAgora.Minute >= 30) )
                    {
                        lbRetorno = true;
                    }
                    else
                    {
                        lbRetorno = false;
                    }
                }
                // senão verifica se a ultima verificaçao foi depois das 12:30 com isso estimando que é tarde
                // se for a mesma manda executar
                else if (ldtUltimaVerificacao.Hour > 12 || (ldtUltimaVerificacao.Hour == 12 && ldtUltimaVerificacao.Minute >= 30))
                {
                    if (ldtAgora.Hour > 19 || (ldtAgora.Hour == 19 && ldtAgora.Minute >= 30) )
                    {
                        lbRetorno = true;
                    }
                    else
                    {
                        lbRetorno = false;
                    }
                }
            }
            else if (ldtAgora.Hour > 5 || (ldtAgora.Hour == 5 && ldtAgora.Minute >= 30)) 
            {
                lbRetorno = true;
            }
            else
            {
                lbRetorno = false;
            }

            // A same-day last check before 05:30 matches none of the three branches, so lbRetorno
            // keeps its initial false until the next day.
            return lbRetorno;
        }

        /// <summary>
        /// Records now as the last check, updating the existing row or inserting the first one into
        /// an empty table; failures are only logged, and the old time may let a later pass run
        /// again.
        /// </summary>
        public void insereUltimaVerificacao()
        {
            string lsSql = "";

            /* busca a ultima verificaçao do sistema para saber se é a primeira vez rodando aplicação*/
            lsSql = " SELECT ULTIMA_VERIFICACAO FROM BETHADBA.GECSULTIMA_VERIFICACAO";
            using (DataTable ldt = iConexao.getDadosSelect(lsSql, "ULTIMA_VERIFICACAO"))
            {
                if (ldt.Rows.Count > 0)
                {
                    try
                    {
                        /* caso já exista atualiza a ultima verificação do sistema */
                        lsSql = "";
                        lsSql = " UPDATE BETHADBA.GECSULTIMA_VERIFICACAO SET ULTIMA_VERIFICACAO = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";

                        iConexao.executaSQL(lsSql);

                    }
                    catch (Exception ex)
                    {
                        iGravaLogGeral.gravarLog("Erro ao atualizar registro de ultima verificação da central de solucoes no banco de dados: " + ex.Message);
                    }
                }
                else
                {
                    try
                    {
                        /* caso seja nulo insere pela primeira vez a ultima verificação do sistema */
                        lsSql = "";
                        lsSql = " INSERT BETHADBA.GECSULTIMA_VERIFICACAO VALUES('" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";

                        iConexao.executaSQL(lsSql);

                    }
                    catch (Exception ex)
                    {
                        iGravaLogGeral.gravarLog("Erro ao atualizar registro de ultima verificação da central de solucoes no banco de dados: " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a pending action (STATUS 0) for table 73, the value of
        /// Constantes.CODIGO_TABELA_PERGUNTAS_SOLUCOES that processoThread gives the logger; errors
        /// are logged, not rethrown.
        /// </summary>
        public void insereAcaoCentraldeSolucoes()
        {
            var sql = new StringBuilder();

            sql.Append(" INSERT BETHADBA.GEATENDIMENTOACOES (CODIGO_TABELA, CLAUSULA, ACAO, STATUS, CODI_EMP, ORDEM, ORIGEM_ACAO, DATA_INSERCAO    , ORIGEM_REENVIO_ERRO, ORIGEM_REENVIO_ACAO_ERRO, I_FILIAL, NUMERO_TENTATIVAS, EMPRESA_USA_DA, INCLUSAO_EMPRESA) ");
            sql.Append(" VALUES(73,'CLAUSULA CENTRAL DE SOLUCOES',1,0,0,0,0, CURRENT TIMESTAMP,0,0,0,0,0,0) ");

            try
            {
                iConexao.executaSQL(sql.ToString());
            }
            catch (Exception ex)
            {
                iGravaLogGeral.gravarLog("Erro ao inserir ação de registro de recebimento da central de solucoes no banco de dados: " + ex.Message);
            }
        }

        /// <summary>
        /// Sets every pending table-73 action to STATUS 1, not only the row from this pass, so any
        /// row still pending from earlier passes is closed as well.
        /// </summary>
        public void marcarAcaoConcluida()
        {
            var lsSql = "";

            lsSql = " UPDATE BETHADBA.GEATENDIMENTOACOES SET STATUS = 1 WHERE CODIGO_TABELA = 73 AND STATUS = 0 ";

            try
            {
                iConexao.executaSQL(lsSql);
            }
            catch (Exception ex)
            {
                iGravaLogGeral.gravarLog("Erro ao marcar ação de registro de recebimento da central de solucoes no banco de dados para concluída: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the highest pending table-73 code, or 0 when the query fails; with no pending
        /// row MAX yields null, long.Parse cannot read it, and the catch logs that and keeps 0.
        /// </summary>
        public long getCodigoAcao()
        {
            long liCodigoAcao = 0;
            string lsSql = "";

            try
            {
                lsSql = " SELECT MAX(CODIGO) AS CODIGO_MAXIMO FROM BETHADBA.GEATENDIMENTOACOES WHERE CODIGO_TABELA = 73 AND STATUS = 0";

                using (DataTable ldt = iConexao.getDadosSelect(lsSql, "SELECT_MAX_CODIGO_ACOES_CENTRALSOLUCOES"))
                {
                    liCodigoAcao = long.Parse(ldt.Rows[0]["CODIGO_MAXIMO"].ToString());
                }
            }
            catch (Exception ex)
            {
                iGravaLogGeral.gravarLog("Erro ao buscar codigo da ação de registro de recebimento da central de solucoes no banco de dados : " + ex.Message);
            }

            return liCodigoAcao;
        }
    }
}
