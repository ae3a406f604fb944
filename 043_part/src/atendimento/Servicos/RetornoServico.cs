using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace atendimento.Servicos
{
    /// <summary>
    /// What a service run reports to: the connection of the run (the "master" connection the
    /// services work on) and the group's log its messages are written to.
    /// </summary>
    public class RetornoServico
    {
        public RetornoServico(MultiConexaoSybase conexao, global::꽀.LogGrupo log)
        {
            this.Conexao = conexao;
            this.Log = log;
        }

        public MultiConexaoSybase Conexao { get; private set; }

        public global::꽀.LogGrupo Log { get; private set; }

        public void AdicionarMensagem(string mensagem, long tipo, long codigo, SolutionCodes solucao)
        {
            this.Log.GravarLog(mensagem, tipo, codigo, solucao);
        }
    }
}
