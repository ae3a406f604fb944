using ConexoesDBODBC.Sybase;

namespace 꽒
{
    /// <summary>
    /// The check GerenciadorWebSocket runs with a channel's settings before it connects (register
    /// the destination, refuse a blocked one by throwing 꽒꽮). Written from its implementers
    /// (꽇.VerificacaoConexaoNotificaContabil, 꽇.VerificacaoConexaoIceberg, 꽇.VerificacaoConexaoOnvio) and that caller.
    /// </summary>
    public interface 꽒꼠
    {
        void 꽀(꽒꼴 configuracao, MultiConexaoSybase conexao);
    }
}
