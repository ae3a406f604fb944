/*
 * Contract that sends a DataTable under a protocol and timestamp, optionally with collected data,
 * returning success, with a separate finishing call.
 */
using System.Data;

namespace atendimento.Compartilhados.Interfaces
{
    public interface IEnvioProtocoloWSS
    {
        bool Enviar(꽒.ObjetoColeta informacoes, DataTable dados, string protocolo, System.DateTime dataHora);
        bool Enviar(DataTable dados, string protocolo, System.DateTime dataHora);
        void Finalizar();
    }
}
