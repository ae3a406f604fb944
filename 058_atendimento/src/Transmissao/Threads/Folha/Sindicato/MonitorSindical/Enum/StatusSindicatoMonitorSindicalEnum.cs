namespace atendimento.Transmissao.Threads.Folha.Sindicato.MonitorSindical.Enum
{
    /// <summary>
    /// Starts at 1; 4 asks for a resync.
    /// </summary>
    public enum StatusSindicatoMonitorSindicalEnum
    {
        Enviado = 1,

        Erro = 2,

        Sucesso = 3,

        Resincronizar = 4,

        NaoEncontradoInstrumentos = 5,

        // 043's MonitorSindical client: an error recorded without notifying (numbered after the known ones).
        ErroNaoNotificado = 6
    }
}
