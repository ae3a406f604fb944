/*
 * Reads and stores the last processed sequence number for one execution group in the control
 * database's execution configuration table, and does neither when the action type is InitialLoad.
 * ObterUltimaSequenciaProcessada resets the shared StringBuilder to the select query and returns
 * the stored value plus one. ProcessarUltimaSequenciaBaixada reuses that same query text to load
 * the row, then sets or adds the sequence and writes the DataSet back. On each instance the read
 * must therefore run before the write, or the write builds its command from an empty builder.
 */
using System;
using System.Text;
using System.Data;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento
{
    public class ControladorExecucao
    {
        #region Variáveis de instância

        /// <summary>
        /// Holds the query text between calls; only ObterUltimaSequenciaProcessada fills it, and
        /// ProcessarUltimaSequenciaBaixada reads it.
        /// </summary>
        StringBuilder sqlInsertUpdateExecution = new StringBuilder();

        /// <summary>
        /// The caller must assign and connect this before either method runs.
        /// </summary>
        public MultiConexaoSybase bancoControle;
        ExecutionGroup groupExecutionCounter;
        ActionType actionTypeExecutionCounter;
        #endregion

        #region Construtores
        #endregion

        #region Propriedades
        public ExecutionGroup pGroupExecutionCount
        {
            get { return groupExecutionCounter; }
            set { groupExecutionCounter = value; }
        }
        public ActionType pActionTypeExecutionCount
        {
            get { return actionTypeExecutionCounter; }
            set { actionTypeExecutionCounter = value; }
        }

        #endregion

        #region Métodos Públicos
        /// <summary>
        /// Salva as informações de atualização no banco do controle de execução para ser utilizado na próxima execução.
        /// </summary>
        public void ProcessarUltimaSequenciaBaixada(long pSequencia)
        {
            if (pActionTypeExecutionCount != ActionType.InitialLoad)
            {
                DataRow dr_urltimas_seqs;
                ODBCManager comConfExec = new ODBCManager
                {
                    CommandModel = sqlInsertUpdateExecution.ToString(),
                    TableName = str.TABELA_CONFIGURACAO_EXECUCAO
                };

                comConfExec.AddArgumentsValue(str.pCONEXAO_CNF_EXEC, (int)pGroupExecutionCount);
                using (DataSet dsConfExec = bancoControle.GetDataSet(comConfExec))
                {
                    // An existing row for the group is changed in place; otherwise a new row keyed
                    // by the group number is added. The write-back then sees a modified row in the
                    // first case and an added row in the second.
                    if (dsConfExec.Tables[str.TABELA_CONFIGURACAO_EXECUCAO].Rows.Count > 0)
                    {
                        dsConfExec.Tables[str.TABELA_CONFIGURACAO_EXECUCAO].Rows[0][str.ULTIMA_SEQ] = pSequencia;
                    }
                    else
                    {
                        dr_urltimas_seqs = dsConfExec.Tables[str.TABELA_CONFIGURACAO_EXECUCAO].NewRow();
                        dr_urltimas_seqs[str.pCONEXAO_CNF_EXEC] = pGroupExecutionCount;
                        dr_urltimas_seqs[str.ULTIMA_SEQ] = pSequencia;
                        dsConfExec.Tables[str.TABELA_CONFIGURACAO_EXECUCAO].Rows.Add(dr_urltimas_seqs);
                    }

                    bancoControle.UpdateDataSet(dsConfExec, comConfExec, false);
                }
            }
        }

        public long ObterUltimaSequenciaProcessada()
        {
            long retorno = 0;

            sqlInsertUpdateExecution.Length = 0;
            sqlInsertUpdateExecution.Append(str.SELECT_ULTIMAS_SEQS);

            if (pActionTypeExecutionCount != ActionType.InitialLoad)
            {
                ODBCManager comConfExec = new ODBCManager
                {
                    CommandModel = sqlInsertUpdateExecution.ToString(),
                    TableName = str.TABELA_CONFIGURACAO_EXECUCAO
                };

                comConfExec.AddArgumentsValue(str.pCONEXAO_CNF_EXEC, (int)pGroupExecutionCount);

                using (DataSet dsConfExec = bancoControle.GetDataSet(comConfExec))
                {
                    if (dsConfExec.Tables[str.TABELA_CONFIGURACAO_EXECUCAO].Rows.Count > 0)
                    {
                        retorno = Convert.ToInt64(dsConfExec.Tables[str.TABELA_CONFIGURACAO_EXECUCAO].Rows[0][str.ULTIMA_SEQ]);
                    }
                }
                // Returns the next sequence to fetch: a stored 41 gives 42, and no stored row
                // gives 1. With InitialLoad the increment is skipped and the result is 0.
                retorno++;
            }

            return retorno;
        }
        #endregion

        #region Métodos Privados
        #endregion
    }
}
