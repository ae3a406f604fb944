using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (꽇.ESocialThreadServico in ESocialThreadServico.cs, the eSocial worker's pass): the eSocial events
    /// processor of one pass, built with the worker's own connection, the job's connection, the
    /// flavour's settings (ConfiguracaoTrabalhadorEsocial) and the worker; 꾈() runs the pass. What it sends and how is not
    /// in the checkout: its command is not in the project, so the pass fails
    /// there.
    /// </summary>
    public class ProcessadorEventosEsocial
    {
        private readonly MultiConexaoSybase conexao;
        private readonly MultiConexaoSybase conexaoTarefa;
        private readonly ConfiguracaoTrabalhadorEsocial configuracao;
        private readonly ThreadAcaoBase trabalhador;

        public ProcessadorEventosEsocial(MultiConexaoSybase conexao, MultiConexaoSybase conexaoTarefa, ConfiguracaoTrabalhadorEsocial configuracao, ThreadAcaoBase trabalhador)
        {
            this.conexao = conexao;
            this.conexaoTarefa = conexaoTarefa;
            this.configuracao = configuracao;
            this.trabalhador = trabalhador;
        }

        public void 꾈()
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
            comando.AddArgumentsValue("GRUPO", (int)this.configuracao.꽀());
            this.conexao.ExecuteCommand(comando, false);
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽫.ProcessadorEventosEsocial: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
