using OnvioMessengerCommons.Enums;
using OnvioMessengerCommons.Models;
using SyleTor.Converter;
using SyleTor.Model.Enums;
using SyleTor.Util;
using System;

namespace SyleTor
{
    public static class SolbenorMessengerStaticInterface
    {
        /// <summary>
        /// Created only by StartComunication, so every other method here reaches the exception
        /// handler (logged, default result) until it has run once.
        /// </summary>
        private static SolbenorMessengerCommunication SolbenorMessengerCommunication { get; set; }

        /// <summary>
        /// Holds whatever ConfigComunication last decoded; stays unchanged when decoding throws, so
        /// StartComunication then uses the previous value, or null if none was ever set.
        /// </summary>
        private static OnvioMessengerConfiguration SolbenorMessengerConfiguration { get; set; }

        /// <summary>
        /// Set Endpoint e Token do Dranenex
        /// </summary>
        public static void ConfigComunication(string config)
        {
            try
            {
                SolbenorMessengerConfiguration = Base64StringToSolbenorMessengerConfiguration.Convert(config);
            }
            catch (Exception ex)
            {
                Log.WriteLine("ConfigComunication", ex);
            }
        }

        /// <summary>
        /// Retorno do Status da Comunicação do DranenexComunication;
        /// </summary>
        public static int GetComunicationStatus()
        {
            // Stays 0 when the communication object is missing or throws, so callers cannot tell
            // that case apart from whatever status maps to 0.
            int Status = 0;
            try
            {
                Status = (int)SolbenorMessengerCommunication.CommunicationStatus;
                // A Running (open) state is double-checked against the close status, because the socket can
                // already carry a close status from the server before its state changes.
                if (Status == (int)CommunicationStatus.Running)
                {
                    var erro = SolbenorMessengerCommunication.GetCloseStatus(out string closeStatusDescription);
                    if (erro.HasValue)
                    {
                        Log.WriteLine(closeStatusDescription);
                        // Reported as NeedStart so the caller restarts communication instead of
                        // trusting the Running state.
                        Status = (int)CommunicationStatus.NeedStart;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLine("GetComunicationStatus", ex);
            }
            return Status;
        }

        /// <summary>
        /// Função externa para acionar o envio de mensagem externamente, seja por console, http ou etc.
        /// </summary>
        public static bool ResendChatbotActionToDW(string idChatbotAction)
        {
            try
            {
                // Guid.Parse throws on a malformed id; that is caught below and returned as false,
                // the same as a send failure.
                SolbenorMessengerCommunication.SendChatBotActionToDW(Guid.Parse(idChatbotAction));
            }
            catch (Exception ex)
            {
                Log.WriteLine("ResendChatbotActionToDW", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Enviar Resposta para o Dranenex
        /// </summary>
        public static bool SendMessageResponse(string dranenexActionGuid, string responseJson, string responseLayout, string actionsParams, int responseType)
        {
            bool sendResult = false;
            try
            {
                // Every argument is logged before sending, including the full response JSON.
                Log.WriteLine("dranenexActionGuid" + dranenexActionGuid);
                Log.WriteLine("responseJson" + responseJson);
                Log.WriteLine("responseLayout" + responseLayout);
                Log.WriteLine("actionsParams" + actionsParams);
                Log.WriteLine("responseType" + responseType);
                // Returns false without throwing when the socket is not open; a malformed guid is
                // caught below and also gives false.
                sendResult = SolbenorMessengerCommunication.SendMenssegeResponse(Guid.Parse(dranenexActionGuid), responseJson, responseLayout, actionsParams, responseType);
            }
            catch (Exception ex)
            {
                Log.WriteLine("SendMessageResponse", ex);
            }
            return sendResult;
        }

        /// <summary>
        /// Submete uma tarefa para iniciar a comunicação com o Dranenex
        /// </summary>
        public static void StartComunication()
        {
            try
            {
                // A new communication object replaces the previous one on every start; the
                // previous one is not stopped here.
                SolbenorMessengerCommunication = new SolbenorMessengerCommunication(SolbenorMessengerConfiguration);
                SolbenorMessengerCommunication.StartWebSocketCommunication();
            }
            catch(Exception ex)
            {
                Log.WriteLine("StartComunication", ex);
            }
        }

        /// <summary>
        /// Finaliza a comunicação com o Dranenex
        /// </summary>
        public static void StopComunication()
        {
            try
            {
                // The returned task is not awaited, so the close may still be running after this
                // returns, and its failures do not reach this handler.
                SolbenorMessengerCommunication.StopWebsocketCommunicationAsync();
            }
            catch (Exception ex)
            {
                Log.WriteLine("StopComunication", ex);
            }
        }

        /// <summary>
        /// Sincroniza as ações de ShowHideAction que estão pendentes de serem enviadas para o DW
        /// </summary>
        /// <param name="guidSolbenorCompany">Guid da Empresa Solbenor que pode ser localizado na Tabela de Parametros do Solbenor Messenger</param>
        public static bool SynchronizePendingActionsWithDW(string guidSolbenorCompany)
        {
            try
            {
                // A malformed company guid is caught here and reported as false.
                SolbenorMessengerCommunication.SynchronizePendingActionsWithDW(Guid.Parse(guidSolbenorCompany));
            }
            catch (Exception ex)
            {
                Log.WriteLine("SynchronizePendingActionsWithDW", ex);
                return false;
            }

            return true;
        }
    }
}
