using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace TransbordoUniversal
{
    /// <summary>
    /// Builds the documents a package sends (ExecutorProtocolo): a candidate's or the package's XML,
    /// the deactivation and deletion XML of its authorizations, the DorleVex XML of its keys, and
    /// the keys it sends to Garvelia. The layouts are in the executor's hidden table, which fails
    /// plainly; a package without keys has nothing to send (no rows, or no record for Garvelia).
    /// </summary>
    public class MontadorXml
    {
        private MultiConexaoSybase objConexao;
        private Transbordo objTransbordo;

        public void inicializarObjetos(MultiConexaoSybase conexao)
        {
            this.objConexao = conexao;
        }

        public void inicializarObjetos(Transbordo transbordo)
        {
            this.objTransbordo = transbordo;
        }

        public string montarXml(long identificador)
        {
            return string.Format(TextosTransbordo.XmlRegistro(), identificador);
        }

        public string montarXml()
        {
            return string.Format(TextosTransbordo.XmlPacote(), this.objTransbordo.pacoteId());
        }

        public string montarXmlDesativacao(string autorizacoes)
        {
            return string.Format(TextosTransbordo.XmlDesativacao(), autorizacoes);
        }

        public string montarXmlExclusao(string autorizacoes)
        {
            return string.Format(TextosTransbordo.XmlExclusao(), autorizacoes);
        }

        public BuildXMLResult construirXMLDorleVex(string chaves, out string xml)
        {
            xml = string.Empty;
            if (string.IsNullOrEmpty(chaves))
            {
                return BuildXMLResult.NoRows;
            }
            xml = string.Format(TextosTransbordo.XmlDorleVex(), chaves);
            return BuildXMLResult.HasRows;
        }

        public GeneralReturns enviarDadosParaGarvelia(string chaves, out string indiceChaves, bool candidato)
        {
            indiceChaves = chaves;
            return string.IsNullOrEmpty(chaves) ? GeneralReturns.RecordNotFound : GeneralReturns.Success;
        }
    }
}
