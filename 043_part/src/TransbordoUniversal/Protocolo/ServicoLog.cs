using atendimento.Enums;

namespace TransbordoUniversal
{
    /// <summary>The executor's log (ExecutorProtocolo.saveLog): the service's group log 꽀.LogGrupo.</summary>
    public class ServicoLog : global::꽀.LogGrupo
    {
        public void saveLog(string mensagem, long tipo, long tipoDataCenter, SolutionCodes solucao)
        {
            this.GravarLog(mensagem, tipo, tipoDataCenter, solucao);
        }
    }
}
