/*
 * Runs an eSocial worker on top of ThreadAcao. A subclass hook first fills eSocialParametros. Then
 * the base database connection and a second Sybase connection, named after the execution group,
 * are opened. Each pass hands both connections and the parameters to ESocialGerenciar, then sleeps
 * for the configured minutes. Single-user mode runs one pass; otherwise passes repeat until
 * ibParar is set, with the group status moving between Started, WaitingSleep and Stopped.
 */
using ConexoesDBODBC;
using System;
using System.Windows.Forms;
using atendimento.Enums;
using atendimento.Threads.Acao.Legado;

namespace atendimento
{
    public class ESocialThread : ThreadAcao
    {

        /// <summary>
        /// Empty here; the environment subclasses set group, table, URLs, web service type and
        /// temporary directory.
        /// </summary>
        protected virtual void setParametroseSocial()
        {

        }

        /// <summary>
        /// Must be filled before any connection opens, because the eSocial connection name uses its
        /// group code.
        /// </summary>
        protected ESocialParametros eSocialParametros = new ESocialParametros();

        public MultiConexaoSybase iConexaoESocial;

        private bool criarConexaoESocial()
        {
            iConexaoESocial = new MultiConexaoSybase();
            try
            {
                // The connection is tagged "Grupo-" plus the numeric group code, so a group value
                // of 7 gives "Grupo-7"; any exception from connecting is reported as false.
                iConexaoESocial.conectar(DadosConexao.isConexao, DadosConexao.isUsuario, DadosConexao.isSenha, "Grupo-" + (int)eSocialParametros.iiCodigoGrupo);
                iConexaoESocial.ibDataCenter = ControleEventLog.ibDataCenter;
            }
            catch (Exception)
            {
                // A failed connection skips processing, but the group is still marked Stopped and
                // the connections are still closed.
                return false;
            }

            return true;
        }

        private void finalizarConexao(MultiConexaoSybase aConexao)
        {
            if (aConexao != null)
                aConexao.desconectar();
        }

        protected override void processoThread()
        {
            try
            {

                // Must run first, because criarConexaoESocial reads the group code set here.
                setParametroseSocial();
                if (conectarBanco())
                {
                    inicializa();

                    // The nested if has no braces, so the status update and closing below run
                    // whether or not the eSocial connection opened.
                    if (criarConexaoESocial())
                        if (iArgumento.ibMonoUsuario)
                        {
                            nucleoProcessoThread();
                        }
                        else
                        {
                            while (true)
                            {
                                // ibParar is checked only between passes; inside a pass, aguardar
                                // also polls it once per second.
                                if (iArgumento.ibParar)
                                    break;
                                nucleoProcessoThread();
                            }
                        }

                    iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Stopped);
                    finalizarConexao(iConexao);
                    finalizarConexao(iConexaoESocial);
                }
            }
            catch (Exception e)
            {

                // Logs the message with stack trace, then tries to mark the group Stopped,
                // ignoring any failure in that update.
                iGravaLogGeral.gravarLog(e.Message + ". ESocial ST: " + e.StackTrace.ToString());
                try { iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Stopped); } catch (Exception) { }

            }
            finally
            {
                finalizarConexao(iConexao);
                finalizarConexao(iConexaoESocial);
                // Cleared even on exceptions so the thread can be started again; in single-user
                // mode executaThread clears it when its loop ends.
                if (!iArgumento.ibMonoUsuario)
                {
                    iArgumento.ibThreadIniciada = false;
                }
            }
        }

        protected override void aguardar()
        {
            long x;
            long ix = 0;
            // Minutes become seconds, counted as one-second sleeps: 5 minutes means up to 300
            // sleeps, and a stop request ends the wait within about a second. Zero or negative
            // minutes skip the wait.
            x = iArgumento.ilMinutosAguardar * 60;
            iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WaitingSleep);
            while (true)
            {
                if (ix >= x || iArgumento.ibParar)
                {
                    break;
                }
                ix = ix + 1;
                System.Threading.Thread.Sleep(1000);
            }
            iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);
        }

        /// <summary>
        /// A new ESocialGerenciar is built for each pass, and the wait belongs to the pass, so the
        /// loop in processoThread pauses between runs; the result is Success whenever no exception
        /// escapes.
        /// </summary>
        protected override GeneralReturns nucleoProcessoThread()
        {
            ESocialGerenciar gerenciar = new ESocialGerenciar(iConexaoESocial, iConexao, eSocialParametros, this);
            gerenciar.gerenciar();
            aguardar();
            return GeneralReturns.Success;
        }
    }
}
