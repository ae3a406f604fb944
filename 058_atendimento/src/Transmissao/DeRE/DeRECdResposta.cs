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
        RejeitadoPossuiOcorrencias = 7,
        PossuiOcorrenciasConsulta = 8,
        LoteNaoEncontrado = 9,
        ErroInterno = 99,
    }
}
