/*
 * Clears old chatbot log rows from the database; verificaLimpezaDados runs the cleanup and ignores
 * whether it succeeded.
 */
namespace atendimento.Chatbot
{
    public class ControleChatbot
    {
        private ConexoesDBODBC.MultiConexaoSybase conexao;
        private GravaLog gravaLog;

        public ControleChatbot(ConexoesDBODBC.MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
            this.gravaLog = new GravaLog();
        }
        public void verificaLimpezaDados()
        {
            limparLogs();
        }
        private bool limparLogs()
        {
            try
            {
                // Removes rows whose DATA_HORA is older than the current timestamp minus 15.
                conexao.executaSQL("DELETE FROM BETHADBA.GECHATBOT_LOG WHERE DATA_HORA < (SELECT CURRENT TIMESTAMP - 15)");
                return true;
            }
            catch (System.Exception ex)
            {
                // Failures are only logged, through the GravaLog created in the constructor, and
                // are not rethrown.
                gravaLog.gravarLog("Ocorreu um erro ao limpar os logs do chatbot: " + ex.Message, 1L);
                return false;
            }
        }
    }
}
