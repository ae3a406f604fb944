namespace Configuracoes
{
    /// <summary>
    /// The environment the automatic send runs in (ProcessadorAtendimento): in cloud mode the
    /// server's disk is not checked. Written from its caller; nothing in the checkout turns cloud
    /// mode on.
    /// </summary>
    public static class Ambiente
    {
        public static bool ModoNuvem { get; set; }
    }
}
