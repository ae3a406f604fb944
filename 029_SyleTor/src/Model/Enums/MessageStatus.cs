/*
 * Status values for Data; NONE, the zero default, is left out.
 */
namespace SyleTor.Model.Enums
{
    public enum MessageStatus
    {
        NONE,
        PENDING,
        DONE,
        SENDING
    }
}
