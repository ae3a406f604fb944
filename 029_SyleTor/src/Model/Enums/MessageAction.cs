/*
 * Socket message actions, written by name; SocketMessage leaves out None.
 */
namespace SyleTor.Model.Enums
{
    public enum MessageAction
    {
        None,
        ACKNOWLEDGE,
        UPDATE,
        OFFSET,
        IGNORE
    }
}
