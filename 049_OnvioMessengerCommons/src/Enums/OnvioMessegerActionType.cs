namespace OnvioMessengerCommons.Enums
{
    /// <summary>
    /// Stored as 0 to 2 in the actions table; order matters.
    /// </summary>
    public enum OnvioMessegerActionType
    {
        Normal,
        SubAction,
        MainAction
    }
}
