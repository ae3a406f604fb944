namespace Processors
{
    /// <summary>
    /// The BaixaEncargosContaAzul group's processor; its processing is not part of the checkout (see GroupProcessor).
    /// </summary>
    public class ContaAzulChargesProcessor : GroupProcessor
    {
    }
}
