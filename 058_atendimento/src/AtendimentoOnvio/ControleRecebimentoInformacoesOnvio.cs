/*
 * Onvio version of receiving XML data into a database table. atualizarTabela turns true/false text
 * into 1/0, finds the node that holds the records, and loads both the current database rows and
 * the XML rows into DataSets under the same table name. It then sets primary keys from the columns
 * flagged ibColunaChave and merges the XML rows into the database rows one at a time. Rows can
 * optionally be marked deleted when they were not received, and the result is written back with
 * iConexao.updateDataSet. iDadosAcao must hold a DadosAcaoOnvio, because the table-name lookups
 * cast it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace atendimento.AtendimentoOnvio
{
    /// <summary>
    /// Changes how the base class matches and merges rows. Keys come from ibColunaChave rather than
    /// ibAtributoXml, and the merge is done row by row instead of with DataSet.Merge.
    /// </summary>
    public class ControleRecebimentoInformacoesOnvio : ControleRecebimentoInformacoes
    {
        protected const String PAGED_ITEMS = "PagedItems";

        /// <summary>
        /// The markers include the surrounding &gt; and &lt;, so only element text that is exactly
        /// true or false is matched, and the match is case-sensitive.
        /// </summary>
        protected const String TAG_TRUE = ">true<";
        protected const String TAG_TRUE_S = ">\"true\"<";

        protected const String TAG_FALSE = ">false<";
        protected const String TAG_FALSE_S = ">\"false\"<";

        protected const String TAG_ZERO = ">0<";
        protected const String TAG_UM = ">1<";


        /// <summary>
        /// The cast throws if iDadosAcao is not a DadosAcaoOnvio; inside atualizarTabela that
        /// exception is logged and the method returns false.
        /// </summary>
        private DadosAcaoOnvio iDadosAcaoOnvio
        {
            get
            {
                return (DadosAcaoOnvio)iDadosAcao;
            }
        }

        /// <summary>
        /// Returns true when the update completes, even when nothing changed. It returns false
        /// after logging when any step throws, including when the record node is not found.
        /// </summary>
        public override bool atualizarTabela(String asXml)
        {
            bool lbRetorno = false;
            XmlNode loXmlNoGeral;
            XmlDocument loXML;
            String lsSelect = "";
            String lsNomeTabela = "", lsTagPaiXMLRecebimentoDTO = "";

            List<DataColumn> loColunasPrimaryXml = new List<DataColumn>();
            List<DataColumn> loColunasPrimaryBanco = new List<DataColumn>();

            try
            {
                loXML = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities that the
                // document refers to.
                loXML.XmlResolver = null;
                // Booleans are rewritten before parsing, so the DataSet reads them as 1 or 0 in
                // place of true/false text.
                asXml = substituiValoresBoolean(asXml);
                loXML.LoadXml(asXml);
                lsNomeTabela = iDadosAcaoOnvio.iDadosTabela.getNomeXmlTabelaDTO();

                // The records sit either under a configured parent tag or directly under a node
                // named after the DTO table.
                if (iDadosAcao.iDadosTabela.ibPossuiTagPaiXmlRecebimento())
                {
                    lsTagPaiXMLRecebimentoDTO = iDadosAcaoOnvio.iDadosTabela.getTagPaiXMLRecebimentoDTO();
                    // For a paged response, the records are the children of the Items node under
                    // the configured parent.
                    if (lsTagPaiXMLRecebimentoDTO.StartsWith(PAGED_ITEMS))
                    {
                        loXmlNoGeral = loXML.SelectSingleNode(iDadosAcaoOnvio.iDadosTabela.getTagPaiXMLRecebimentoDTO()).SelectSingleNode("Items");
                    }
                    else
                    {
                        loXmlNoGeral = loXML.SelectSingleNode(iDadosAcaoOnvio.iDadosTabela.getTagPaiXMLRecebimentoDTO());
                    }
                }
                else
                {
                    loXmlNoGeral = loXML.SelectSingleNode(lsNomeTabela);
                }

                // A node with no children means no records were received; it is handled only by
                // the exclusion branch below.
                if (loXmlNoGeral.HasChildNodes)
                {
                    // The select builder reads the current action, so it has to be given
                    // iDadosAcao before montarSelectTabela is called.
                    iControleMontasSelect.iDadosAcao = iDadosAcao;
                    lsSelect = iControleMontasSelect.montarSelectTabela();

                    using (DataSet loDataSetTabela = montarDataSetTabela(lsSelect))
                    {
                        using (DataSet loDataSetXml = montarDataSetXml(loXmlNoGeral))
                        {

                            // Both key lists are built in iListaColunas order, the same order
                            // mergeDataTables uses when it builds the values for Rows.Find.
                            foreach (DadosColuna loColuna in iDadosAcao.iDadosTabela.iListaColunas)
                            {
                                if (loColuna.ibColunaChave)
                                {
                                    loColunasPrimaryXml.Add(loDataSetXml.Tables[lsNomeTabela].Columns[loColuna.nomeColuna]);
                                    loColunasPrimaryBanco.Add(loDataSetTabela.Tables[lsNomeTabela].Columns[loColuna.nomeColuna]);
                                }
                            }

                            // Primary keys are set on both tables so that Rows.Find can look up
                            // database rows during the merge.
                            loDataSetXml.Tables[lsNomeTabela].PrimaryKey = loColunasPrimaryXml.ToArray();
                            loDataSetTabela.Tables[lsNomeTabela].PrimaryKey = loColunasPrimaryBanco.ToArray();

                            // Runs copiarPrimaryKeys when no key column was flagged for the XML
                            // table.
                            if (loDataSetXml.Tables[lsNomeTabela].PrimaryKey.Length == 0)
                            {
                                copiarPrimaryKeys(loDataSetTabela.Tables[lsNomeTabela], loDataSetXml.Tables[lsNomeTabela]);
                            }

                            // The merge works directly on the database table, so updateDataSet
                            // then writes its added, modified and deleted rows back through
                            // lsSelect.
                            mergeDataTables(loDataSetTabela.Tables[lsNomeTabela], loDataSetXml.Tables[lsNomeTabela], iDadosAcao.iDadosTabela.ibExcluirRegistrosNaoRecebidos);
                            iConexao.updateDataSet(loDataSetTabela, lsNomeTabela, lsSelect);
                        }
                    }
                }
                else if (iDadosAcao.iDadosTabela.ibExcluirRegistrosNaoRecebidos)
                {
                    // Nothing was received but exclusion is on: every row the select loads is
                    // still Unchanged, so all of them are marked deleted before the update.
                    iControleMontasSelect.iDadosAcao = iDadosAcao;
                    lsSelect = iControleMontasSelect.montarSelectTabela();
                    using (DataSet loDataSetTabela = montarDataSetTabela(lsSelect))
                    {
                        excluirRegistroNaoRecebidos(loDataSetTabela.Tables[lsNomeTabela]);
                        iConexao.updateDataSet(loDataSetTabela, lsNomeTabela, lsSelect);
                    }
                }

                loColunasPrimaryBanco.Clear();
                loColunasPrimaryXml.Clear();

                lbRetorno = true;
            }
            catch (Exception ex)
            {
                iDadosAcao.iDadosTabela.gravaLog("Erro lendo arquivo xml atualizar dados: " + ex.Message);
            }
            return lbRetorno;
        }

        /// <summary>
        /// Plain string replacement over the whole XML: "&gt;true&lt;" and "&gt;\"true\"&lt;"
        /// become "&gt;1&lt;", and the two false forms become "&gt;0&lt;".
        /// </summary>
        protected String substituiValoresBoolean(String asXml)
        {
            string lsRetorno = asXml;

            lsRetorno = lsRetorno.Replace(TAG_TRUE, TAG_UM);
            lsRetorno = lsRetorno.Replace(TAG_TRUE_S, TAG_UM);

            lsRetorno = lsRetorno.Replace(TAG_FALSE, TAG_ZERO);
            lsRetorno = lsRetorno.Replace(TAG_FALSE_S, TAG_ZERO);

            return lsRetorno;
        }

        /// <summary>
        /// Reads the record node into a new DataSet, then renames each column from its XML node
        /// name to its database column name, so that key and merge lookups by nomeColuna find it.
        /// The DTO table name must be the name of a table the DataSet read.
        /// </summary>
        public override DataSet montarDataSetXml(XmlNode aXmlNode)
        {
            string lsNomeTabela;
            DataSet loRetorno = new DataSet();

            lsNomeTabela = iDadosAcaoOnvio.iDadosTabela.getNomeXmlTabelaDTO();

            // Reading from OuterXml includes the record node itself, so the table names come from
            // the element names in the received XML.
            XmlTextReader loXmlTextReader = new XmlTextReader(aXmlNode.OuterXml, XmlNodeType.Element, null);

            loRetorno.ReadXml(loXmlTextReader);

            foreach (DadosColuna loColuna in iDadosAcao.iDadosTabela.iListaColunas)
            {
                if (loRetorno.Tables[lsNomeTabela].Columns.Contains(loColuna.getNomeNodeXml()))
                {
                    loRetorno.Tables[lsNomeTabela].Columns[loColuna.getNomeNodeXml()].ColumnName = loColuna.nomeColuna;
                }
            }

            return loRetorno;
        }
        
        /// <summary>
        /// The DataTable is named after the DTO table, the same name the XML DataSet uses, so both
        /// are indexed by one name.
        /// </summary>
        public override DataSet montarDataSetTabela(String asSelect)
        {
            DataSet loRetorno;

            loRetorno = iConexao.getDataSetSelect(asSelect, iDadosAcaoOnvio.iDadosTabela.getNomeXmlTabelaDTO());

            return loRetorno;
        }

        /// <summary>
        /// For each XML row, finds the database row with the same key and overwrites it, or adds a
        /// new row when none matches. Columns missing from the XML get the column's default value
        /// when one is configured. With no key columns the row loop is skipped and only the
        /// optional deletion runs.
        /// </summary>
        protected void mergeDataTables(DataTable aDataTableBanco, DataTable aDataTableXml, bool abExcluirRegistrosNaoRecebidos = false)
        {
            bool lbNewRow = false;
            Object loValor;
            DataRow loNovaLinha; 
            DataColumn loColuna;
            List<Object> liValoresPK = new List<object>();

            List<DadosColuna> liDadosColuna;

            // FindAll keeps list order, so the key values match the column order of the PrimaryKey
            // set in atualizarTabela.
            liDadosColuna = iDadosAcao.iDadosTabela.iListaColunas.FindAll(x => x.ibColunaChave);

            if (liDadosColuna != null && liDadosColuna.Count > 0)
            {

                // Key values are converted to the database column type (Guid or int) so Rows.Find
                // compares like with like. For example, "7" read from the XML becomes 7 for an int
                // key.
                foreach (DataRow linha in aDataTableXml.Rows)
                {
                    foreach (DadosColuna dadosColuna in liDadosColuna)
                    {
                        loColuna = aDataTableBanco.Columns[dadosColuna.nomeColuna];
                        loValor = formatarValor(linha[dadosColuna.nomeColuna], loColuna.DataType);
                        liValoresPK.Add(loValor);
                    }

                    // Returns null when no database row has this key, which decides between
                    // updating a row and adding one.
                    loNovaLinha = aDataTableBanco.Rows.Find(liValoresPK.ToArray());

                    if (loNovaLinha == null)
                    {
                        loNovaLinha = aDataTableBanco.NewRow();
                        lbNewRow = true;
                    }
                    else
                    {
                        lbNewRow = false;
                    }

                    // Every configured column is visited, not only the key columns, so non-key
                    // values are copied as well.
                    foreach (DadosColuna dadosColuna in iDadosAcao.iDadosTabela.iListaColunas)
                    {
                        if (aDataTableXml.Columns.Contains(dadosColuna.nomeColuna))
                        {
                            // DBNull is copied as is, because formatarValor cannot turn it into a
                            // Guid or an int.
                            loNovaLinha[dadosColuna.nomeColuna] = linha[dadosColuna.nomeColuna] is DBNull ? linha[dadosColuna.nomeColuna] : formatarValor(linha[dadosColuna.nomeColuna], aDataTableBanco.Columns[dadosColuna.nomeColuna].DataType);
                        }
                        else if (string.IsNullOrEmpty(dadosColuna.isValorPadrao) == false)
                        {
                            // A configured default is used only when the XML has no such column.
                            // Without a default, a new row keeps DBNull and a found row keeps its
                            // stored value.
                            loNovaLinha[dadosColuna.nomeColuna] = formatarValor(dadosColuna.isValorPadrao, aDataTableBanco.Columns[dadosColuna.nomeColuna].DataType);
                        }
                    }

                    // Only new rows are added; a found row was edited in place and is already in
                    // the table.
                    if (lbNewRow)
                    {
                        aDataTableBanco.Rows.Add(loNovaLinha);
                    }

                    // The key list is reused across rows, so it must be cleared, or the next Find
                    // would get the previous row's values as well.
                    liValoresPK.Clear();
                }
            }

            // Runs after the merge, so rows that were added or changed are no longer Unchanged and
            // are kept.
            if (abExcluirRegistrosNaoRecebidos)
            {
                excluirRegistroNaoRecebidos(aDataTableBanco);
            }
        }

        /// <summary>
        /// Gives the XML table a primary key made of the database table's key columns. Values are
        /// copied by row position when the database has rows, and the column's configured default
        /// is used when it has none.
        /// </summary>
        protected void copiarPrimaryKeys(DataTable aDataTableBanco, DataTable aDataTableXML)
        {
            DadosColuna loDadosColuna;
            List<DataColumn> liListaColunas = new List<DataColumn>();
            int i;

            foreach (DataColumn loColuna in aDataTableBanco.PrimaryKey)
            {
                // Columns.Add with only a name creates a string column.
                aDataTableXML.Columns.Add(loColuna.ColumnName);
                if (aDataTableBanco.Rows.Count > 0)
                {
                    for (i = 0; i < aDataTableBanco.Rows.Count; i++)
                    {
                        // Copying stops at the shorter table. For example, with three database
                        // rows and two XML rows, the XML rows get the keys of database rows 0 and
                        // 1.
                        if (aDataTableXML.Rows.Count <= i) { break; }
                        aDataTableXML.Rows[i][loColuna.ColumnName] = aDataTableBanco.Rows[i][loColuna.ColumnName];
                    }
                }
                else
                {
                    // With no database rows, every XML row gets the column's default; if no column
                    // data is found, the values stay DBNull.
                    loDadosColuna = iDadosAcao.iDadosTabela.getNomeXmlColuna(loColuna.ColumnName);

                    if (loDadosColuna != null)
                    {
                        foreach (DataRow loLinha in aDataTableXML.Rows)
                        {
                            loLinha[loColuna.ColumnName] = formatarValor(loDadosColuna.isValorPadrao, loColuna.DataType);
                        }
                    }
                }

                liListaColunas.Add(aDataTableXML.Columns[loColuna.ColumnName]);
            }

            aDataTableXML.PrimaryKey = liListaColunas.ToArray();
        }

        /// <summary>
        /// Converts a value to a Guid for Guid columns and to an int for int columns, and returns
        /// any other value unchanged. A malformed Guid string or a non-numeric int value makes it
        /// throw.
        /// </summary>
        protected Object formatarValor(Object aValor, Type aType)
        {
            Object loRetorno;

            if (aType == typeof(Guid))
            {
                loRetorno = new Guid(aValor.ToString());
            }
            else if (aType == typeof(int))
            {
                loRetorno = Convert.ToInt32(aValor);
            }
            else
            {
                loRetorno = aValor;
            }

            return loRetorno;
        }

        /// <summary>
        /// Rows still Unchanged after the merge are treated as not received and marked deleted.
        /// </summary>
        protected void excluirRegistroNaoRecebidos(DataTable aDataTableBanco)
        {
            foreach(DataRow linha in aDataTableBanco.Rows)
            {
                // Delete on an Unchanged row only marks it Deleted and leaves it in the
                // collection, so this foreach can keep running.
                if(linha.RowState == DataRowState.Unchanged)
                {
                    linha.Delete();
                }
            }
        }
    }
}
