using atendimento.Enums;

namespace Nucleo
{
    /// <summary>
    /// Log of a routine of the service framework (RotinaBase's log, RotinaGravacaoItens): the
    /// service's group log 꽀.LogGrupo (GEATENDIMENTOLOG rows) under the name these callers use.
    /// </summary>
    public class RegistroLog : 꽀.LogGrupo
    {
        /// <summary>The connection the rows are written over (꽀.LogGrupo's).</summary>
        public void Inicializar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            this.DefinirConexao(conexao);
        }

        public void Registrar(string mensagem, long tipo, long tipoDataCenter, SolutionCodes solucao)
        {
            this.GravarLog(mensagem, tipo, tipoDataCenter, solucao);
        }
    }
}
