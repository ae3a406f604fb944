/*
 * Runs a loop that, once connected, performs a once-a-day maintenance batch and then three
 * routines on one shared connection, pausing two minutes between cycles. Executar connects only
 * once; if that fails, it returns at once and no cycle runs. The executando flag is cleared by
 * Parar or by a signaled cancellation token, which ends the loop at its next check. EmExecucao
 * reports whether Executar is still running.
 */
using System;
using System.Threading;
using atendimento.Enums;

namespace 꽫
{
    internal class ProcessadorAtendimento
    {
        private bool emExecucao;

        public bool EmExecucao
        {
            get
            {
                return emExecucao;
            }

            set
            {
                emExecucao = value;
            }
        }

        /// <summary>
        /// Date of the last successful maintenance. It is compared with today's date to set
        /// manutencaoPendente again.
        /// </summary>
        private DateTime dataUltimaManutencao;
        private ConexoesDBODBC.Sybase.MultiConexaoSybase conexao = new ConexoesDBODBC.Sybase.MultiConexaoSybase();
        private 꽀.InteracaoBancoServico auxiliarConexao;
        private 꼻.꼻꾂 primeiraRotina;
        private 꼻.꼻꽍 segundaRotina;

        /// <summary>
        /// Loop flag for Executar. Parar and a signaled token clear it.
        /// </summary>
        private bool executando = true;
        /// <summary>
        /// Starts true so the first cycle runs maintenance.
        /// </summary>
        private bool manutencaoPendente = true;

        private 꽫꾓 terceiraRotina;
        private CancellationTokenSource cancelamento;

        public ProcessadorAtendimento(CancellationTokenSource cancelamento)
        {
            this.cancelamento = cancelamento;
        }

        /// <summary>
        /// Clears the loop flag and closes the connection, ignoring errors. A cycle that is already
        /// running finishes. A two-minute wait in progress is not cut short unless the token is
        /// signaled.
        /// </summary>
        public void Parar()
        {
            try
            {
                this.executando = false;
                this.conexao.Desconectar();
            }
            catch
            {
            }
        }

        /// <summary>
        /// estado must be the ThreadNameRegistry this thread registers with. Exceptions from the
        /// routines are not caught here, so they end Executar; the finally block still resets
        /// EmExecucao.
        /// </summary>
        public void Executar(object estado)
        {
            try
            {
                var identificador = global::꽷.ThreadNameRegistry.GetCurrentThreadId();
                ((global::꽷.ThreadNameRegistry)estado).TryRegister(identificador, Thread.CurrentThread.Name);
                this.executando = true;
                this.EmExecucao = true;

                global::꽀.EstadoProcesso.DefinirServicoIndisponivel(false);
                if (this.Conectar())
                {
                    // All three routines receive the same connection object.
                    this.primeiraRotina = new 꼻.꼻꾂(this.conexao);
                    this.segundaRotina = new 꼻.꼻꽍(this.conexao);
                    this.terceiraRotina = new 꽫꾓(this.conexao);
                    if (global::꽫.GarveLiaApi.LastAccess != null)
                    {
                        global::꽫.GarveLiaApi.LastAccess = null;
                    }

                    // Fixed order in each cycle: the maintenance check first, then the three
                    // routines, then the wait.
                    while (this.executando)
                    {
                        this.ExecutarManutencaoDiaria();
                        this.ExecutarPrimeiraRotina();
                        this.ExecutarSegundaRotina();
                        this.ExecutarTerceiraRotina();
                        this.Aguardar();
                    }
                }
            }
            finally
            {
                this.EmExecucao = false;
            }
        }

        /// <summary>
        /// Returns false instead of throwing. The helper InteracaoBancoServico is created only
        /// after a successful connect.
        /// </summary>
        private bool Conectar()
        {
            try
            {
                this.conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), a.gv.꾃꽡());
                this.conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;

                this.auxiliarConexao = new global::꽀.InteracaoBancoServico();
                this.auxiliarConexao.DefinirConexao(this.conexao);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Waits up to two minutes. A signaled token ends the wait early and stops the loop.
        /// </summary>
        private void Aguardar()
        {
            if (!this.executando)
            {
                return;
            }

            var intervalo = TimeSpan.FromMinutes(2);
            if (this.cancelamento.Token.WaitHandle.WaitOne(intervalo))
            {
                this.executando = false;
            }
        }

