namespace atendimento.Pagamentos
{
    /// <summary>
    /// The "details" block of a payer (IPagador) in the JSON. Nothing in the project reads or sets its fields, so it carries
    /// none: the block is accepted and passed over as a whole.
    /// </summary>
    public class DetalhesPagador
    {
    }
}
