namespace atendimento.Transmissao.DeRE
{
    public enum DeRECdResposta
    {
        /// <summary>
        /// SemTag (-1) stands for a response with no code tag.
        /// </summary>
        SemTag = -1,
        EmProcessamento = 1,
        ProcessadoComSucesso = 2,
        PossuiOcorrenciasEvento = 3,
        // 4-6: the codes 043's DeRE batch query also handles (values taken as the gap between 3 and 7).
        RejeitadoEstruturaInconsistente = 4,
        RejeitadoAssinaturaInvalida = 5,
        ACK = 6,
        RejeitadoPossuiOcorrencias = 7,
        PossuiOcorrenciasConsulta = 8,
        LoteNaoEncontrado = 9,
        ErroInterno = 99,
    }
}
