namespace EstruturaDocumentsOnvio
{
    /// <summary>
    /// Reply of the path access check: whether a folder may be created at the path.
    /// </summary>
    public class DadosAcessoPasta
    {
        public bool canAccess { get; set; }
    }
}
