namespace SolutionCenterComponents.Enums
{
    /// <summary>
    /// WithoutIcon hides the icon and moves the message text left.
    /// </summary>
    public enum IconsMessage
    {
        Information,
        Warning,
        Question,
        Error,
        WithoutIcon,
        // Named by callers (058: SUCESSO, 060: Exclamation); the dialogs show no picture for them.
        SUCESSO,
        Exclamation
    }
}
