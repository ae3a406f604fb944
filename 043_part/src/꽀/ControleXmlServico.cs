using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json.Linq;

namespace 꽀
{
    /// <summary>
    /// Builds the XML or JSON of an action's record from its table's select: the service's
    /// counterpart of the window's ControleXml (058). It works on the action (Acao) over the connection
    /// (Conexao); the builders are the concrete ones' (each record kind builds its own document).
    /// </summary>
    public abstract class ControleXmlServico
    {
        private MultiConexaoSybase conexao;
        private DadosAcaoServico acao;
        private LogGrupo log;

        public void DefinirConexao(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void DefinirAcao(DadosAcaoServico acao)
        {
            this.acao = acao;
        }

        public void DefinirLog(LogGrupo log)
        {
            this.log = log;
        }

        public MultiConexaoSybase Conexao()
        {
            return this.conexao;
        }

        public DadosAcaoServico Acao()
        {
            return this.acao;
        }

        public LogGrupo Log()
        {
            return this.log;
        }

        /// <summary>The XML of the rows the command selects.</summary>
        public abstract BuildXMLResult MontarXml(string comando, out string xml);

        /// <summary>The JSON of the rows the command selects.</summary>
        public abstract GeneralReturns MontarJson(string comando, out string json, bool normalizar = false);

        /// <summary>Completes a record's JSON document (the kinds that add data to it).</summary>
        protected abstract GeneralReturns CompletarJson(JObject documento);
    }
}
