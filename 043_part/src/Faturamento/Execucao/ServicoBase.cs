using System.Xml;
using ConexoesDBODBC.Sybase;

namespace Execucao
{
    /// <summary>
    /// Base of the import services (ImportacaoFaturamento). Written from its callers: a service is
    /// built on a connection, its execution, the XML message whose documents it imports and a log,
    /// and does its work in Consultar.
    /// </summary>
    public abstract class ServicoBase
    {
        private readonly MultiConexaoSybase conexao;
        private readonly InformacoesExecucao infExecucao;
        private readonly XmlNode documentos;
        private readonly Logs logs;

        protected ServicoBase(MultiConexaoSybase conexao, InformacoesExecucao infExecucao, XmlNode documentos, Logs logs)
        {
            this.conexao = conexao;
            this.infExecucao = infExecucao;
            this.documentos = documentos;
            this.logs = logs;
        }

        public abstract bool Consultar();

        protected MultiConexaoSybase GetConexao()
        {
            return conexao;
        }

        protected InformacoesExecucao GetInfExecucao()
        {
            return infExecucao;
        }

        protected XmlNode GetDocumentos()
        {
            return documentos;
        }

        protected Logs GetLogs()
        {
            return logs;
        }
    }
}
