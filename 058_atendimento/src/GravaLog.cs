/*
 * Writes log entries to GEATENDIMENTOLOG through a Sybase connection the caller assigns to
 * iConexao. Each entry is tagged with the execution group, table, action code, process id and
 * thread id held on the instance. gravarLog also copies the message to the event log when the
 * table is Indefinida, and to the data-center error log when that mode is on and a data-center log
 * type is given. Failures are caught and written to the event log together with the SQL text.
 */
using System.Text;
using System.Diagnostics;
using ConexoesDBODBC;
using atendimento.Enums;


namespace atendimento
{
    public class GravaLog
    {
        public const int TIPO_MENSAGEM = 1;
        public const int TIPO_LOG = 2;
        /// <summary>
        /// NORMAL and ERRO alias 1 and 2, the values written to TIPO_LOG.
        /// </summary>
        public const int NORMAL = TIPO_MENSAGEM;
        public const int ERRO = TIPO_LOG;

        public ExecutionGroup iiGrupo { get; set; }
        public TransferTables iiTabela { get; set; }
        public int iiManagedThreadId { get; set; }
        public long ilCodigoAcao { get; set; }

        private int iiPID { get; set; }

        public MultiConexaoSybase iConexao { get; set; }

        /// <summary>
        /// The process id falls back to 0 if it cannot be read. Group, table and thread id start at
        /// None, Indefinida and 0 until the caller sets them.
        /// </summary>
        public GravaLog()
        {
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                iiPID = currentProcess.Id;
            }
            catch
            {
                iiPID = 0;
            }

            iiGrupo = ExecutionGroup.None;
            iiTabela = TransferTables.Indefinida;
            iiManagedThreadId = 0;
        }

        /// <summary>
        /// Single quotes in the message are doubled before it is embedded, and a null message
        /// throws and is caught below. The event-log and data-center copies are made only after the
        /// INSERT succeeds.
        /// </summary>
        public void gravarLog(string as_informacao, long ai_tipolog = TIPO_MENSAGEM, long aiTipoLogDataCenter = 0)
        {
            StringBuilder sCmd = new StringBuilder();

            try
            {
                sCmd.Append("INSERT INTO BETHADBA.GEATENDIMENTOLOG (CODIGO_GRUPO, CODIGO_TABELA, CODIGO_ACAO, MENSAGEM_LOG, DATA_LOG, TIPO_LOG,PID, THREAD_ID ) VALUES (");
                sCmd.Append(((int)this.iiGrupo) + ", ");
                sCmd.Append(((int)this.iiTabela) + ", ");
                sCmd.Append(this.ilCodigoAcao.ToString() + ", ");
                sCmd.Append("'" + as_informacao.Replace("'", "''") + "', ");
                sCmd.Append("CURRENT TIMESTAMP, ");
                sCmd.Append("" + ai_tipolog.ToString() + ", ");
                sCmd.Append(iiPID.ToString() + ", ");
                sCmd.Append(this.iiManagedThreadId.ToString() + ")");

                iConexao.executaSQL(sCmd.ToString());

                if (this.iiTabela == TransferTables.Indefinida)
                {
                    ControleEventLog.of_incluir_log(as_informacao, "");
                }

                if (ControleEventLog.ibDataCenter && aiTipoLogDataCenter != 0)
                {
                    ControleEventLog.of_incluir_logFisicoErro(as_informacao, aiTipoLogDataCenter, ((int)this.iiGrupo).ToString());
                }
            }
            catch (System.Exception e)
            {
                ControleEventLog.of_incluir_log("Erro ao gravar o log no banco de dados: SQL - " + sCmd.ToString() + " - " + e.Message, "Erro");

            }
        }
    }
}
