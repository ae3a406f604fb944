using ConexoesDBODBC.Sybase;

namespace 꽒
{
    /// <summary>
    /// Gives GerenciadorWebSocket the name of its channel (꽀(), used in its log texts) and the
    /// channel's settings read for a connection. Written from its implementer (꽇.FabricaContextoNotificaContabil) and that
    /// caller.
    /// </summary>
    public interface IFabricaConfiguracaoWebSocket
    {
        string 꽀();

        IConfiguracaoWebSocket 꽀(MultiConexaoSybase conexao);
    }
}
