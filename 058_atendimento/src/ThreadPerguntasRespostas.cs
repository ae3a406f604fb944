/*
 * Questions-and-answers worker: each pass first checks that the Integra credentials are filled and
 * pass a login check, and only then, when the schedule allows, registers a pending table-71
 * action, logs under its code, authenticates and checks versions through PerguntasRespostas,
 * stores the check time on success, deletes removed records and marks the action done.
 * processoThread runs one pass in single-user mode or loops until a stop is requested, and every
 * pass ends in aguardar. isHoraExecucaoThread and insereUltimaVerificacao share the
 * GEPRULTIMA_VERIFICACAO table, which only a fully successful check moves forward.
 */
using System;
using System.Data;
using System.Text;
using atendimento.ConexoesDBODBC;

namespace atendimento
{
    class ThreadPerguntasRespostas : ThreadAcao
    {
        /// <summary>
        /// Returns 1 on every pass, and processoThread discards it; every outcome of the credential
        /// check ends in aguardar.
        /// </summary>
        protected override long nucleoProcessoThread()
        {
            const long liRetorno = 1;

            carregaDadosIntegra();

            /* caso cliente esteja com usuario incorreto, nao entra no pergunta respostas */
            Boolean lbExisteUsuario;
            // lbExisteUsuario tells missing credentials, skipped silently, from filled credentials
            // the login check rejects, which are written to the event log and the general log on
            // every pass.
            if (usuariosValidosIntegra(out lbExisteUsuario) == false)
            {
                string msg = "Perguntas e Respostas : Usuário não habilitado ou possui senha incorreta para conteúdo contábil tributário, não será realizado download das perguntas e respostas";

                if (lbExisteUsuario)
                {
                    ControleEventLog.of_incluir_log(msg, "");
                    iGravaLogGeral.gravarLog(msg, 1); 
                }
            }
            /* cliente esta usuario correto, entra no loop padrao */
            else
            {
                // The schedule is consulted only with valid credentials, so no action row is added
                // for a user who cannot log in.
                if (isHoraExecucaoThread())
                {
                    // Must precede getCodigoAcao, which takes the highest pending table-71 code
                    // and so finds this row; a failed insert is only logged, leaving an older
                    // pending code or 0.
                    insereAcaoPerguntasRespostas();
                    iGravaLogGeral.ilCodigoAcao = getCodigoAcao();
                    iGravaLogGeral.gravarLog("Inicio processo de verificação de novos pacotes.", 1);

                    // The finally closes the action and logs the end even when a step throws; the
                    // exception then reaches processoThread, which logs it and stops the thread.
                    try
                    {
                        var perguntasRespostas = new PerguntasRespostas() { iConexao = iConexao, iGravaLog = iGravaLogGeral };

                        // Random pause of 1 to 59 seconds, cut short by a stop request or a
                        // cleared ibAguardarSleep.
                        aguardarTempoRandomico();
                        // verificaVersoes runs only after autentica succeeds, and the check time
                        // is stored only when both return true, so after a failed pass the
                        // schedule stays open and a later pass tries again.
                        if (perguntasRespostas.autentica() && perguntasRespostas.verificaVersoes())
                        {
                            insereUltimaVerificacao();
                        }

                        perguntasRespostas.deletaRegistrosExcluidos();
                    }
                    finally
                    {
                        marcarAcaoConcluida();
                        iGravaLogGeral.gravarLog("Fim processo de verificação de novos pacotes.", 1);
                    }
                }
            }

            aguardar();

            return liRetorno;
        }

        /// <summary>
        /// Tags the logger with the questions-and-answers group and table 71, connects,
        /// initializes, then runs one pass in single-user mode or keeps running passes until
        /// ibParar is set between them.
        /// </summary>
        protected override void processoThread()
        {
            try
            {
                /* processo */

                iGravaLogGeral.iiGrupo = Constantes.CODIGO_GRUPO_PERGUNTAS_RESPOSTAS;
                iGravaLogGeral.iiTabela = (int) Constantes.CODIGO_TABELA_PERGUNTAS_RESPOSTAS;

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
                iConexao.desconectar();
                iArgumento.ibThreadIniciada = false;
            }

        }

