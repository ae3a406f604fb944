/*
 * Reply to a session request, holding only the LongToken string.
 */
namespace atendimento.Solbenor.Comunicacao.Models
{
    public class BlueMoonCreateSessionResponseDto
    {
        public string LongToken { get; set; }
    }
}
