/*
 * Checks whether the Onvio WebSocket connection may proceed. The destination is activated or
 * deactivated according to the configuration flag, and the connection is refused when the
 * repository reports a block or the flag is false.
 */
using ConexoesDBODBC.Sybase;
using System.Net.WebSockets.Managed;

namespace 꽇
{
    public class VerificacaoConexaoOnvio : 꽒.IValidadorConexaoWebSocket
    {
        public void 꽀(꽒.IConfiguracaoWebSocket configuracao, MultiConexaoSybase conexao)
        {
            Atendimento.Notificacoes.IndicadoresDestino repositorio = new Atendimento.Notificacoes.IndicadoresDestino();
            bool bloqueado;

            if (configuracao.꾈())
            {
                bloqueado = repositorio.Ativar(conexao, atendimento.Enums.DestinationType.OnvioWebSocket);
            }
            else
            {
                bloqueado = repositorio.Desativar(conexao, atendimento.Enums.DestinationType.OnvioWebSocket);
            }

            // A block takes precedence: its situation is recorded and this refusal message is used
            // even if the flag is true.
            if (bloqueado)
            {
                repositorio.DefinirSituacao(conexao);
                throw new 꽒.ExcecaoConexaoRecusada(a.gv.꽡꾏());
            }

            // The flag is checked a second time because deactivation must still end in a refusal.
            if (configuracao.꾈() == false)
            { 
                throw new 꽒.ExcecaoConexaoRecusada(a.gv.꽡꽈());
            }
        }
    }
}
