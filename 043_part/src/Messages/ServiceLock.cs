using ConexoesDBODBC.Sybase;

namespace Control
{
    /// <summary>
    /// Whether the service holds back its integration (Messages.CompanyCommunicationHandler skips
    /// incoming messages meanwhile): the process-wide flag the service's integration reads as its
    /// block (꽀.EstadoProcesso, ServicoIntegracaoBancaria.ServicoBloqueado).
    /// </summary>
    public static class ServiceLock
    {
        public static bool IsLocked(MultiConexaoSybase connection)
        {
            return global::꽀.EstadoProcesso.SessaoRenovar();
        }
    }
}
