using atendimento.Enums;
using ConexoesDBODBC;
using ConexoesDBODBC.Util;
using System;

namespace atendimento
{
    /// <summary>
    /// State of one execution group in BETHADBA.GEATENDIMENTOGRUPOEXECUCAO, as the worker threads
    /// keep it and the window shows it: the status, the last protocol received, and whether the
    /// group has errors or waits for a resend.
    /// </summary>
    public class ControleStatusGrupos
    {
        public MultiConexaoSybase iConexao { get; set; }
        public ExecutionGroup ilCodigoGrupo { get; set; }
        public DestinationType ilTipoDestino { get; set; }

        public void atualizaStatusGrupo(ExecutionGroupStatus aStatus)
        {
            executar("UPDATE BETHADBA.GEATENDIMENTOGRUPOEXECUCAO SET STATUS = ? WHERE CODIGO = ?", (int)aStatus);
        }

        public void atualizaProtocoloGrupo(long alProtocolo)
        {
            executar("UPDATE BETHADBA.GEATENDIMENTOGRUPOEXECUCAO SET ULTIMO_PROTOCOLO = ? WHERE CODIGO = ?", alProtocolo);
        }

        /// <summary>
        /// True when the group's error table holds rows of this group.
        /// </summary>
        public bool isGrupoPossuiErro()
        {
            return Convert.ToInt64(iConexao.getDadosSelect(Selects.getSelectRegistroErro(ilCodigoGrupo, ilTipoDestino), "erros_grupo").Rows[0]["TOTAL_ERROS"]) > 0;
        }

        /// <summary>
        /// True while the group's status says it waits for its actions to be sent again.
        /// </summary>
        public bool isGrupoAguardoReenvio()
        {
            ODBCManager lManager = new ODBCManager
            {
                CommandModel = "SELECT STATUS FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO WHERE CODIGO = ?",
                TableName = "status_grupo"
            };
            lManager.AddArgumentsValue("CODIGO", (int)ilCodigoGrupo);
            var ldt = iConexao.GetDataTable(lManager);
            return ldt.Rows.Count > 0 && Convert.ToInt32(ldt.Rows[0]["STATUS"]) == (int)ExecutionGroupStatus.WaitingResend;
        }

        private void executar(string asComando, object aValor)
        {
            ODBCManager lManager = new ODBCManager { CommandModel = asComando };
            lManager.AddArgumentsValue("VALOR", aValor);
            lManager.AddArgumentsValue("CODIGO", (int)ilCodigoGrupo);
            iConexao.ExecuteCommand(lManager);
        }
    }
}
