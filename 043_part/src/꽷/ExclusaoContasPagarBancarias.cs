using System.Collections.Generic;
using System.Data;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (꽷.ProcessarAcaoOnvioServico in ProcessarAcaoOnvioServico.cs, SaveBankingAccountsPayableRemoval: the removal of
    /// banking accounts payable): built like the worker's other save helpers (job, connection,
    /// service client, log, session), it runs the action's select and sends each row it returns, as
    /// a JSON object of its columns, to the integrations API through the service client, with
    /// DELETE. The resource it sends to is not known: it is not in the project,
    /// so the first row fails there. No row gives None; a row the API refuses gives Error, and the
    /// rows after it are not sent.
    /// </summary>
    public class ExclusaoContasPagarBancarias
    {
        private readonly global::꽀.ControleDestino tarefa;
        private readonly MultiConexaoSybase conexao;
        private readonly global::꽷.RequisicaoOnvioServico cliente;
        private readonly global::꽀.LogGrupo log;
        private readonly global::꽷.DadosAcaoOnvioServico sessao;

        public ExclusaoContasPagarBancarias(global::꽀.ControleDestino tarefa, MultiConexaoSybase conexao, global::꽷.RequisicaoOnvioServico cliente, global::꽀.LogGrupo log, global::꽷.DadosAcaoOnvioServico sessao)
        {
            this.tarefa = tarefa;
            this.conexao = conexao;
            this.cliente = cliente;
            this.log = log;
            this.sessao = sessao;
        }

        public GeneralReturns 꽀(string select)
        {
            ODBCManager consulta = new ODBCManager { CommandModel = select, TableName = "ExclusaoContasPagarBancarias" };
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count == 0)
                {
                    return GeneralReturns.None;
                }
                foreach (DataRow linha in tabela.Rows)
                {
                    Dictionary<string, object> campos = new Dictionary<string, object>();
                    foreach (DataColumn coluna in tabela.Columns)
                    {
                        campos[coluna.ColumnName] = linha[coluna];
                    }
                    global::꽀.ResultadoOperacao resposta = this.cliente.RealizarRequisicao(Texto(0), JsonConvert.SerializeObject(campos), global::꽀.RequisicaoRestServico.EMethod.DELETE, true);
                    if (!resposta.Sucesso())
                    {
                        return GeneralReturns.Error;
                    }
                }
            }
            return GeneralReturns.Success;
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.ExclusaoContasPagarBancarias: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
