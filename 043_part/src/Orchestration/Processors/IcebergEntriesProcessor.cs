namespace Processors
{
    /// <summary>
    /// The LancamentosIceberg group's processor; its processing is not part of the checkout (see GroupProcessor).
    /// </summary>
    public class IcebergEntriesProcessor : GroupProcessor
    {
    }
}
