using atendimento.Domain;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace TorreTro.Acoes
{
    /// <summary>
    /// Base of the actions a worker runs (DominioVigenciaAcao): the worker hands in its connection,
    /// its helper (transfer-table marks and log) and the action's interval, and Executar runs the
    /// action once when it may run. An action that needs the connection is not run without one.
    /// </summary>
    public abstract class AcaoBase : IRegistroLog
    {
        protected MultiConexaoSybase Conexao { get; private set; }

        protected IHelper Helper { get; private set; }

        protected IConfiguracaoAcao Configuracao { get; private set; }

        protected abstract GeneralReturns ExecutarAcao();

        protected abstract bool PodeExecutar();

        protected abstract bool RequerConexao();

        /// <summary>
        /// None when the action may not run now (or needs a connection it was not given);
        /// otherwise the action's own result.
        /// </summary>
        public GeneralReturns Executar(MultiConexaoSybase conexao, IHelper helper, IConfiguracaoAcao configuracao)
        {
            this.Conexao = conexao;
            this.Helper = helper;
            this.Configuracao = configuracao;

            if (this.RequerConexao() && conexao == null)
            {
                return GeneralReturns.None;
            }

            if (!this.PodeExecutar())
            {
                return GeneralReturns.None;
            }

            return this.ExecutarAcao();
        }

        void IRegistroLog.Registrar(string mensagem)
        {
            this.Helper.RegistrarLog(mensagem, 1L, 0L, SolutionCodes.None);
        }
    }
}
