using System.ComponentModel;

namespace atendimento.Transmissao.Threads.Folha.Sindicato.MonitorSindical.Enum
{
    /// <summary>
    /// The two pending sync stages come first, as 0 and 1, ahead of the final states.
    /// </summary>
    public enum StatusMonitoramentoEnum
    {
        [Description("Primeiro Sincronismo")]
        PendentePrimeiroSincronismo = 0,
        [Description("Segundo Sincronismo")]
        PendenteSegundoSincronismo = 1,
        [Description("Erro")]
        Erro = 2,
        [Description("Sucesso")]
        Sucesso = 3,
        [Description("Cancelamento Confirmado")]
        CancelamentoConfirmado = 4,
        // 043's MonitorSindical client marks an agreement processed with pending items (numbered after the known ones).
        [Description("Processado")]
        Processado = 5
    }
}
