/*
 * Exposes one static string, read from StringTable once when the class is initialized.
 */
using Resources;

namespace Models
{
    public static class SharedValues
    {
        public static string Value = StringTable.SharedValue();
    }
}
