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
        WithoutIcon
    }
}
