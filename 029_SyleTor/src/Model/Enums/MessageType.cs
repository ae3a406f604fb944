/*
 * Data types, written by name; isValidType accepts exactly these four names.
 */
namespace SyleTor.Model.Enums
{
    public enum MessageType
    {
        None,
        DOMINIO_CONTABIL_BOT,
        DOMINIO_CONTABIL_MESSENGER_UNREAD_COUNT,
        DOMINIO_CONTABIL_UPDATE_BOT_SERVICE_PARAMETERS
    }
}
