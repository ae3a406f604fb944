using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json.Linq;

namespace 꽀
{
    /// <summary>
    /// Builds the XML or JSON of an action's record from its table's select: the service's
    /// counterpart of the window's ControleXml (058). It works on the action (꽫) over the connection
    /// (꽀); the builders are the concrete ones' (each record kind builds its own document).
    /// </summary>
    public abstract class ControleXmlServico
    {
        private MultiConexaoSybase conexao;
        private DadosAcaoServico acao;
        private LogGrupo log;

        public void 꽀(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void 꽀(DadosAcaoServico acao)
        {
            this.acao = acao;
        }

        public void 꽀(LogGrupo log)
        {
            this.log = log;
        }

        public MultiConexaoSybase 꽀()
        {
            return this.conexao;
        }

        public DadosAcaoServico 꽫()
        {
            return this.acao;
        }

        public LogGrupo 꼻()
        {
            return this.log;
        }

        /// <summary>The XML of the rows the command selects.</summary>
        public abstract BuildXMLResult 꽀(string comando, out string xml);

        /// <summary>The JSON of the rows the command selects.</summary>
        public abstract GeneralReturns 꽀(string comando, out string json, bool normalizar = false);

        /// <summary>Completes a record's JSON document (the kinds that add data to it).</summary>
        protected abstract GeneralReturns 꽀(JObject documento);
    }
}
