using System.Data;
using System.Xml;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// Takes a received XML into an action's table: the base of the importers (the service's
    /// counterpart of the window's ControleRecebimentoInformacoes, 058). It holds the action (꼨꼝),
    /// the select builder of its record (꼨꽊), the connection (꼨꽶) and the job the import runs
    /// under (꼨꽲: an importer of dated rows keeps each row's date in it, which the job's next
    /// query reads back as its start, ControleDestino.꽿()); each importer reads the XML into a data set and
    /// merges it into the table.
    /// </summary>
    public abstract class RecebimentoInformacoesServico
    {
        public DadosAcaoServico 꼨꼝;
        public MontarSelectServico 꼨꽊;
        public MultiConexaoSybase 꼨꽶;
        public ControleDestino 꼨꽲;

        protected RecebimentoInformacoesServico()
        {
            this.꼨꽊 = new MontarSelectServico();
        }

        /// <summary>Takes the XML into the table; false when it could not.</summary>
        public abstract bool 꽀(string xml);

        /// <summary>The rows of an XML node, with the table's column names.</summary>
        public abstract DataSet 꽀(XmlNode no);

        /// <summary>The stored rows a command selects (its manager kept to write them back).</summary>
        public abstract DataSet 꽀(string comando, out ODBCManager gerenciador);
    }
}
