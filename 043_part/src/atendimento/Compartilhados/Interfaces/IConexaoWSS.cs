/*
 * Contract that opens a managed client WebSocket from spreadsheet connection information.
 */
using System.Net.WebSockets.Managed;

namespace atendimento.Compartilhados.Interfaces
{
    public interface IConexaoWSS
    {
        ClientWebSocket CriarConexao(IPlanilhaInformacoes informacoes);
    }
}
