namespace TorreTro.Servicos
{
    /// <summary>
    /// The createdBy block of the JSON it is read from or written to. Nothing in the project reads or
    /// sets its fields, so it carries none: the block is accepted and passed over as a whole.
    /// </summary>
    public class DocumentCreatedBy
    {
    }
}
