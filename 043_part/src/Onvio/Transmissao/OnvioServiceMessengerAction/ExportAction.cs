/*
 * Declares P/Invoke entry points into LanneVik.dll that configure, start, stop and query a
 * communication channel and send responses and data-warehouse resends. Code in this document
 * treats a GetComunicationStatus result of 1 as the channel being available.
 */
using System.Runtime.InteropServices;
using msgEnums = OnvioMessengerCommons.Enums;
namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    public class ExportAction
    {
        #region functions export
        [DllImport("LanneVik.dll")]
        public static extern void ConfigComunication(string ServerChannel);

        [DllImport("LanneVik.dll")]
        public static extern void StartComunication();

        [DllImport("LanneVik.dll")]
        public static extern void StopComunication();

        [DllImport("LanneVik.dll")]
        public static extern int GetComunicationStatus();

        /// <summary>
        /// With the DllImport defaults, strings are marshalled as ANSI and the bool result is read
        /// as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("LanneVik.dll")]
        public static extern bool SendMessageResponse(string actionName, string responseData, string endpointUrl, string endpointVersion, int isPostMethod);

        [DllImport("LanneVik.dll")]
        public static extern bool ResendChatbotActionToDW(string guidTrack);

        [DllImport("LanneVik.dll")]
        public static extern bool SynchronizePendingActionsWithDW(string ServerChannel);
        #endregion
    }
}
