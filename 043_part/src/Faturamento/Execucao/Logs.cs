using atendimento.Enums;

namespace Execucao
{
    /// <summary>
    /// Log of an import service (ServicoBase.GetLogs, ImportacaoFaturamento): the service's group
    /// log 꽀.LogGrupo (GEATENDIMENTOLOG rows) under the name this caller uses.
    /// </summary>
    public class Logs : 꽀.LogGrupo
    {
        public void Gravar(string mensagem, long tipo, long tipoDataCenter, SolutionCodes solucao)
        {
            this.GravarLog(mensagem, tipo, tipoDataCenter, solucao);
        }
    }
}
