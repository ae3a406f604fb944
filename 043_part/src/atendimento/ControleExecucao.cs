/*
 * Keeps per-group execution state in the control database. SetStatusExecucao and
 * SetDateExecutionControl run parameterized updates keyed by the execution group, while
 * VerificarSeteEstadoRemessa and PendenciasParaReenvio read a count and a status back. Every query
 * comes from str constants and is bound through ODBCManager arguments on the public bancoControle
 * connection. The caller must assign that connection and pGroupExecutionCount before any call. The
 * two setters catch every exception and pass a message to SendMessageLogErrorDateExecutionControl,
 * which swallows its own errors, so they never throw; the two readers let database and conversion
 * errors propagate.
 */
using atendimento.Enums;
using atendimento.Model;
using atendimento.Util;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Threading;

namespace atendimento
{
    public class ControleExecucao
    {
        #region Variáveis de instância

        ExecutionGroup _groupExecutionCounter;
        /// <summary>
        /// Used only by VerificarSeteEstadoRemessa, to pick the singular or plural fragment of its
        /// query.
        /// </summary>
        DestinationType _destinationType;

        public MultiConexaoSybase bancoControle;

        #endregion

        #region Construtores
        #endregion

        #region Propriedades
        public ExecutionGroup pGroupExecutionCount
        {
            get { return _groupExecutionCounter; }
            set { _groupExecutionCounter = value; }
        }

        public DestinationType pDestinationType
        {
            get { return _destinationType; }
            set { _destinationType = value; }
        }

        #endregion

        #region Métodos Públicos
        /// <summary>
        /// Atualiza controle de status da execução no banco.
        /// </summary>
        /// <param name="bdStatus"></param>
        public void SetStatusExecucao(ExecutionGroupStatus bdStatus)
        {
            try
            {
                string sqlCommand = str.vazio;

                sqlCommand = str.SQL_UPDATE_STATUS_EXEC;

                ODBCManager comUpdateStatus = new ODBCManager
                {
                    CommandModel = sqlCommand
                };

                comUpdateStatus.AddArgumentsValue(str.pSTATUS_PROCESSANDO, (int)bdStatus);
                comUpdateStatus.AddArgumentsValue(str.pSTATUS_PROCESSANDO, -2);

                comUpdateStatus.AddArgumentsValue(str.pID_GRUPO_EXECUCAO, (int)pGroupExecutionCount);

                bancoControle.ExecuteCommand(comUpdateStatus, false);
            }
            catch (Exception e)
            {
                // The logged text carries the group number, the status name and the exception
                // message, so a failed update can be traced without rethrowing.
                SendMessageLogErrorDateExecutionControl(str.ERROR_IN_UPDATE_STATUS_EXEC + ((int)pGroupExecutionCount).ToString() + str.ERROR_STATUS_EXEC + bdStatus.ToString() + str.ERROR_SEQUENCE + e.Message);
            }

        }


        public void SetDateExecutionControl(long updateDate)
        {
            try
            {
                string sqlCommand = str.vazio;

                sqlCommand = str.SQL_NEW_UPDATE_DATE_EXEC;

                ODBCManager comUpdateSeq = new ODBCManager
                {
                    CommandModel = sqlCommand
                };

                // Although the method's name speaks of a date, the value is bound as a long under
                // the last-sequence parameter name.
                comUpdateSeq.AddArgumentsValue(str.pULTIMA_SEQUENCIA_INT, updateDate);
                comUpdateSeq.AddArgumentsValue(str.pID_GRUPO_EXECUCAO, (int)pGroupExecutionCount);

                bancoControle.ExecuteCommand(comUpdateSeq, false);
            }
            catch (Exception e)
            {
                SendMessageLogErrorDateExecutionControl(str.ERROR_IN_UPDATE_ACTUAL_DATE + ((int)pGroupExecutionCount).ToString() + str.ERROR_SEQUENCE + e.Message);
            }
        }

        public bool VerificarSeteEstadoRemessa()
        {
            string sqlCommand;
            string singularPlural;
            bool Retorno = false;

            singularPlural = TratarFrasesQuantidadesMensagensEventos.ObterPluralSingular(pDestinationType);

            // The fragment from TratarFrasesQuantidadesMensagensEventos is spliced between two
            // fixed pieces of SQL, so the query text differs by destination type; only the group
            // is a bound parameter.
            sqlCommand = str.SELECT_CONTROLE_EXECUCAO_STATUS + singularPlural + str.SELECT_FROM_STATUS;

            ODBCManager comConfExec = new ODBCManager
            {
                CommandModel = sqlCommand,
                TableName = str.TABELA_STATUS_REMESSA
            };

            comConfExec.AddArgumentsValue(str.pGRUPO_EXECUCAO, (int)pGroupExecutionCount);

            using (DataTable dtSelectQuantity = bancoControle.GetDataTable(comConfExec, false))
            {
                // Expects the query to return a row: Rows[0] throws when the table is empty, and
                // Convert.ToUInt32 throws on a negative count. A count of one or more yields true.
                if (Convert.ToUInt32(dtSelectQuantity.Rows[0][str.QTDE]) > 0)
                {
                    Retorno = true;
                }
            }

            return Retorno;
        }

        /// <summary>
        /// Define que existem pendências para ressincronizar
        /// </summary>
        /// <returns></returns>
        public bool PendenciasParaReenvio()
        {
            bool retorno = false;
            string sqlCommand = str.vazio;
            ExecutionGroupStatus status = ExecutionGroupStatus.Stopped;

            sqlCommand = str.SELECT_STATUS_FROM_BASE;

            ODBCManager comConfExec = new ODBCManager
            {
                CommandModel = sqlCommand,
                TableName = str.TABELA_STATUS_EXECUCAO
            };

            comConfExec.AddArgumentsValue(str.pID_GRUPO_EXECUCAO, (int)pGroupExecutionCount);

            using (DataTable dtStatus = bancoControle.GetDataTable(comConfExec, false))
            {
                // Assumes a row exists for the group; the status column is read under the
                // pSTATUS_PROCESSANDO name.
                status = (ExecutionGroupStatus)Convert.ToInt32(dtStatus.Rows[0][str.pSTATUS_PROCESSANDO]);

                // A zero or negative status leaves the result false; a positive status gives true
                // only when it equals WaitingResend.
                if ((int)status > 0)
                {
                    retorno = status == ExecutionGroupStatus.WaitingResend;
                }
            }

            return retorno;
        }
        #endregion

        #region Métodos Privados
        /// <summary>
        /// Envia mensagem de erro de execução do controle de execução
        /// </summary>
        /// <param name="messageError"></param>
        protected virtual void SendMessageLogErrorDateExecutionControl(string messageError)
        {
            try
            {
                // Only messages that LogDetailsModel.PodeRegistrarMensagem accepts reach the event
                // log. The empty catch keeps a logging failure from escaping the setters' own
                // catch blocks.
                if (LogDetailsModel.PodeRegistrarMensagem(messageError))
                {
                    global::꽀.EventLogServico.IncluirLog(messageError, Thread.CurrentThread.Name, str.ERROR_DOWNLOAD_BLOCK, str.ERRO_EXECUCAO_CR, null);
                }
            }
            catch { }
        }
        #endregion
    }
}
