/*
 * Polls a control flag in the database on its own connection, about every five seconds, and acts
 * on it. A value of 1 stops the communication threads, 2 starts them on this loop's connection,
 * and 3 shuts the whole process down. After acting, the flag is written back as 0 so each request
 * runs once. Setting ibParar ends the loop within about a second of the wait. Any error other than
 * a connect failure below the limit stops the Windows service or, failing that, the process, and
 * the connection is closed at the end in every case.
 */
using System;
using System.Data;
using System.Threading;
using ConexoesDBODBC;
using System.ServiceProcess;

namespace atendimento
{
    internal class ThreadPararServico
    {
        /// <summary>
        /// Set from another thread to end the loop; it is checked before each pass and every second
        /// of the wait.
        /// </summary>
        public bool ibParar { get; set; }
        /// <summary>
        /// True only while IniciarVerificacao is running.
        /// </summary>
        public bool ibThreadIniciada { get; set; }
        private const int PARAR_SERVICO = 1;
        private const int INICIAR_SERVICO = 2;
        private const int PARAR_TOTALMENTE = 3;
        /// <summary>
        /// More than this many consecutive connect failures, meaning the sixth in a row, end the
        /// loop through the error path.
        /// </summary>
        private const int LIMITE_TENTATIVAS_CONEXAO = 5;

        private ControleThread iControleThread;
        private MultiConexaoSybase iConexao;

        /// <summary>
        /// Thread entry point; the argument must be the ControleThread whose threads and service it
        /// drives, otherwise the cast fails and the error path runs.
        /// </summary>
        public void IniciarVerificacao(Object aArgumento)
        {
            ibThreadIniciada = true;

            try
            {
                iControleThread = (ControleThread)aArgumento;
                string sql = Selects.getSelectPararServico();
                int tentativasConexao = 0;

                while (!ibParar)
                {
                    bool conectado;
                    try
                    {
                        // Connects only when no connection is held. After a failed connect the
                        // field is reset to null so the next pass tries again, because
                        // conectarBanco assigns the field before connecting.
                        if (iConexao == null)
                        {
                            conectarBanco();
                        }
                        conectado = true;
                        tentativasConexao = 0;
                    }
                    catch (Exception excConexao)
                    {
                        iConexao = null;
                        conectado = false;
                        // A failure below the limit just skips this pass and waits; a success
                        // resets the count.
                        tentativasConexao++;
                        if (tentativasConexao > LIMITE_TENTATIVAS_CONEXAO)
                        {
                            throw excConexao;
                        }
                    }

                    if (conectado)
                    {
                        // Query and update errors here are not caught inside the loop, so they end
                        // it through the shutdown path.
                        using (System.Data.DataSet ds = iConexao.getDataSetSelect(sql, "parar_servico"))
                        {
                            if (ds.Tables["parar_servico"].Rows.Count > 0)
                            {
                                long flag = Convert.ToInt32(ds.Tables["parar_servico"].Rows[0][0]);
                                bool acaoExecutada = true;
                                switch (flag)
                                {
                                    case PARAR_SERVICO:
                                        {
                                            ControleEventLog.of_incluir_log("Serviço pediu para parar as Threads");
                                            iControleThread.finalizaThreadsComunicacao();
                                            break;
                                        }
                                    case PARAR_TOTALMENTE:
                                        {
                                            ControleEventLog.of_incluir_log("Foi solicitada a parada total da aplicação");
                                            // The flag is reset and saved before
                                            // interromperProcesso, so the stored request is
                                            // already cleared when the process stops;
                                            // acaoExecutada false keeps it from being saved a
                                            // second time.
                                            ds.Tables["parar_servico"].Rows[0][0] = 0;
                                            iConexao.updateDataSet(ds, "parar_servico", sql);
                                            acaoExecutada = false;
                                            iControleThread.iControleServico.interromperProcesso();
                                            break;
                                        }
                                    case INICIAR_SERVICO:
                                        {
                                            ControleEventLog.of_incluir_log("Serviço pediu para iniciar as Threads");
                                            iControleThread.inicializaThreadsComunicacao(iConexao);
                                            // Only outside data-center mode, and only when a
                                            // download thread exists, a version check that does
                                            // not return 1 makes the download thread look for a
                                            // new version after the database update.
                                            if (!ControleEventLog.ibDataCenter && (iControleThread.iThreadDownload != null && isVersaoDesatualizada()))
                                            {
                                                iControleThread.iThreadDownload.setVerificarNovaVersaoAposAtualizacaoBanco();
                                            }
                                            break;
                                        }
                                    default:
                                        {
                                            // Other values, including 0, are left unchanged in the
                                            // database.
                                            acaoExecutada = false;
                                            break;
                                        }
                                }

                                if (acaoExecutada)
                                {
                                    ds.Tables["parar_servico"].Rows[0][0] = 0;
                                    iConexao.updateDataSet(ds, "parar_servico", sql);
                                }
                            }
                        }
                    }

                    aguardar();
                }
            }
            catch (Exception exc)
            {
                ControleEventLog.of_incluir_log("Erro de Verificação de Thread: [" + exc.GetType().FullName + "] - " + exc.Message + " - " + exc.StackTrace, "Erro");

                try
                {
                    // When running as the Windows service, the loop first tries the service
                    // controller; the process is killed only if that fails or when not running as
                    // a service.
                    if (iControleThread.iControleServico.ibExecutandoServico)
                    {
                        bool sucessoAoPararServico = interromperServico();

                        // Se não conseguir parar o serviço por essa classe, então mata o processo
                        if (!sucessoAoPararServico)
                        {
                            iControleThread.iControleServico.interromperProcesso();
                        }
                    }
                    else
                    {
                        iControleThread.iControleServico.interromperProcesso();
                    }
                }
                catch (Exception exc2)
                {
                    ControleEventLog.of_incluir_log("Erro ao finalizar o processo do Agente após exceção na Thread de parada do serviço: [" + exc2.GetType().FullName + "] - " + exc2.Message + " - " + exc2.StackTrace, "Erro");
                }
            }
            finally
            {
                try
                {
                    desconectarBanco();
                }
                catch (Exception exc2)
                {
                    ControleEventLog.of_incluir_log("Erro na desconexão da Thread de parada do serviço: [" + exc2.GetType().FullName + "] - " + exc2.Message + " - " + exc2.StackTrace, "Erro");
                }
            }

            ibThreadIniciada = false;
        }

