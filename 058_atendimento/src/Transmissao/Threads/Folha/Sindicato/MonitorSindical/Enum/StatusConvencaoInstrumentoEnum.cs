/*
 * Instrument states starting at 1, so 0 names no member.
 */
namespace atendimento.Transmissao.Threads.Folha.Sindicato.MonitorSindical.Enum
{
    public enum StatusConvencaoInstrumentoEnum
    {
        Enviado = 1,
        
        Erro = 2,
        
        Processando = 3,
    }
}
