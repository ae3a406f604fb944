namespace 꼻
{
    /// <summary>
    /// Whether the format of the shared session's requests changed (the service sets it when it
    /// starts, 꽇.RequisicaoOperacaoRemota when a shared operation reports it).
    /// </summary>
    public static class FormatacaoSessaoCompartilhada
    {
        private static bool formatacaoModificada;

        public static void 꽫(bool modificouFormatacao) => formatacaoModificada = modificouFormatacao;
    }
}
