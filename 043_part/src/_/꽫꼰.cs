using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (꽇.꽇꽝 in __.5.cs, the eSocial worker's pass): the eSocial events
    /// processor of one pass, built with the worker's own connection, the job's connection, the
    /// flavour's settings (꽫꽩) and the worker; 꾈() runs the pass. What it sends and how is not
    /// in the checkout: its command is hidden like the project's other SQL, so the pass fails
    /// there.
    /// </summary>
    public class 꽫꼰
    {
        private readonly MultiConexaoSybase conexao;
        private readonly MultiConexaoSybase conexaoTarefa;
        private readonly 꽫꽩 configuracao;
        private readonly 꽫꽟 trabalhador;

        public 꽫꼰(MultiConexaoSybase conexao, MultiConexaoSybase conexaoTarefa, 꽫꽩 configuracao, 꽫꽟 trabalhador)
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

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꽫꼰).Assembly.GetManifestResourceStream("꽫.꽫꼰") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.꽫꼰: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.꽫꼰: a codificação do recurso não é conhecida.");
        }
    }
}
