namespace OnvioMessengerCommons.Enums
{
    /// <summary>
    /// Stored as 0 to 2 in the actions table; order matters.
    /// </summary>
    public enum OnvioMessegerActionType
    {
        Normal,
        SubAction,
        MainAction,

        // TorreTro (043) compares a chatbot action with it; appended so the stored 0 to 2 keep
        // their meaning. The product's own number for it is not known.
        Create
    }
}
