/*
 * Holds the state every importer shares: a connection, a log, an XML node and a batch context,
 * each set once by the constructor and read by subclasses while they process.
 */
namespace MigracaoDocumentos {
    public class ImportadorXml {
        protected ConexoesDBODBC.Sybase.MultiConexaoSybase Conexao { get; set; }
        protected 꽀.LogGrupo Log { get; set; }
        protected 꼻.ReinfEnvioLote Contexto { get; set; }
        protected System.Xml.XmlNode Xml { get; set; }
        public ImportadorXml(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, 꽀.LogGrupo log, System.Xml.XmlNode xml, 꼻.ReinfEnvioLote contexto) {
            this.Conexao = conexao;
            this.Log = log;
            this.Xml = xml;
            this.Contexto = contexto;
        }
        /// <summary>
        /// The base version does nothing and reports success.
        /// </summary>
        public virtual bool Processar() {
            return true;
        }
    }
}
