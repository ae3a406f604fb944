/*
 * Gives a host application static entry points for configuring, starting, stopping and querying
 * the messenger, and for resending or synchronizing DW actions. Each call runs straight through to
 * SyleTor.SolbenorMessengerStaticInterface. Nothing here enforces the order of the configure,
 * start and stop calls.
 */
namespace LanneVik
{
    /// <summary>
    /// Static facade for a host application: every method forwards its arguments unchanged to
    /// SolbenorMessengerStaticInterface and returns its result, adding no checks, state or error
    /// handling.
    /// </summary>
    public class InterfaceDLL
    {
        /// <summary>
        /// A null or malformed config string is not caught here; it reaches the target as is.
        /// </summary>
        public static void ConfigComunication(string config)
        {
            SyleTor.SolbenorMessengerStaticInterface.ConfigComunication(config);
        }

        /// <summary>
        /// The status code is returned raw; what each integer means is decided by the target.
        /// </summary>
        public static int GetComunicationStatus() { 
        return SyleTor.SolbenorMessengerStaticInterface.GetComunicationStatus();
        }

        public static bool ResendChatbotActionToDW(string idChatbotAction)
        { 
            return SyleTor.SolbenorMessengerStaticInterface.ResendChatbotActionToDW(idChatbotAction);
        }

        /// <summary>
        /// responseType is forwarded as a plain integer, with no range check.
        /// </summary>
        public static bool SendMessageResponse(string dranenexActionGuid, string responseJson, string responseLayout, string actionsParams, int responseType)
        { 
            return SyleTor.SolbenorMessengerStaticInterface.SendMessageResponse(dranenexActionGuid, responseJson, responseLayout, actionsParams, responseType);
        }

        public static void StartComunication() { 
            SyleTor.SolbenorMessengerStaticInterface.StartComunication();
        }

        public static void StopComunication() {
            SyleTor.SolbenorMessengerStaticInterface.StopComunication();
        }

        /// <summary>
        /// A false result comes only from the target, since this method adds no failure path of its
        /// own.
        /// </summary>
        public static bool SynchronizePendingActionsWithDW(string guidSolbenorCompany)
        {
            return SyleTor.SolbenorMessengerStaticInterface.SynchronizePendingActionsWithDW(guidSolbenorCompany);
        }
    }
}
