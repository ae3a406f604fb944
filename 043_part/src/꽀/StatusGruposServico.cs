using System;
using System.Data;
using atendimento;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// State of one execution group in BETHADBA.GEATENDIMENTOGRUPOEXECUCAO as its worker keeps it:
    /// the service's counterpart of the window's ControleStatusGrupos (058), with the same SQL over
    /// the service's connection (꼨꼿).
    /// </summary>
    public class StatusGruposServico
    {
        public MultiConexaoSybase 꼨꼿;

        private ExecutionGroup grupo;
        private DestinationType destino;

        public void 꽀(ExecutionGroup grupo)
        {
            this.grupo = grupo;
        }

        public void 꽀(DestinationType destino)
        {
            this.destino = destino;
        }

        /// <summary>Writes the group's status.</summary>
        public void 꽀(ExecutionGroupStatus status)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "UPDATE BETHADBA.GEATENDIMENTOGRUPOEXECUCAO SET STATUS = ? WHERE CODIGO = ?" };
            comando.AddArgumentsValue("STATUS", (int)status);
            comando.AddArgumentsValue("CODIGO", (int)this.grupo);
            this.꼨꼿.ExecuteCommand(comando);
        }

        /// <summary>True when the destination's errors table holds errors of the group.</summary>
        public bool 꼻()
        {
            ODBCManager comando = new ODBCManager { CommandModel = Selects.getSelectRegistroErro(this.grupo, this.destino), TableName = "ERROS_GRUPO" };
            using (DataTable tabela = this.꼨꼿.GetDataTable(comando, false))
            {
                return tabela.Rows.Count > 0 && Convert.ToInt64(tabela.Rows[0][0]) > 0;
            }
        }

        /// <summary>True while the group's status says it waits for its actions to be sent again.</summary>
        public bool 꼨()
        {
            ODBCManager comando = new ODBCManager { CommandModel = "SELECT STATUS FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO WHERE CODIGO = ?", TableName = "STATUS_GRUPO" };
            comando.AddArgumentsValue("CODIGO", (int)this.grupo);
            using (DataTable tabela = this.꼨꼿.GetDataTable(comando, false))
            {
                return tabela.Rows.Count > 0 && Convert.ToInt32(tabela.Rows[0][0]) == (int)ExecutionGroupStatus.WaitingResend;
            }
        }
    }
}