        /// <summary>
        /// Sleeps at most five times for one second each, and returns early as soon as ibParar is
        /// set.
        /// </summary>
        private void aguardar()
        {
            long QUANTIDADE_TICKS = 5;
            long ticks = 0;

            while (ticks < QUANTIDADE_TICKS)
            {
                if (ibParar)
                {
                    return;
                }
                ticks += 1;
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Treats every check result other than 1 as out of date, using this thread's connection.
        /// </summary>
        private bool isVersaoDesatualizada()
        {
            int codVerificacao;
            string mensagem;
            bool mDesatualizada;
            ControleVersao controleVersao = new ControleVersao(iConexao);

            codVerificacao = controleVersao.realizaVerificacoesVersaoAgente(false, out mensagem);
            mDesatualizada = codVerificacao != 1;
            return mDesatualizada;
        }

        /// <summary>
        /// Uses the shared credentials in DadosConexao and copies the data-center setting onto the
        /// new connection.
        /// </summary>
        private void conectarBanco()
        {
            iConexao = new MultiConexaoSybase();
            iConexao.ibDataCenter = ControleEventLog.ibDataCenter;
            iConexao.conectar(DadosConexao.isConexao, DadosConexao.isUsuario, DadosConexao.isSenha, "Thread de parada do serviço");
        }

        private void desconectarBanco()
        {
            if (iConexao != null)
            {
                iConexao.desconectar();
            }
        }

        /// <summary>
        /// Returns true only when the TorreTro service was running and Stop did not throw; Refresh
        /// makes Status current first. Stop only requests the stop and does not wait for it to
        /// finish. A service that is not running, or any error, returns false so the caller kills
        /// the process.
        /// </summary>
        private bool interromperServico()
        {
            bool sucessoAoPararServico = false;
            try
            {
                ServiceController sc = new ServiceController("TorreTro");
                sc.Refresh();

                if (sc.Status == ServiceControllerStatus.Running)
                {
                    sc.Stop();
                    sucessoAoPararServico = true;
                }
            }
            catch (Exception exc)
            {
                ControleEventLog.of_incluir_log("Erro ao parar o serviço do Windows na Thread de parada do serviço: [" + exc.GetType().FullName + "] - " + exc.Message + " - " + exc.StackTrace, "Erro");
            }

            return sucessoAoPararServico;
        }
    }
}
