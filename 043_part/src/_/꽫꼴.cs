using System;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (IntegrationWorkerManager, which starts it only in the data centre
    /// with web sockets enabled, with the environment manager as its thread argument, stops it
    /// with 꽿() and waits while 꽀() is true): a worker thread that, every cycle, connects with
    /// the service's credentials, runs its step and waits (an interval, or until stopped). The
    /// product's class is not in the checkout and no twin of it was found: its step is a command
    /// hidden like the project's other SQL, so the first cycle fails there; the failure is logged
    /// and the worker goes on to its next cycle.
    /// </summary>
    public class 꽫꼴
    {
        public static readonly TimeSpan Intervalo = TimeSpan.FromMinutes(5);

        private readonly CancellationTokenSource cancelamento;
        private volatile bool emExecucao;
        private volatile bool parar;

        public 꽫꼴(CancellationTokenSource cancelamento)
        {
            this.cancelamento = cancelamento;
        }

        /// <summary>Whether the thread is running.</summary>
        public bool 꽀()
        {
            return this.emExecucao;
        }

        /// <summary>Asks the thread to stop after its current step.</summary>
        public void 꽿()
        {
            this.parar = true;
        }

        /// <summary>Thread entry; the argument is the environment manager (thread-name registry).</summary>
        public void 꽀(object estado)
        {
            this.emExecucao = true;
            try
            {
                global::꽷.ThreadNameRegistry registro = estado as global::꽷.ThreadNameRegistry;
                if (registro != null)
                {
                    registro.TryRegister(global::꽷.ThreadNameRegistry.GetCurrentThreadId(), Thread.CurrentThread.Name);
                }
                while (!this.parar && !this.cancelamento.IsCancellationRequested)
                {
                    this.Ciclo();
                    if (this.cancelamento.Token.WaitHandle.WaitOne(Intervalo))
                    {
                        break;
                    }
                }
            }
            finally
            {
                this.emExecucao = false;
            }
        }

        private void Ciclo()
        {
            MultiConexaoSybase conexao = new MultiConexaoSybase();
            try
            {
                conexao.Conectar(global::꽀.꽓.꽀(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), Thread.CurrentThread.Name ?? "ESOCIAL");
                ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
                conexao.ExecuteCommand(comando, false);
            }
            catch (Exception ex)
            {
                try
                {
                    global::꽀.꼟.꽀(ex.Message, Thread.CurrentThread.Name, "꽫꼴", "Error", conexao);
                }
                catch
                {
                    // The service log itself may fail (its texts are hidden too); the worker
                    // must still reach its next cycle.
                }
            }
            finally
            {
                try
                {
                    conexao.Desconectar();
                }
                catch
                {
                }
            }
        }

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꽫꼴).Assembly.GetManifestResourceStream("꽫.꽫꼴") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.꽫꼴: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.꽫꼴: a codificação do recurso não é conhecida.");
        }
    }
}
