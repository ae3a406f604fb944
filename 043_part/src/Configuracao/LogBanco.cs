using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace Configuracao
{
    /// <summary>
    /// The database copy of ConfiguracoesGlobais.GravaLog's entries: the service's group log 꽀.LogGrupo
    /// (GEATENDIMENTOLOG rows) under the names this caller uses.
    /// </summary>
    public class LogBanco : 꽀.LogGrupo
    {
        public void Conexao(MultiConexaoSybase conexao)
        {
            this.DefinirConexao(conexao);
        }

        public void Grava(string mensagem, long tipo, long tipoDataCenter, SolutionCodes solucao)
        {
            this.GravarLog(mensagem, tipo, tipoDataCenter, solucao);
        }
    }
}
