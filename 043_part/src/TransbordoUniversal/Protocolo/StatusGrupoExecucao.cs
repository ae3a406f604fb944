using atendimento.Enums;

namespace TransbordoUniversal
{
    /// <summary>The status row of the package's execution group (ExecutorProtocolo): the service's group status 꽀.StatusGruposServico.</summary>
    public class StatusGrupoExecucao : global::꽀.StatusGruposServico
    {
        public void atualizarStatus(ExecutionGroupStatus status)
        {
            this.AtualizarStatusGrupo(status);
        }
    }
}
