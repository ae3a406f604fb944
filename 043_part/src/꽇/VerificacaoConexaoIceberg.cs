/*
 * Decides whether the Iceberg WebSocket connection may proceed. The repository marks the
 * destination active or inactive depending on the configuration flag. A connection-refused
 * exception is thrown when the repository reports a block or when the flag is off.
 */
using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace 꽇
{
    public class VerificacaoConexaoIceberg : 꽒.IValidadorConexaoWebSocket
    {
        public void 꽀(꽒.IConfiguracaoWebSocket configuracao, MultiConexaoSybase conexao)
        {
            Atendimento.Notificacoes.IndicadoresDestino repositorio = new Atendimento.Notificacoes.IndicadoresDestino();
            bool bloqueado;

            if (configuracao.꾈())
            {
                bloqueado = repositorio.Ativar(conexao, DestinationType.IcebergWebSocket);
            }
            else
            {
                bloqueado = repositorio.Desativar(conexao, DestinationType.IcebergWebSocket);
            }

            if (bloqueado)
            {
                // Records the situation in the repository before refusing the connection.
                repositorio.DefinirSituacao(conexao);
                throw new 꽒.ExcecaoConexaoRecusada(a.gv.꽡꾏());
            }

            // Deactivation has already been recorded above; the refusal comes afterwards.
            if (configuracao.꾈() == false)
            { 
                throw new 꽒.ExcecaoConexaoRecusada(a.gv.꽡꽈());
            }
        }
    }
}
