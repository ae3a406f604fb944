using System.Data;
using System.Xml;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// Takes a received XML into an action's table: the base of the importers (the service's
    /// counterpart of the window's ControleRecebimentoInformacoes, 058). It holds the action (Acao),
    /// the select builder of its record (MontadorSelect), the connection (Conexao) and the job the import runs
    /// under (ControleDestino: an importer of dated rows keeps each row's date in it, which the job's next
    /// query reads back as its start, ControleDestino.DataInicio()); each importer reads the XML into a data set and
    /// merges it into the table.
    /// </summary>
    public abstract class RecebimentoInformacoesServico
    {
        public DadosAcaoServico Acao;
        public MontarSelectServico MontadorSelect;
        public MultiConexaoSybase Conexao;
        public ControleDestino ControleDestino;

        protected RecebimentoInformacoesServico()
        {
            this.MontadorSelect = new MontarSelectServico();
        }

        /// <summary>Takes the XML into the table; false when it could not.</summary>
        public abstract bool AtualizarTabela(string xml);

        /// <summary>The rows of an XML node, with the table's column names.</summary>
        public abstract DataSet MontarDataSetXml(XmlNode no);

        /// <summary>The stored rows a command selects (its manager kept to write them back).</summary>
        public abstract DataSet MontarDataSetTabela(string comando, out ODBCManager gerenciador);
    }
}
