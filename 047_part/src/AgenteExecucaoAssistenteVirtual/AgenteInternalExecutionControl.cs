/*
 * Keeps a heartbeat row in the ChatbotExecutionControls table. At start it records Stopped between
 * the base class's validity calls. On each behavior run it writes Started, or Stopped once the
 * agent is finishing. Every write also flags whether the database clock and the local clock differ
 * by more than one minute.
 */
using OnvioMessengerCommons.Database.Tables;
using OnvioMessengerCommons.Enums;
using System;
using System.Security.Principal;

namespace AgenteExecucaoAssistenteVirtual
{
    public class AgenteInternalExecutionControl : Agente
    {
        public AgenteInternalExecutionControl(string id) : base(id) { }

        protected override void Setup()
        {
            SetTempoMaximo(120);
            InfoLog = true;
        }

        public override void Start(bool paralelo = false)
        {
            base.Start(paralelo);

            // After the base agent starts, the order is: clear validity, record Stopped, then mark
            // the process valid; any failure is logged and rethrown to the caller.
            try
            {
                SetNotValid();
                SetNewInternalStatus(ChatbotExecutionControlSituationType.Stopped);
                SetarStatusProcessValid();
            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorStartAgen, Resources.ErrorMandandoSinaliza, ex);
                throw;
            }
        }

        protected override void Comportamento()
        {
            try
            {
                ChatbotExecutionControlSituationType type;

                if (Finalizado())
                    type = ChatbotExecutionControlSituationType.Stopped;
                else
                    type = ChatbotExecutionControlSituationType.Started;

                SetNewInternalStatus(type);
            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorCaminhoAgent, Resources.ErrorDuringProcessExecution, ex);
            }
        }

        private void SetNewInternalStatus(ChatbotExecutionControlSituationType type)
        {
            DateTime lastTest = GetLastTestProcessing();

            DateTime now = DateTime.Now;
            // Round-trips the time through the current culture's default format, which drops
            // fractions of a second before the comparison with the database time.
            now = DateTime.Parse(now.ToString());

            TimeSpan tTotal = now.Subtract(lastTest);

            // The absolute value lets either clock be ahead; e.g. database 10:00:00 and local
            // 10:01:30 give 1.5 minutes and Yes, while local 10:00:45 gives 0.75 and No.
            double diferenciaMinutes = Math.Abs(tTotal.TotalMinutes);

            ChatbotYesNo diferentTime = ChatbotYesNo.No;

            if (diferenciaMinutes > 1)
            {
                diferentTime = ChatbotYesNo.Yes;
            }

            // The row with Id 1 is always the one inserted or overwritten; AliveDateTime uses the
            // untruncated local time.
            ChatbotExecutionControl chatbotExecutionControl = new ChatbotExecutionControl()
            {
                Id = 1,
                AliveDateTime = DateTime.Now,
                Situation = type,
                HorarioServidorDiferente = diferentTime
            };

            Conexao.ChatbotExecutionControls.InsertOrUpdate(chatbotExecutionControl);
        }

        /// <summary>
        /// Retorna a ultima data que o robo executou
        /// </summary>
        /// <returns></returns>
        private DateTime GetLastTestProcessing()
        {
            DateTime dateTime;

            try
            {
                ConexoesDBODBC.Util.ODBCManager odbcManager = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = Resources.SELETECT_TIMESTAMP
                };

                using (System.Data.DataTable datas = ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)Conexao.Connection).GetDataTable(odbcManager, Resources.TIMESTAMP, false))
                {
                    dateTime = (DateTime)datas.Rows[0][0];
                }
            }
            catch (Exception ex)
            {
                _logger.ErrorLog(Resources.ErrorGetLastTestProcess, Resources.ErrorObterDataAntesMic, ex);
                // On failure, the year-1 default makes the difference huge, so the clock flag is
                // written as Yes.
                dateTime = default(DateTime);
            }

            return dateTime;
        }
    }
}
