using System;
using System.Diagnostics;
using atendimento;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// Log of a group's work in the database (GEATENDIMENTOLOG), tagged with group, table, action,
    /// process and thread: the service's counterpart of the window's GravaLog (058), with the same
    /// rows, over the service's connection. Rows without a table also go to the event log, and a
    /// data-center type also to the data-center file (ControleEventLog).
    /// </summary>
    public class LogGrupo
    {
        private MultiConexaoSybase conexao;
        private ExecutionGroup grupo = ExecutionGroup.None;
        private TransferTables tabela = TransferTables.Indefinida;
        private long codigoAcao;
        private int idThread;
        private readonly int pid;

        public LogGrupo()
        {
            try
            {
                this.pid = Process.GetCurrentProcess().Id;
            }
            catch (Exception)
            {
                // 0 marks that the process id could not be read.
                this.pid = 0;
            }
        }

        public void DefinirConexao(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void DefinirGrupo(ExecutionGroup grupo)
        {
            this.grupo = grupo;
        }

        public void DefinirTabela(TransferTables tabela)
        {
            this.tabela = tabela;
        }

        public void DefinirCodigoAcao(long codigoAcao)
        {
            this.codigoAcao = codigoAcao;
        }

        /// <summary>The managed thread the rows are written for.</summary>
        public void DefinirIdThread(int idThread)
        {
            this.idThread = idThread;
        }

        /// <summary>
        /// Writes one row of the given type (GravaLog.TIPO_MENSAGEM or TIPO_LOG) and, with a
        /// non-zero data-center type, the data-center line. The solution code of the message is
        /// written with it. A failure to write goes to the event log.
        /// </summary>
        public void GravarLog(string mensagem, long tipo, long tipoDataCenter, SolutionCodes solucao)
        {
            try
            {
                ODBCManager comando = new ODBCManager
                {
                    CommandModel = "INSERT INTO BETHADBA.GEATENDIMENTOLOG (CODIGO_GRUPO, CODIGO_TABELA, CODIGO_ACAO, MENSAGEM_LOG, DATA_LOG, TIPO_LOG, PID, THREAD_ID) VALUES (?, ?, ?, ?, CURRENT TIMESTAMP, ?, ?, ?)"
                };
                comando.AddArgumentsValue("CODIGO_GRUPO", (int)this.grupo);
                comando.AddArgumentsValue("CODIGO_TABELA", (int)this.tabela);
                comando.AddArgumentsValue("CODIGO_ACAO", this.codigoAcao);
                comando.AddArgumentsValue("MENSAGEM_LOG", solucao == SolutionCodes.None ? mensagem : mensagem + " (" + solucao + ")");
                comando.AddArgumentsValue("TIPO_LOG", tipo);
                comando.AddArgumentsValue("PID", this.pid);
                comando.AddArgumentsValue("THREAD_ID", this.idThread);
                this.conexao.ExecuteCommand(comando);

                if (this.tabela == TransferTables.Indefinida)
                {
                    ControleEventLog.of_incluir_log(mensagem, string.Empty);
                }

                if (ControleEventLog.ibDataCenter && tipoDataCenter != 0)
                {
                    ControleEventLog.of_incluir_logFisicoErro(mensagem, tipoDataCenter, ((int)this.grupo).ToString());
                }
            }
            catch (Exception ex)
            {
                try
                {
                    ControleEventLog.of_incluir_log("Erro ao gravar o log no banco de dados: " + ex.Message + " - " + mensagem, "Erro");
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