        /// <summary>
        /// When maintenance is pending, runs the batch and then scripts A to D. On success it
        /// clears the flag and records today's date. On failure it logs and leaves the flag set, so
        /// the whole set is retried next cycle, including steps that already ran. Once the date
        /// moves past the recorded one, a call only sets the flag again, so maintenance runs on the
        /// following cycle, about two minutes later.
        /// </summary>
        public void ExecutarManutencaoDiaria()
        {
            if (this.manutencaoPendente)
            {
                try
                {
                    var sql = new System.Text.StringBuilder();
                    sql.Append(a.gv.꼠꽪());

                    // The same two fragments wrap the actions table name and the errors table name
                    // for each of the two destinations, so four statements go into one command.
                    sql.Append(a.gv.꼠꼰() + global::꽀.SelectsServico.NomeTabelaAcoes(DestinationType.DorleVex) + a.gv.꼠꾃());
                    sql.Append(a.gv.꼠꼰() + global::꽀.SelectsServico.NomeTabelaErros(DestinationType.DorleVex) + a.gv.꼠꽩());
                    sql.Append(a.gv.꼠꼰() + global::꽀.SelectsServico.NomeTabelaAcoes(DestinationType.AtendimentoOnvio) + a.gv.꼠꾃());
                    sql.Append(a.gv.꼠꼰() + global::꽀.SelectsServico.NomeTabelaErros(DestinationType.AtendimentoOnvio) + a.gv.꼠꽩());

                    ConexoesDBODBC.Util.ODBCManager comando = new ConexoesDBODBC.Util.ODBCManager();
                    comando.CommandModel = sql.ToString();
                    this.conexao.ExecuteCommand(comando);

                    this.ExecutarScriptA();
                    this.ExecutarScriptB();
                    this.ExecutarScriptC();
                    this.ExecutarScriptD();

                    this.manutencaoPendente = false;
                    this.dataUltimaManutencao = DateTime.Now.Date;
                }
                catch (Exception ex)
                {
                    global::꽀.EventLogServico.IncluirLog(a.gv.꼠꼠() + ex.Message, Thread.CurrentThread.Name, a.gv.꼠꽍(), a.gv.꼣(), this.conexao);
                }
            }
            else if (this.dataUltimaManutencao < DateTime.Now.Date)
            {
                this.manutencaoPendente = true;
            }
        }

        public void ExecutarScriptA()
        {
            var comando = a.gv.꼠꼴();
            ConexoesDBODBC.Util.ODBCManager ODBC = new ConexoesDBODBC.Util.ODBCManager();
            ODBC.CommandModel = comando.ToString();
            this.conexao.ExecuteCommand(ODBC);
        }

        public void ExecutarScriptB()
        {
            var comando = a.gv.꽵();
            comando = a.gv.꼠꽗();
            ConexoesDBODBC.Util.ODBCManager ODBC = new ConexoesDBODBC.Util.ODBCManager();
            ODBC.CommandModel = comando.ToString();
            this.conexao.ExecuteCommand(ODBC);
        }

        public void ExecutarScriptC()
        {
            var comando = a.gv.꽵();
            comando = a.gv.꼠꽮();
            ConexoesDBODBC.Util.ODBCManager ODBC = new ConexoesDBODBC.Util.ODBCManager();
            ODBC.CommandModel = comando.ToString();
            this.conexao.ExecuteCommand(ODBC);
        }

        /// <summary>
        /// These wrappers call the routine objects that Executar creates after a successful
        /// connect.
        /// </summary>
        private void ExecutarPrimeiraRotina()
        {
            this.primeiraRotina.꽀();
        }

        private void ExecutarSegundaRotina()
        {
            this.segundaRotina.꽀();
        }

        private void ExecutarTerceiraRotina()
        {
            this.terceiraRotina.꽫();
        }

        public void ExecutarScriptD()
        {
            ConexoesDBODBC.Util.ODBCManager ODBC = new ConexoesDBODBC.Util.ODBCManager();
            ODBC.CommandModel = a.gv.꼠꽣();
            this.conexao.ExecuteCommand(ODBC);
        }
    }
}
