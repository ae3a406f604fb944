/*
 * Merges records received as XML into a database table. The code finds the node that holds the
 * records, builds the table's SELECT, loads an empty schema DataSet and a DataSet from the XML,
 * and marks the configured key columns on both. It then narrows the SELECT by note clauses when
 * possible, loads the current rows, merges the XML rows into them and writes the result back
 * through iConexao. When the node has no children and deletion of unreceived records is enabled,
 * it loads the table and drops the rows instead. Any exception is logged and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using atendimento.Comum;
using atendimento.Transmissao.AtendimentoSolbenor.API.Dto;
using atendimento.AtendimentoSolbenor.API;
using System.Xml.Serialization;
using System.Web;
using atendimento.AtendimentoOnvio;

namespace atendimento.AtendimentoSolbenor {
    public class ControleRecebimentoInformacoesSolbenorAPI : ControleRecebimentoInformacoesOnvio {
        /// <summary>
        /// Casts the inherited action data on every access, so an iDadosAcao of another type throws
        /// InvalidCastException here.
        /// </summary>
        private DadosAcaoOnvio iDadosAcaoSolbenor { get { return (DadosAcaoOnvio)iDadosAcao; } }

        /// <summary>
        /// Returns true only when every step completes. An empty node with the exclusion option off
        /// writes nothing and still returns true.
        /// </summary>
        public override bool atualizarTabela(string asXml) {
            bool retorno = false;
            XmlNode xmlResultado;
            XmlDocument xmldocument;
            string select = "";
            string tabelaDestino;
            string tagPai = "";
            List<DataColumn> colunaDataSetXml = new List<DataColumn>();
            List<DataColumn> colunaDataSetTabela = new List<DataColumn>();
            List<DataColumn> colunaDataSetTabelaFiltroPorNota = new List<DataColumn>();
            try {
                xmldocument = new XmlDocument();
                // LoadXml parses the output of substituiValoresBoolean, not the raw payload.
                asXml = substituiValoresBoolean(asXml);
                xmldocument.LoadXml(asXml);
                tabelaDestino = iDadosAcaoSolbenor.iDadosTabela.getNomeXmlTabelaDTO();
                if (iDadosAcao.iDadosTabela.ibPossuiTagPaiXmlRecebimento()) {
                    tagPai = iDadosAcaoSolbenor.iDadosTabela.getTagPaiXMLRecebimentoDTO();
                    // For paged replies the records sit under the "Items" child of the parent node
                    // rather than directly under it.
                    if(tagPai.StartsWith(PAGED_ITEMS)) {
                        xmlResultado = xmldocument.SelectSingleNode(iDadosAcaoSolbenor.iDadosTabela.getTagPaiXMLRecebimentoDTO()).SelectSingleNode("Items");
                    }
                    else {
                        xmlResultado = xmldocument.SelectSingleNode(iDadosAcaoSolbenor.iDadosTabela.getTagPaiXMLRecebimentoDTO());
                    }
                } else {
                    // With no parent tag configured, the node named after the destination table
                    // holds the records.
                    xmlResultado = xmldocument.SelectSingleNode(tabelaDestino);
                }
                if (xmlResultado.HasChildNodes) {
                    //cria a query SELECT a partir dos dados do XML que veio do Solbenor
                    iControleMontasSelect.iDadosAcao = iDadosAcao;
                    // montarSelectTabela reads the iDadosAcao assigned just above, so that
                    // assignment must come first.
                    select = iControleMontasSelect.montarSelectTabela();

                    // The schema DataSet holds no rows. It supplies only the table's key columns
                    // and, when needed, the keys copied into the XML table.
                    using (DataSet schemaTabela = montarDataSetTabelaSchema(select)) {
                        using (DataSet dataSetXml = montarDataSetXml(xmlResultado)) {
                            foreach (DadosColuna coluna in iDadosAcao.iDadosTabela.iListaColunas) {
                                if (coluna.ibColunaChave) {
                                    colunaDataSetXml.Add(dataSetXml.Tables[tabelaDestino].Columns[coluna.nomeColuna]);
                                    colunaDataSetTabela.Add(schemaTabela.Tables[tabelaDestino].Columns[coluna.nomeColuna]);
                                }
                            }
                            // Both key arrays come from the same loop over columns flagged
                            // ibColunaChave, so they have equal length.
                            dataSetXml.Tables[tabelaDestino].PrimaryKey = colunaDataSetXml.ToArray();
                            schemaTabela.Tables[tabelaDestino].PrimaryKey = colunaDataSetTabela.ToArray();
                            //O arquivo XML possuía chave primária? Não, então usaremos as colunas da tabela
                            if (dataSetXml.Tables[tabelaDestino].PrimaryKey.Length == 0) {
                                copiarPrimaryKeys(schemaTabela.Tables[tabelaDestino], dataSetXml.Tables[tabelaDestino]);
                            }

                            //Concatena o WHERE de acordo com as notas selecionadas, caso houver
                            AtendimentoOnvio.API.ControleNotas iControleNotas = new AtendimentoOnvio.API.ControleNotas(dataSetXml, tabelaDestino);
                            string selectComFiltro = select;
                            // Note clauses are appended only when the SELECT already contains "
                            // WHERE " past its start, compared in upper case. For example, "SELECT
                            // A FROM T WHERE X = 1" with two clauses becomes "... WHERE X = 1 AND
                            // c1 AND c2". Without a WHERE the unfiltered SELECT is used.
                            if (!iControleNotas.Empty && select.ToUpper().IndexOf(" WHERE ") > 0) {
                                foreach (ClausulaValor cv in iControleNotas.ClausulaValores) {
                                    selectComFiltro += " AND " + cv.ToString();
                                }
                            }

                            // This is a separate DataSet from the schema one, so its key columns
                            // are looked up and set again before the merge.
                            using (DataSet dataSetTabela = montarDataSetTabela(selectComFiltro)) {
                                //Encontra as colunas chaves
                                foreach (DadosColuna coluna in iDadosAcao.iDadosTabela.iListaColunas) {
                                    if (coluna.ibColunaChave) {
                                        colunaDataSetTabelaFiltroPorNota.Add(dataSetTabela.Tables[tabelaDestino].Columns[coluna.nomeColuna]);
                                    }
                                }
                                dataSetTabela.Tables[tabelaDestino].PrimaryKey = colunaDataSetTabelaFiltroPorNota.ToArray();

                                //faz a junção das colunas da tabela com as colunas XML, irá atualizar os valores que existem no Dataset da tabela, e incluir
                                //as informações que existem no Dataset XML e que não existe na Tabela
                                mergeDataTables(dataSetTabela.Tables[tabelaDestino], dataSetXml.Tables[tabelaDestino], iDadosAcao.iDadosTabela.ibExcluirRegistrosNaoRecebidos);
                                // The writeback receives the unfiltered select, while the rows in
                                // dataSetTabela came from selectComFiltro.
                                iConexao.updateDataSet(dataSetTabela, tabelaDestino, select);
                            }
                        }
                    }
                }else if (iDadosAcao.iDadosTabela.ibExcluirRegistrosNaoRecebidos) {
                    // usecase: quando o arquivo retornado pela API vier sem dados e a opção de excluir está habilitada
                    iControleMontasSelect.iDadosAcao = iDadosAcao;
                    select = iControleMontasSelect.montarSelectTabela();

                    // The XML brought no records, so the whole table as selected is loaded and the
                    // exclusion step decides which rows to drop.
                    using (DataSet dataSetTabela = montarDataSetTabela(select)) {
                        excluirRegistroNaoRecebidos(dataSetTabela.Tables[tabelaDestino]);

                        iConexao.updateDataSet(dataSetTabela, tabelaDestino, select);
                    }
                }

                // The lists live only for this call; clearing them happens only on the success
                // path.
                colunaDataSetXml.Clear();
                colunaDataSetTabela.Clear();
                colunaDataSetTabelaFiltroPorNota.Clear();
                retorno = true;
            }
            catch (Exception e) {
                // Only the exception message is logged, and retorno stays false.
                iDadosAcao.iDadosTabela.gravaLog("Erro lendo arquivo xml atualizar dados: " + e.Message);
            }
            return retorno;
        }
        /// <summary>
        /// Nenhum da tabela será buscada, apenas o schema
        /// </summary>
        /// <param name="asSelect">Select com os campos que serão montados</param>
        /// <returns>DataSet com Schema</returns>
        public DataSet montarDataSetTabelaSchema(string asSelect) {
            // getSchemaSelect receives the same DTO table name that atualizarTabela uses to index
            // Tables, so both names must match.
            DataSet retorno = iConexao.getSchemaSelect(asSelect, iDadosAcaoSolbenor.iDadosTabela.getNomeXmlTabelaDTO());
            return retorno;
        }
    }
}
