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

        // Added for 043 (TorreTro __.11.cs, the chatbot document answer): the two answer types it
        // sends that this enum lacked; the product's own numbers for them are not known.
        Created = 5,
        Updated = 6
    }
}
