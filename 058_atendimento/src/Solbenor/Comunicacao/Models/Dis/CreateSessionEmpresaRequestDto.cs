/*
 * Pairs an office code with a company code for a company-level session request.
 */
namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    public class CreateSessionEmpresaRequestDto
    {
        public int CodigoEscritorio { get; set; }
        public int CodigoEmpresa { get; set; }
    }
}
