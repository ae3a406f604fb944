/*
 * Carries only an office code, for a session request made without a company.
 */
namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    public class CreateSessionEscritorioRequestDto
    {
        public int CodigoEscritorio { get; set; }
    }
}
