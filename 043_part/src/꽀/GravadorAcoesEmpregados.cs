using atendimento;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// Writes the outcome of the employees' benefit actions (BETHADBA.GEBANKING_ACOES_EMPREGADOS,
    /// the queue the benefits worker reads) and logs it in the worker's log: an action is closed
    /// (PROCESSADO), its attempts are counted, the body sent and the last error are kept per
    /// employee and event, and a sent employee is marked as known to the banking service.
    /// </summary>
    public class GravadorAcoesEmpregados
    {
        private readonly MultiConexaoSybase conexao;
        private readonly LogGrupo log;

        public GravadorAcoesEmpregados(MultiConexaoSybase conexao, LogGrupo log)
        {
            this.conexao = conexao;
            this.log = log;
        }

        /// <summary>Closes the action.</summary>
        public void FecharAcao(int codigoAcao, int codigoEmpresa, int codigoEmpregado, string tipoEvento)
        {
            this.Executar("UPDATE BETHADBA.GEBANKING_ACOES_EMPREGADOS SET PROCESSADO = 1 WHERE CODIGO = ?", codigoAcao);
        }

        /// <summary>Counts one more attempt of the action.</summary>
        public void ContarTentativa(int codigoAcao)
        {
            this.Executar("UPDATE BETHADBA.GEBANKING_ACOES_EMPREGADOS SET NUMERO_TENTATIVAS = NUMERO_TENTATIVAS + 1 WHERE CODIGO = ?", codigoAcao);
        }

        /// <summary>Keeps the body sent for the employee's pending actions of the event.</summary>
        public void GravarCorpoEnviado(int codigoEmpresa, int codigoEmpregado, string corpo, string tipoEvento)
        {
            this.Executar("UPDATE BETHADBA.GEBANKING_ACOES_EMPREGADOS SET CORPO_JSON = ? WHERE CODI_EMP = ? AND I_EMPREGADOS = ? AND EVENT_TYPE = ? AND PROCESSADO = 0",
                corpo, codigoEmpresa, codigoEmpregado, tipoEvento);
        }

        /// <summary>Clears the last error of the employee's actions of the event (the event went through).</summary>
        public void LimparErro(int codigoEmpresa, int codigoEmpregado, string tipoEvento)
        {
            this.Executar("UPDATE BETHADBA.GEBANKING_ACOES_EMPREGADOS SET ERRO = NULL WHERE CODI_EMP = ? AND I_EMPREGADOS = ? AND EVENT_TYPE = ?",
                codigoEmpresa, codigoEmpregado, tipoEvento);
        }

        /// <summary>Keeps the error of the employee's pending actions of the event.</summary>
        public void GravarErro(int codigoEmpresa, int codigoEmpregado, string tipoEvento, string erro)
        {
            this.Executar("UPDATE BETHADBA.GEBANKING_ACOES_EMPREGADOS SET ERRO = ? WHERE CODI_EMP = ? AND I_EMPREGADOS = ? AND EVENT_TYPE = ? AND PROCESSADO = 0",
                erro, codigoEmpresa, codigoEmpregado, tipoEvento);
        }

        /// <summary>Logs that the employee's event was sent.</summary>
        public void LogarEnvio(int codigoEmpresa, int codigoEmpregado, string tipoEvento)
        {
            this.log.GravarLog("Evento " + tipoEvento + " do empregado " + codigoEmpregado + " da empresa " + codigoEmpresa + " enviado.", GravaLog.TIPO_MENSAGEM, 0L, SolutionCodes.None);
        }

        /// <summary>Logs that the employee's event failed.</summary>
        public void LogarFalha(int codigoEmpresa, int codigoEmpregado, string tipoEvento, string erro)
        {
            this.log.GravarLog("Evento " + tipoEvento + " do empregado " + codigoEmpregado + " da empresa " + codigoEmpresa + " não enviado: " + erro, GravaLog.TIPO_LOG, 0L, SolutionCodes.None);
        }

        /// <summary>
        /// Marks the employee as known to the banking service: its banking id becomes its Onvio id
        /// (the pair the queue compares to find a repeated deactivation).
        /// </summary>
        public void MarcarEmpregadoConhecido(int codigoEmpresa, int codigoEmpregado, string tipoEvento)
        {
            this.Executar("UPDATE BETHADBA.FOEMPREGADOS SET BANKING_EMPLOYEE_ID = GUID_ONVIO WHERE CODI_EMP = ? AND I_EMPREGADOS = ?",
                codigoEmpresa, codigoEmpregado);
        }

        private void Executar(string sql, params object[] valores)
        {
            ODBCManager comando = new ODBCManager { CommandModel = sql };
            foreach (object valor in valores)
            {
                comando.AddArgumentsValue("P", valor);
            }
            this.conexao.ExecuteCommand(comando);
        }
    }
}
