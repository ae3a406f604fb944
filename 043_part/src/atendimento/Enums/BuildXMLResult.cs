namespace atendimento.Enums
{
    /// <summary>
    /// NoRows is 0 and is the default, so an unset result reads as no rows. The only failure value
    /// is -6.
    /// </summary>
    public enum BuildXMLResult
    {
        MissingRequiredFields = -6,
        NoRows = 0,
        HasRows = 1,
        // No row of the record (as GeneralReturns.RecordNotFound).
        NotFound = -5,
    }
}
