using System;
using ConexoesDBODBC.Sybase;

namespace WatchdogMonitorServicoDominioHost
{
    /// <summary>
    /// The routine MonitorLicitaNet runs each cycle a pending item is found: five steps that hand the
    /// pending LicitaNet reporters, protocols, responses, certificates and positions to the
    /// orchestrator. Written from its caller: what each step reads and where it sends it is not in
    /// the checkout (no query, address or model of these steps exists), so each step fails plainly
    /// and the monitor logs it and goes on with the next, as it does for any failing step.
    /// </summary>
    public class Rotina_Envia_Orquestrador
    {
        private readonly MultiConexaoSybase conexao;

        public Rotina_Envia_Orquestrador(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void ProcessarReportersLicitaNet()
        {
            throw Ausente("reporters");
        }

        public void ProcessarProtocolosPendentesLicitaNet()
        {
            throw Ausente("protocolos pendentes");
        }

        public void ProcessarResponsesPendentesLicitaNet()
        {
            throw Ausente("responses pendentes");
        }

        public void ProcessarCertidoesPendentesLicitaNet()
        {
            throw Ausente("certidões pendentes");
        }

        public void ProcessarPositionsPendentesLicitaNet()
        {
            throw Ausente("positions pendentes");
        }

        private static NotSupportedException Ausente(string etapa)
        {
            return new NotSupportedException("Rotina_Envia_Orquestrador: a etapa de " + etapa + " do LicitaNet não faz parte do projeto.");
        }
    }
}
