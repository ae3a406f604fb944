using atendimento.Enums;

namespace Nucleo
{
    /// <summary>
    /// Log of a routine of the service framework (RotinaBase's log, RotinaGravacaoItens): the
    /// service's group log 꽀.꼝 (GEATENDIMENTOLOG rows) under the name these callers use.
    /// </summary>
    public class RegistroLog : 꽀.꼝
    {
        public void Registrar(string mensagem, long tipo, long tipoDataCenter, SolutionCodes solucao)
        {
            this.꽀(mensagem, tipo, tipoDataCenter, solucao);
        }
    }
}
