using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// The service monitoring of the service, which IntegrationWorkerManager starts (꽀(connection)) on every
    /// successful load and stops (꽀()) with the other workers; written from that caller. What it
    /// does between start and stop is not in the checkout, so it only keeps the connection it was
    /// started with until it is stopped.
    /// </summary>
    public class 꼨꽀
    {
        private MultiConexaoSybase conexao;

        public void 꽀(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void 꽀()
        {
            this.conexao = null;
        }
    }
}
