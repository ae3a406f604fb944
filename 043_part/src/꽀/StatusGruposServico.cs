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
    /// the service's connection (Conexao).
    /// </summary>
    public class StatusGruposServico
    {
        public MultiConexaoSybase Conexao;

        private ExecutionGroup grupo;
        private DestinationType destino;

        public void DefinirGrupo(ExecutionGroup grupo)
        {
            this.grupo = grupo;
        }

        public void DefinirDestino(DestinationType destino)
        {
            this.destino = destino;
        }

        /// <summary>Writes the group's status.</summary>
        public void AtualizarStatusGrupo(ExecutionGroupStatus status)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "UPDATE BETHADBA.GEATENDIMENTOGRUPOEXECUCAO SET STATUS = ? WHERE CODIGO = ?" };
            comando.AddArgumentsValue("STATUS", (int)status);
            comando.AddArgumentsValue("CODIGO", (int)this.grupo);
            this.Conexao.ExecuteCommand(comando);
        }

        /// <summary>True when the destination's errors table holds errors of the group.</summary>
        public bool GrupoPossuiErro()
        {
            ODBCManager comando = new ODBCManager { CommandModel = Selects.getSelectRegistroErro(this.grupo, this.destino), TableName = "ERROS_GRUPO" };
            using (DataTable tabela = this.Conexao.GetDataTable(comando, false))
            {
                return tabela.Rows.Count > 0 && Convert.ToInt64(tabela.Rows[0][0]) > 0;
            }
        }

        /// <summary>True while the group's status says it waits for its actions to be sent again.</summary>
        public bool GrupoAguardaReenvio()
        {
            ODBCManager comando = new ODBCManager { CommandModel = "SELECT STATUS FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO WHERE CODIGO = ?", TableName = "STATUS_GRUPO" };
            comando.AddArgumentsValue("CODIGO", (int)this.grupo);
            using (DataTable tabela = this.Conexao.GetDataTable(comando, false))
            {
                return tabela.Rows.Count > 0 && Convert.ToInt32(tabela.Rows[0][0]) == (int)ExecutionGroupStatus.WaitingResend;
            }
        }
    }
}
