/*
 * Response codes with gaps, jumping from 3 to 7 and on to 99, plus -1 for SemTag.
 */
namespace atendimento.Transmissao.Reinf
{
    public enum ReinfCdResposta
    {
        SemTag = -1,

        EmProcessamento = 1,

        ProcessadoComSucesso = 2,

        PossuiOcorrenciasEvento = 3,

        RejeitadoPossuiOcorrencias = 7,

        PossuiOcorrenciasConsulta = 8,

        LoteNaoEncontrado = 9,

        ErroInterno = 99
    }
}
