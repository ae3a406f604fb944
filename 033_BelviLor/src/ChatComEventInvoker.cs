/*
 * Runs the handlers of a multicast event one at a time through DynamicInvoke, so a failing handler
 * is reported and the remaining ones still run. The InvokeSafely overloads walk the invocation
 * list with no argument or with one typed argument, and each handler exception goes to
 * HandleHandlerError, which shows a warning box naming the handler. The InvokeSafelyWithCatch
 * overloads wrap that loop again and send anything still escaping to ShowInvocationError. Every
 * report is a modal MessageBox, so each failure blocks the calling thread until the box is
 * dismissed.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BelviLor
{
    public static class ChatComEventInvoker
    {
        /// <summary>
        /// Invocação segura de evento: usa DynamicInvoke em cada delegate com Try/Catch por handler.
        /// Assim um erro em um handler é capturado e não interrompe os demais nem derruba o host.
        /// </summary>
        public static void InvokeSafely(MulticastDelegate eventHandler, string eventName, string operationName)
        {
            // A null delegate means no subscribers, so nothing runs and nothing is reported.
            if (eventHandler == null) return;
            var invocationList = eventHandler.GetInvocationList();
            // Handlers run in subscription order and a caught failure does not stop the loop: with
            // three handlers where the second throws, the first and third still execute.
            foreach (var handler in invocationList)
            {
                try
                {
                    // A handler whose signature expects parameters fails here with a
                    // parameter-count exception, which is caught and reported like any other
                    // error.
                    handler.DynamicInvoke();
                }
                catch (Exception ex)
                {
                    HandleHandlerError(handler, eventName, ex);
                }
            }
        }

        public static void InvokeSafely<T>(MulticastDelegate eventHandler, T parameter, string eventName, string operationName)
        {
            if (eventHandler == null) return;
            var invocationList = eventHandler.GetInvocationList();
            foreach (var handler in invocationList)
            {
                try
                {
                    // The single parameter goes into the argument array; a handler whose parameter
                    // type cannot accept it fails and is reported without stopping the others.
                    handler.DynamicInvoke(parameter);
                }
                catch (Exception ex)
                {
                    HandleHandlerError(handler, eventName, ex);
                }
            }
        }

        /// <summary>
        /// Versão que engloba toda a invocação em Try/Catch e mostra COMException em popup.
        /// </summary>
        public static void InvokeSafelyWithCatch(MulticastDelegate eventHandler, string eventName, string operationName)
        {
            try
            {
                // Handler errors are already caught inside, so this outer catch only sees failures
                // outside the per-handler try, such as an exception raised while showing a
                // handler's error box.
                InvokeSafely(eventHandler, eventName, operationName);
            }
            catch (Exception ex)
            {
                ShowInvocationError(ex, operationName);
            }
        }

        public static void InvokeSafelyWithCatch<T>(MulticastDelegate eventHandler, T parameter, string eventName, string operationName)
        {
            try
            {
                InvokeSafely(eventHandler, parameter, eventName, operationName);
            }
            catch (Exception ex)
            {
                ShowInvocationError(ex, operationName);
            }
        }

        public static void ShowInvocationError(Exception ex, string operationName)
        {
            // COM failures show the HRESULT as eight uppercase hex digits, so an ErrorCode of
            // -2147467259 prints as 0x80004005.
            if (ex is COMException comEx)
            {
                MessageBox.Show(
                    $"Erro COM durante {operationName}: {comEx.Message}\n\n" +
                    $"HRESULT: 0x{comEx.ErrorCode:X8}\n\n" +
                    "Verifique se o controle está corretamente registrado e se o método está acessível.",
                    "Erro COM",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            else
            {
                MessageBox.Show(
                    $"Ocorreu um erro durante {operationName}:\n\n{ex.Message}\n\nTipo: {ex.GetType().Name}\n\nDetalhes: {ex}",
                    "Erro",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private static void HandleHandlerError(Delegate handler, string eventName, Exception ex)
        {
            // Labels the handler as DeclaringType.Method, falling back to a fixed label when no
            // method information is available.
            string handlerInfo = handler?.Method != null
                ? handler.Method.DeclaringType?.Name + "." + handler.Method.Name
                : "Handler desconhecido";

            if (ex is COMException comEx)
            {
                // Não exibir popup para HRESULT 0x80020003 (membro não encontrado).
                if (comEx.ErrorCode != unchecked((int)0x80020003))
                {
                    MessageBox.Show(
                        $"Erro COM no handler do evento {eventName}:\n\nHandler: {handlerInfo}\n\nErro: {comEx.Message}\n\nHRESULT: 0x{comEx.ErrorCode:X8}",
                        "Erro COM no Handler",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }
            else
            {
                // DynamicInvoke wraps an exception thrown inside the handler in a
                // TargetInvocationException, so the inner exception is unwrapped to show the
                // handler's own message and type.
                var innerEx = ex is TargetInvocationException targetEx && targetEx.InnerException != null
                    ? targetEx.InnerException
                    : ex;

                MessageBox.Show(
                    $"Erro no handler do evento {eventName}:\n\nHandler: {handlerInfo}\n\nErro: {innerEx.Message}\n\nTipo: {innerEx.GetType().Name}",
                    "Erro no Handler",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
        }
    }
}
