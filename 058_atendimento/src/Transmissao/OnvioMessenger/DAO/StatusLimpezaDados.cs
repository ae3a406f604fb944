namespace atendimento.Transmissao.OnvioMessenger.DAO
{
    /// <summary>
    /// Status da limpeza de dados: 0 -> Não Executar Limpeza / 1 -> Executar Limpeza / 2 -> Limpeza Concluida
    /// </summary>
    public enum StatusLimpezaDados
    {
        /// <summary>
        /// Stored as a number: 0 means do not clean, 1 means clean, 2 means the cleanup is done.
        /// </summary>
        NaoExecutarLimpeza = 0, //não executar limpeza
        ExecutarLimpeza = 1,    //executar limpeza
        LimpezaConcluida = 2    //limpeza concluída
    }
}
