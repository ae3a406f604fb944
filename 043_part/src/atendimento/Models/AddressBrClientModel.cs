namespace atendimento.Models
{
    /// <summary>
    /// The "address" block of AtualizarConsultarCargaBrClient in the JSON. Nothing in the project reads or sets its fields, so it carries
    /// none: the block is accepted and passed over as a whole.
    /// </summary>
    public class AddressBrClientModel
    {
    }
}
