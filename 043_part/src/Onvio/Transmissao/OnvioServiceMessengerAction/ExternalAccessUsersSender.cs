/*
 * Sends a one-time usage event with the number of users who have external access, guarded by a
 * processed flag. Execute reads the flag, then the company id, then the count, sends the event and
 * finally marks the flag. Each step that fails is logged and returns its own result value. A
 * failed flag update only logs a warning and still reports Enviada, so the event can be sent again
 * on a later run. SendUsersWithExternalAccessAsync does all of this synchronously.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ConexoesDBODBC.Sybase;
using atendimento;
using atendimento.Transmissao.OnvioMessenger.DAO;
using Onvio.Transmissao.OnvioServiceMessengerAction.Eventos;

namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    public class ExternalAccessUsersSender
    {
        private readonly 꾈.IActiveExecutionDao _activeExecutionDao;
        private readonly IUsageEventSender _eventSender;

        /// <summary>
        /// Wires the concrete DAO and the UsageEventSender to the same connection.
        /// </summary>
        public ExternalAccessUsersSender(ConexoesDBODBC.Sybase.MultiConexaoSybase connection)
        : this(
            new AgenteComunicacao.EnvioUsuariosAcessoExterno(connection),
            new UsageEventSender(connection))
        {
        }

        /// <summary>
        /// Accepts any implementations of the two interfaces in place of the concrete ones.
        /// </summary>
        internal ExternalAccessUsersSender(꾈.IActiveExecutionDao activeExecutionDao, IUsageEventSender eventSender)
        {
            _activeExecutionDao = activeExecutionDao;
            _eventSender = eventSender;
        }

        /// <summary>
        /// Runs synchronously and returns a completed task. Execute's result is discarded, and any
        /// exception it lets through is only logged.
        /// </summary>
        public Task SendUsersWithExternalAccessAsync()
        {
            try
            {
                Execute();
            }
            catch (Exception ex)
            {
                SendDiagnosticsLog(ExternalAccessLogMessages.UnexpectedError + ex.Message, LogTypes.Error, ExternalAccessLogMessages.RoutineUnexpectedError);
            }
            return Task.CompletedTask;
        }

        internal atendimento.Transmissao.Observability.UsuariosAcessoExterno.ResultadoEnvioUsuariosAcessoExterno Execute()
        {
            int codigoEscritorio;
            int contagem;

            try
            {
                // Once the flag is set, nothing is read or sent.
                if (_activeExecutionDao.IsFlagProcessed())
                {
                    return atendimento.Transmissao.Observability.UsuariosAcessoExterno.ResultadoEnvioUsuariosAcessoExterno.JaEnviada;
                }
            }
            catch (Exception ex)
            {
                SendDiagnosticsLog(ExternalAccessLogMessages.ErrorReadingFlag + ex.Message, LogTypes.Error, ExternalAccessLogMessages.RoutineReadingFlag);
                return atendimento.Transmissao.Observability.UsuariosAcessoExterno.ResultadoEnvioUsuariosAcessoExterno.FalhaLeituraFlag;
            }

            try
            {
                int? maybeCodigoEscritorio = _activeExecutionDao.GetCompanyId();
                // A missing company id is logged as a warning and returns the same result as a
                // read error.
                if (!maybeCodigoEscritorio.HasValue)
                {
                    SendDiagnosticsLog(ExternalAccessLogMessages.InvalidCompanyCode, LogTypes.Warning, ExternalAccessLogMessages.RoutineInvalidCompanyCode);
                    return atendimento.Transmissao.Observability.UsuariosAcessoExterno.ResultadoEnvioUsuariosAcessoExterno.FalhaCodigoEscritorio;
                }
                codigoEscritorio = maybeCodigoEscritorio.Value;
            }
            catch (Exception ex)
            {
                SendDiagnosticsLog(ExternalAccessLogMessages.ErrorGettingCompanyCode + ex.Message, LogTypes.Error, ExternalAccessLogMessages.RoutineGettingCompanyCode);
                return atendimento.Transmissao.Observability.UsuariosAcessoExterno.ResultadoEnvioUsuariosAcessoExterno.FalhaCodigoEscritorio;
            }

            try
            {
                contagem = _activeExecutionDao.GetContagem();
            }
            catch (Exception ex)
            {
                SendDiagnosticsLog(ExternalAccessLogMessages.ErrorCounting + ex.Message, LogTypes.Error, ExternalAccessLogMessages.RoutineCounting);
                return atendimento.Transmissao.Observability.UsuariosAcessoExterno.ResultadoEnvioUsuariosAcessoExterno.FalhaContagem;
            }

            try
            {
                // Sent before the flag is updated, so a failed send leaves the flag unset and the
                // next run tries again.
                _eventSender.Send(contagem, codigoEscritorio);
            }
            catch (Exception ex)
            {
                SendDiagnosticsLog(ExternalAccessLogMessages.ErrorSendingEvent + ex.Message, LogTypes.Error, ExternalAccessLogMessages.RoutineSendingEvent);
                return atendimento.Transmissao.Observability.UsuariosAcessoExterno.ResultadoEnvioUsuariosAcessoExterno.FalhaEnvio;
            }

            try
            {
                _activeExecutionDao.UpdateFlagProcessed();
            }
            catch (Exception ex)
            {
                // A failed flag update is only a warning, and the result stays Enviada.
                SendDiagnosticsLog(ExternalAccessLogMessages.ErrorUpdatingFlag + ex.Message, LogTypes.Warning, ExternalAccessLogMessages.RoutineUpdatingFlag);
            }

            SendDiagnosticsLog(string.Format(ExternalAccessLogMessages.SuccessFormat, contagem), LogTypes.Information, ExternalAccessLogMessages.RoutineSuccess);
            return atendimento.Transmissao.Observability.UsuariosAcessoExterno.ResultadoEnvioUsuariosAcessoExterno.Enviada;
        }

        /// <summary>
        /// Logs with the current thread name and a null connection. Exceptions are swallowed so
        /// that logging can never change Execute's result.
        /// </summary>
        private static void SendDiagnosticsLog(string message, string logType, string routineName)
        {
            try
            {
                global::꽀.EventLogServico.IncluirLog(message, Thread.CurrentThread.Name, routineName, logType, (MultiConexaoSybase)null);
            }
            catch
            {
            }
        }
    }
}
