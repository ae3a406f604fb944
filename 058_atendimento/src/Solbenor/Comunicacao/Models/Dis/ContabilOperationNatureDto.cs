/*
 * Operation nature as a code and description, both kept as strings.
 */
namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    public class ContabilOperationNatureDto
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