        private void aguardarTempoRandomico()
        {
            System.Random rnd = new System.Random();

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
        /// Reloads the Integra data; when user or password is empty it replaces the base wait with
        /// its own wait of up to 60 one-second sleeps, setting group status 5 before and 1 after.
        /// Filled credentials that the login check rejects still take base.aguardar.
        /// </summary>
        protected override void aguardar() 
        {
            Boolean lbPossuiUsuarioCorretoIntegra = true;

            carregaDadosIntegra();

            if (string.IsNullOrEmpty(iIntegra.Usuario) || string.IsNullOrEmpty(iIntegra.Senha))
            {
                lbPossuiUsuarioCorretoIntegra = false;
            }

            /* parametro tem que estar ativo e usuario valido */
            if (lbPossuiUsuarioCorretoIntegra) 
            {
                base.aguardar();
            }
            else 
            {
                long liSleep = 0;
                long liQuantidadeSleep = 0;

                liQuantidadeSleep = 60;

                iControleStatusGrupo.atualizaStatusGrupo(5);
                while (liSleep < liQuantidadeSleep)
                {
                    // Leaving early on a stop request or a cleared ibAguardarSleep still sets
                    // status 1 below.
                    if (iArgumento.ibParar || !ibAguardarSleep)
                        break;

                    liSleep++;
                    System.Threading.Thread.Sleep(1000);
                }
                iControleStatusGrupo.atualizaStatusGrupo(1);
            }

        
            
        }

        /// <summary>
        /// New day: a pass is due from 08:30. Same day: a last check before 12:30 allows one more
        /// pass from 12:30, and one at 12:30 or later allows none until the next day.
        /// </summary>
        public Boolean isHoraExecucaoThread()
        {
            var ldtUltimaVerificacao = new DateTime();
            var ldtAgora = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            var lbRetorno = false;
            string lsSql;
            // Fixed past default for an empty table, so the same-day test fails and the new-day
            // rule applies.
            string lsUltimaVerificacao = "2017-04-01 00:00:00";

            /* busca a ultima verificaçao do sistema e verifica se esta dentro do ambiente */
            lsSql = " SELECT ULTIMA_VERIFICACAO FROM BETHADBA.GEPRULTIMA_VERIFICACAO";

            using (DataTable ldt = iConexao.getDadosSelect(lsSql, "ULTIMA_VERIFICACAO"))
            {
                if (ldt.Rows.Count > 0)
                {
                    lsUltimaVerificacao = ldt.Rows[0]["ULTIMA_VERIFICACAO"].ToString();
                }
            }

            // An unparseable stored value throws here, outside any try in nucleoProcessoThread, so
            // processoThread logs it and the thread stops.
            ldtUltimaVerificacao = DateTime.Parse(lsUltimaVerificacao);

            if (ldtUltimaVerificacao.Day == ldtAgora.Day && ldtUltimaVerificacao.Month == ldtAgora.Month && ldtUltimaVerificacao.Year == ldtAgora.Year)
            {
                // Example: last check at 12:10 gives false at 12:15 and true from 12:30 on.
                if (ldtUltimaVerificacao.Hour == 12)
                {
                    if (ldtUltimaVerificacao.Minute >= 30)
                    {
                        lbRetorno = false;
                    }
                    else
                    {
                        lbRetorno = ldtAgora.Hour > 12 || (ldtAgora.Hour == 12 && ldtAgora.Minute >= 30);
                    }

                }
                else if (ldtUltimaVerificacao.Hour > 12)
                {
                    lbRetorno = false;
                }
                else if (ldtAgora.Hour == 12)
                {
                    // Last check before 12:00: the decision rests on the current time alone.
                    // Example: 12:29 gives false, 12:30 gives true.
                    if (ldtAgora.Minute >= 30)
                    { lbRetorno = true; }
                    else { lbRetorno = false; }
                }
                else if (ldtAgora.Hour > 12)
                {
                    lbRetorno = true;
                }
                else
                {
                    lbRetorno = false;
                }
            }
            else if (ldtAgora.Hour == 8)
            {
                // Example: on a new day 08:29 gives false and 08:30 gives true.
                if (ldtAgora.Minute >= 30)
                { lbRetorno = true; }
                else { lbRetorno = false; }
            }
            else if (ldtAgora.Hour > 8)
            {
                lbRetorno = true;
            }
            else
            {
                lbRetorno = false;
            }

            return lbRetorno;
        }

        /// <summary>
        /// Stores now as the last check: updates the row, or inserts the first one into an empty
        /// table; failures are only logged, and the old time then keeps the schedule open.
        /// </summary>
        public void insereUltimaVerificacao()
        {
            string lsSql = "";

            /* busca a ultima verificaçao do sistema para saber se é a primeira vez rodando aplicação*/
            lsSql = " SELECT ULTIMA_VERIFICACAO FROM BETHADBA.GEPRULTIMA_VERIFICACAO";
            using (DataTable ldt = iConexao.getDadosSelect(lsSql, "ULTIMA_VERIFICACAO"))
            {
                if (ldt.Rows.Count > 0)
                {
                    try
                    {
                        /* caso já exista atualiza a ultima verificação do sistema */
                        lsSql = "";
                        lsSql = " UPDATE BETHADBA.GEPRULTIMA_VERIFICACAO SET ULTIMA_VERIFICACAO = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";

                        iConexao.executaSQL(lsSql);

                    }
                    catch (Exception ex)
                    {
                        iGravaLogGeral.gravarLog("Erro ao atualizar registro de ultima verificação no banco de dados: " + ex.Message);
                    }
                }
                else
                {
                    try
                    {
                        /* caso seja nulo insere pela primeira vez a ultima verificação do sistema */
                        lsSql = "";
                        lsSql = " INSERT BETHADBA.GEPRULTIMA_VERIFICACAO VALUES('" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";

                        iConexao.executaSQL(lsSql);

                    }
                    catch (Exception ex)
                    {
                        iGravaLogGeral.gravarLog("Erro ao atualizar registro de ultima verificação no banco de dados: " + ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Adds a pending action (STATUS 0) for table 71, the value of
        /// Constantes.CODIGO_TABELA_PERGUNTAS_RESPOSTAS given to the logger; errors are logged, not
        /// rethrown.
        /// </summary>
        public void insereAcaoPerguntasRespostas()
        {
            var sql = new StringBuilder();

            sql.Append(" INSERT BETHADBA.GEATENDIMENTOACOES (CODIGO_TABELA, CLAUSULA, ACAO, STATUS, CODI_EMP, ORDEM, ORIGEM_ACAO, DATA_INSERCAO    , ORIGEM_REENVIO_ERRO, ORIGEM_REENVIO_ACAO_ERRO, I_FILIAL, NUMERO_TENTATIVAS, EMPRESA_USA_DA, INCLUSAO_EMPRESA) ");
            sql.Append(" VALUES(71,'CLAUSULA PERGUNTAS_RESPOSTAS',1,0,0,0,0, CURRENT TIMESTAMP,0,0,0,0,0,0) ");

            try
            {
                iConexao.executaSQL(sql.ToString());
            }
            catch (Exception ex)
            {
                iGravaLogGeral.gravarLog("Erro ao inserir ação de registro de recebimento do perguntas e respostas no banco de dados: " + ex.Message);
            }
        }

        /// <summary>
        /// Closes every pending table-71 action, not only this pass's row, so rows left pending by
        /// earlier passes are closed too.
        /// </summary>
        public void marcarAcaoConcluida()
        {
            var lsSql = "";

            lsSql = " UPDATE BETHADBA.GEATENDIMENTOACOES SET STATUS = 1 WHERE CODIGO_TABELA = 71 AND STATUS = 0 ";

            try
            {
                iConexao.executaSQL(lsSql);
            }
            catch (Exception ex)
            {
                iGravaLogGeral.gravarLog("Erro ao marcar ação de registro de recebimento do perguntas e respostas no banco de dados para concluída: " + ex.Message);
            }
        }

        /// <summary>
        /// Highest pending table-71 code, or 0 when the query fails; with no pending row MAX is
        /// null, long.Parse cannot read it, and the catch logs that and keeps 0.
        /// </summary>
        public long getCodigoAcao()
        {
            long liCodigoAcao = 0;
            string lsSql = "";

            try
            {
                lsSql = " SELECT MAX(CODIGO) AS CODIGO_MAXIMO FROM BETHADBA.GEATENDIMENTOACOES WHERE CODIGO_TABELA = 71 AND STATUS = 0";

                using (DataTable ldt = iConexao.getDadosSelect(lsSql, "SELECT_MAX_CODIGO_ACOES"))
                {
                    liCodigoAcao = long.Parse(ldt.Rows[0]["CODIGO_MAXIMO"].ToString());
                }
            }
            catch (Exception ex)
            {
                iGravaLogGeral.gravarLog("Erro ao buscar codigo da ação de registro de recebimento do perguntas e respostas no banco de dados : " + ex.Message);
            }

            return liCodigoAcao;
        }

        /// <summary>
        ///         Método que traz se o cliente possui usuario habilitado para fazer download das perguntas e respostas
        ///         Retorno:   Boolean;  
        ///         abExisteUsuario: Boolean -> Cliente possui usuario preenchido independente de validade do usuário na integra
        /// </summary>
        public Boolean usuariosValidosIntegra(out Boolean abExisteUsuario)
        {
            // Busca de configurações das integrações
            Boolean lbRetorno = false;

            carregaDadosIntegra();

            lbRetorno = !(string.IsNullOrEmpty(iIntegra.Usuario) || string.IsNullOrEmpty(iIntegra.Senha));

            // Set before the login call, so callers can tell missing credentials from rejected
            // ones.
            abExisteUsuario = lbRetorno;

            if (lbRetorno) 
            {
                // The remote login check runs only when both fields are filled, and its result
                // becomes the return value.
                lbRetorno = iIntegra.efetuaLoginIntegraVerificaUsuario();
            }

            return lbRetorno;
        }

    }
}
