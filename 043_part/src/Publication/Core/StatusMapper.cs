using atendimento.Enums;

namespace Core
{
    /// <summary>
    /// The queue status of a send's result (OnvioPublicationProcessor), as the window's Onvio thread
    /// maps it: UtilActionStatus.TryParse (058), with the given default.
    /// </summary>
    public static class StatusMapper
    {
        public static ActionStatus ToActionStatus(int result, ActionStatus defaultStatus)
        {
            return UtilActionStatus.TryParse(result, defaultStatus);
        }
    }
}
