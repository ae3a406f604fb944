using ConexoesDBODBC.Sybase;

namespace 꽒
{
    /// <summary>
    /// The check GerenciadorWebSocket runs with a channel's settings before it connects (register
    /// the destination, refuse a blocked one by throwing ExcecaoConexaoRecusada). Written from its implementers
    /// (꽇.VerificacaoConexaoNotificaContabil, 꽇.VerificacaoConexaoIceberg, 꽇.VerificacaoConexaoOnvio) and that caller.
    /// </summary>
    public interface IValidadorConexaoWebSocket
    {
        void 꽀(IConfiguracaoWebSocket configuracao, MultiConexaoSybase conexao);
    }
}
