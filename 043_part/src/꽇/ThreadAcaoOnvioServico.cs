using System.Collections.Generic;
using atendimento.Enums;
using ConexoesDBODBC.Util;

namespace 꽇
{
    /// <summary>
    /// Base of the query processes that run in one thread (IntegrationWorkerManager creates it for
    /// BankingAccountsPayable and the groups it lists nothing for, when single-thread is on), written
    /// from its subclasses: the integration worker 꽷.IntegrationWorker with its registered components and cycle,
    /// plus the command that selects the group's actions by processing type and status, as the
    /// window's action thread builds it (058 ThreadAcaoOnvio.getSelectAcoes): type 1 takes the
    /// delete-load actions, type 2 the others, type 3 every action up to a given code; a subclass
    /// narrows the statuses (ServicoCargaInicialBRClient takes Pending and WaitingPriorities).
    /// </summary>
    public class ThreadAcaoOnvioServico : 꽷.IntegrationWorker
    {
        protected virtual ODBCManager SelectAcoes(int parametro, long identificador = 0)
        {
            return this.SelectAcoes(parametro, new[] { ActionStatus.Pending }, " ORDER BY ORDEM, ORIGEM_ACAO DESC, CODIGO", identificador);
        }

        protected ODBCManager SelectAcoes(int parametro, ActionStatus[] status, string ordem, long identificador)
        {
            var situacoes = new List<string>();
            foreach (ActionStatus situacao in status)
            {
                situacoes.Add("?");
            }

            string filtroAcao;
            string ordenacao = ordem;
            switch (parametro)
            {
                case 1:
                    filtroAcao = " AND ACAO = ?";
                    break;
                case 2:
                    filtroAcao = " AND ACAO <> ?";
                    break;
                case 3:
                    filtroAcao = " AND CODIGO <= ?";
                    ordenacao = " ORDER BY CODIGO";
                    break;
                default:
                    filtroAcao = string.Empty;
                    break;
            }

            var gerenciador = new ODBCManager
            {
                CommandModel = "SELECT TOP 50000 * FROM BETHADBA.GEATENDIMENTOACOES_ONVIO WHERE STATUS IN (" + string.Join(",", situacoes) + ")"
                    + " AND CODIGO_TABELA IN (SELECT CODIGO FROM BETHADBA.GEATENDIMENTOTABELASTRANSFERIR WHERE GRUPO = ?)"
                    + filtroAcao + ordenacao,
                TableName = "GEATENDIMENTOACOES_ONVIO"
            };
            foreach (ActionStatus situacao in status)
            {
                gerenciador.AddArgumentsValue("STATUS", (int)situacao);
            }
            gerenciador.AddArgumentsValue("GRUPO", (int)this.Argumento.GrupoExecucao());
            if (parametro == 1 || parametro == 2)
            {
                gerenciador.AddArgumentsValue("ACAO", (int)ActionType.DeleteLoadOrQueryKeys);
            }
            else if (parametro == 3)
            {
                gerenciador.AddArgumentsValue("CODIGO", identificador);
            }

            return gerenciador;
        }
    }
}
