namespace TorreTro.Commons
{
    /// <summary>The robotics API engine's request settings: the window's request timeout (RequisicaoRESTFul.TIMEOUT_PADRAO).</summary>
    public static class EngineSettings
    {
        public static int PostTimeOut()
        {
            return atendimento.RequisicaoRESTFul.TIMEOUT_PADRAO;
        }
    }
}
