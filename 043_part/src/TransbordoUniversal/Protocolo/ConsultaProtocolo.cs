using System;
using System.Data;
using System.Text;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace TransbordoUniversal
{
    /// <summary>
    /// The queries of a package's protocols (ExecutorProtocolo, RemocaoProtocolo), on the service's
    /// select builder of the Onvio actions 꽷.MontarSelectOnvioServico (its connection, and whether the priority table's
    /// actions are still pending). The package's processed documents, its protocol, its
    /// authorizations and the GUID keys of its records are read with the package's id through the
    /// executor's hidden table, which fails plainly.
    /// </summary>
    public class ConsultaProtocolo : 꽷.MontarSelectOnvioServico
    {
        public Transbordo objTransbordo;

        private MultiConexaoSybase objConexao;

        public void inicializarObjetos(MultiConexaoSybase conexao)
        {
            this.objConexao = conexao;
            this.DefinirConexao(conexao);
        }

        public bool existeTabelaPrioritaria()
        {
            return this.PossuiDadosPendenteTabelaPrioritaria();
        }

        /// <summary>The package's processed documents (candidates and protocols); jsonRequest is the package's parameters.</summary>
        public DataSet query(out string jsonRequest)
        {
            jsonRequest = this.objTransbordo.parametrosJSON();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = TextosTransbordo.SqlDocumentosProcessados(),
                TableName = Recursos.Textos.tabelaDocsProcessados()
            };
            comando.AddArgumentsValue(TextosTransbordo.ArgumentoPacote(), this.objTransbordo.pacoteId());
            return this.objConexao.GetDataSet(comando);
        }

        public long obterProtocoloDoPacote()
        {
            return Convert.ToInt64(this.Primeiro(TextosTransbordo.SqlProtocoloPacote()));
        }

        public string obterAutorizacoes()
        {
            return Convert.ToString(this.Primeiro(TextosTransbordo.SqlAutorizacoesPacote()));
        }

        /// <summary>The GUID keys (the given column) of the package's records, candidates or not, comma-separated.</summary>
        public string retornarProtocoloGUID_Contabil(bool candidato, string nomeGUID)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = string.Format(candidato ? TextosTransbordo.SqlChavesCandidatos() : TextosTransbordo.SqlChavesPacote(), nomeGUID),
                TableName = TextosTransbordo.TabelaChaves()
            };
            comando.AddArgumentsValue(TextosTransbordo.ArgumentoPacote(), this.objTransbordo.pacoteId());
            StringBuilder chaves = new StringBuilder();
            using (DataTable tabela = this.objConexao.GetDataTable(comando, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    if (chaves.Length > 0)
                    {
                        chaves.Append(",");
                    }
                    chaves.Append(Convert.ToString(linha[0]));
                }
            }
            return chaves.ToString();
        }

        private object Primeiro(string sql)
        {
            ODBCManager comando = new ODBCManager { CommandModel = sql, TableName = TextosTransbordo.TabelaProtocolos() };
            comando.AddArgumentsValue(TextosTransbordo.ArgumentoPacote(), this.objTransbordo.pacoteId());
            using (DataTable tabela = this.objConexao.GetDataTable(comando, false))
            {
                return tabela.Rows.Count > 0 ? tabela.Rows[0][0] : null;
            }
        }
    }
}
