namespace Platform
{
    /// <summary>
    /// Shared static error text; every instance and thread writes the same slot, so the last
    /// failure wins.
    /// </summary>
    public static class Error
    {
        /// <summary>
        /// Armazena a ultima string de erro que ocorreu
        /// </summary>
        public static string LastError { get; set; }
    }
}
