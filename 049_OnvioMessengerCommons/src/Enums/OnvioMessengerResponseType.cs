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
        Ignore = 4,

        // The two answer types that TorreTro's (043) chatbot document answer sends; the product's
        // own numbers for them are not known.
        Created = 5,
        Updated = 6
    }
}
