namespace BririNix.eSocial.Import.Util
{
    /// <summary>
    /// Emergency is 0, so default(LogType) is the most severe level. Values rise as severity falls
    /// through Debug, and Test, Trace and Other come after it.
    /// </summary>
    public enum LogType
    {
        Emergency,
        Alert,
        Critical,
        Error,
        Warning,
        Notice,
        Informational,
        Debug,
        Test,
        Trace,
        Other,
        Fatal = Emergency // the name the export facade logs its failures under
    }
}
