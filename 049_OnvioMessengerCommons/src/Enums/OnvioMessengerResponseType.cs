namespace OnvioMessengerCommons.Enums
{
    /// <summary>
    /// Explicit values are the stored integers; keep them unchanged.
    /// </summary>
    public enum OnvioMessengerResponseType
    {
        None = 0,
        DocumentResponse = 1,
        DocumentsResponse = 2,
        ManualResponse = 3,
        Ignore = 4
    }
}
