/*
 * Contract that stores an integer situation on the record with the given integer code.
 */
namespace atendimento.ApuracaoAssistida
{
    public interface IEnvioEFDRepository
    {
        void AtualizarSituacao(int codigo, int situacao);
    }
}
