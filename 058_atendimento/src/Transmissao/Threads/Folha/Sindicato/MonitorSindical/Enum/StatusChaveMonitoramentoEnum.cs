/*
 * Key monitoring states from Pendente at 0 to Cancelado at 3.
 */
namespace atendimento.Transmissao.Threads.Folha.Sindicato.MonitorSindical.Enum
{
    public enum StatusChaveMonitoramentoEnum
    {
        Pendente = 0,
        Processado = 1,
        Erro = 2,
        Cancelado = 3
    }
}
