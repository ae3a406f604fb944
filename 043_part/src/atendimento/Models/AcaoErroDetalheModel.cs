namespace atendimento.Models
{
    /// <summary>
    /// The entries of the "details" list of an action error (AcaoErroModel) in the JSON. Nothing in the project reads or sets its fields, so it carries
    /// none: the block is accepted and passed over as a whole.
    /// </summary>
    public class AcaoErroDetalheModel
    {
    }
}
