/*
 * Merges the rows of a sync response XML into the matching local table and reports how many local
 * rows changed and the highest "sequencial" value received. atualizarTabela finds the return node
 * and loads the local rows, using the SELECT from the select builder. It loads the XML rows into a
 * second DataSet and gives both tables primary keys from the configured key columns.
 * mergeDataTables then overwrites the matching local rows. Changed rows are written back through
 * iConexao.updateDataSet, and a DadosRetornoSincronia carries the success flag, the count and the
 * last key back to the caller. Any exception is stored in iDadosAcao.isErro and logged, and
 * sucesso stays false.
 */
using atendimento.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml;

namespace atendimento.AtendimentoOnvio.Migracao
{
    public class ControleRecebimentoInformacoesSincronizacaoOnvio : ControleRecebimentoInformacoes
    {
        private const string ATRIBUTO_SEQUENCIAL = "sequencial";

        /// <summary>
        /// When the return node has no child nodes, the result is sucesso true with both numbers at
        /// zero and no database access.
        /// </summary>
        public DadosRetornoSincronia atualizarTabela(string asXml)
        {
            long llQuantidadeRegistrosAlterados = 0;
            XmlNode ldrRetorno;
            XmlDocument ldXml;
            string lsSqlSelect = "";
            string lsNomeXmlTabela = "";
            List<DataColumn> ldcColunaPk = new List<DataColumn>();
            List<DataColumn> ldcColunaPkDb = new List<DataColumn>();
            DadosRetornoSincronia ldrsRetorno = new DadosRetornoSincronia();

            try
            { 
                ldXml = new XmlDocument();
                ldXml.LoadXml(asXml);
                lsNomeXmlTabela = this.iDadosAcao.iDadosTabela.getNomeXmlTabela();

                // The return node is root/retorno, or a named child of it when the table
                // configures a parent tag. If any of these nodes is absent, the chained calls end
                // in the catch block.
                if (this.iDadosAcao.iDadosTabela.ibPossuiTagPaiXmlRecebimento())
                {
                    ldrRetorno = ldXml.SelectSingleNode("root").SelectSingleNode("retorno").SelectSingleNode(this.iDadosAcao.iDadosTabela.isNomeTagPaiXmlRecebimento);
                }
                else
                {
                    ldrRetorno = ldXml.SelectSingleNode("root").SelectSingleNode("retorno");
                }

                if (ldrRetorno.HasChildNodes)
                {
                    // The select builder reads the table data from iDadosAcao, so it must receive
                    // the current action before montarSelectTabela runs.
                    this.iControleMontasSelect.iDadosAcao = this.iDadosAcao;
                    lsSqlSelect = this.iControleMontasSelect.montarSelectTabela();

                    using (DataSet ldsSelectResult = this.montarDataSetTabela(lsSqlSelect))
                    using (DataSet ldsxml = this.montarDataSetXml(ldrRetorno))
                    {
                        // Both DataSets are indexed by the XML table name, so the DataSet built
                        // from the SELECT must contain a table of that name. Key columns are
                        // collected in iListaColunas order for both tables, and Rows.Find in
                        // mergeDataTables relies on that order.
                        foreach (DadosColuna ldcDadosColuna in this.iDadosAcao.iDadosTabela.iListaColunas)
                        {
                            if (ldcDadosColuna.ibColunaChave)
                            {
                                ldcColunaPk.Add(ldsxml.Tables[lsNomeXmlTabela].Columns[ldcDadosColuna.nomeColuna]);
                                ldcColunaPkDb.Add(ldsSelectResult.Tables[lsNomeXmlTabela].Columns[ldcDadosColuna.nomeColuna]);
                            }
                        }

                        ldsxml.Tables[lsNomeXmlTabela].PrimaryKey = ldcColunaPk.ToArray();
                        ldsSelectResult.Tables[lsNomeXmlTabela].PrimaryKey = ldcColunaPkDb.ToArray();

                        // When no configured column is a key, copiarPrimaryKeys is called to build
                        // the XML table's key from the local table's PrimaryKey.
                        if (ldsxml.Tables[lsNomeXmlTabela].PrimaryKey.Length == 0)
                        {
                            this.copiarPrimaryKeys(ldsSelectResult.Tables[lsNomeXmlTabela], ldsxml.Tables[lsNomeXmlTabela]);
                        }

                        // Local rows that were not received are deleted only when the table is
                        // EmpresaBoxeSincronizacao.
                        this.mergeDataTables(ldsSelectResult.Tables[lsNomeXmlTabela], ldsxml.Tables[lsNomeXmlTabela], 
                            this.iDadosAcao.iDadosTabela.iTransferTables == TransferTables.EmpresaBoxeSincronizacao);

                        // GetChanges returns null when no row was modified or deleted. Otherwise
                        // its row count, modified plus deleted, becomes
                        // quantidadeRegistrosRecebidos, and the same SELECT drives the write-back.
                        if (ldsSelectResult.Tables[lsNomeXmlTabela].GetChanges() != null)
                        {
                            llQuantidadeRegistrosAlterados = ldsSelectResult.Tables[lsNomeXmlTabela].GetChanges().Rows.Count;
                            iConexao.updateDataSet(ldsSelectResult, lsNomeXmlTabela, lsSqlSelect);
                        }
                        else
                        {
                            llQuantidadeRegistrosAlterados = 0;
                        }

                        ldrsRetorno.quantidadeRegistrosRecebidos = llQuantidadeRegistrosAlterados;

                        // ultimaChaveSincronizada is set only when the XML table has rows.
                        // Otherwise it stays 0.
                        if (ldsxml.Tables[lsNomeXmlTabela].Rows.Count > 0)
                        {
                            ldrsRetorno.ultimaChaveSincronizada = this.getMaiorSequencialRecebido(ldsxml.Tables[lsNomeXmlTabela]);
                        }
                    }
                }

                ldcColunaPk.Clear();
                ldcColunaPkDb.Clear();
                ldrsRetorno.sucesso = true;
            }
            catch (Exception lExErro)
            {
                this.iDadosAcao.isErro = "Erro lendo arquivo xml atualizar dados: " + lExErro.Message;
                this.iDadosAcao.iDadosTabela.gravaLog(this.iDadosAcao.isErro);
            }

            return ldrsRetorno;
        }

        /// <summary>
        /// For each XML row, builds the key values in key-column order, converted to the local
        /// column types, and looks up the local row with Rows.Find. A matched row gets every
        /// configured column that exists in the XML overwritten. A column missing from the XML but
        /// having an isValorPadrao is set to that default instead. XML rows without a local match
        /// are never inserted. Nothing happens at all when no column is marked as a key.
        /// </summary>
        private void mergeDataTables(DataTable aDataTableBanco, DataTable aDataTableXml, bool abExcluirRegistrosNaoRecebidos = false)
        {
            List<object> ldcChavesRegistroAtual = new List<object>();

            List<DadosColuna> ldcDadosColunaChave = this.iDadosAcao.iDadosTabela.iListaColunas.FindAll(x => x.ibColunaChave);

            if (ldcDadosColunaChave != null && ldcDadosColunaChave.Count > 0)
            {
                foreach (DataRow ldrRegistroAtual in aDataTableXml.Rows)
                {
                    foreach(DadosColuna ldcDadosColuna in ldcDadosColunaChave)
                    {
                        DataColumn ldcDataColumn = aDataTableBanco.Columns[ldcDadosColuna.nomeColuna];
                        object loNovoValorColuna = this.formatarValor(ldrRegistroAtual[ldcDadosColuna.nomeColuna], ldcDataColumn.DataType);
                        ldcChavesRegistroAtual.Add(loNovoValorColuna);
                    }

                    DataRow ldrBanco = aDataTableBanco.Rows.Find(ldcChavesRegistroAtual.ToArray());

                    if(ldrBanco != null)
                    {
                        foreach (DadosColuna ldcDadosColuna in this.iDadosAcao.iDadosTabela.iListaColunas)
                        {
                            if (aDataTableXml.Columns.Contains(ldcDadosColuna.nomeColuna))
                            {
                                ldrBanco[ldcDadosColuna.nomeColuna] = ldrRegistroAtual[ldcDadosColuna.nomeColuna];
                            }
                            else if (!string.IsNullOrEmpty(ldcDadosColuna.isValorPadrao))
                            {
                                ldrBanco[ldcDadosColuna.nomeColuna] = this.formatarValor(ldcDadosColuna.isValorPadrao, aDataTableBanco.Columns[ldcDadosColuna.nomeColuna].DataType);
                            }
                        }
                    }

                    // The key list is reused for every XML row, so it must be emptied before the
                    // next lookup.
                    ldcChavesRegistroAtual.Clear();
                }

                // Any local row still Unchanged was not touched by the merge, so it is marked
                // Deleted. Delete on such a row only changes its state, so the loop over Rows can
                // continue, and updateDataSet later removes the row from the database.
                if(abExcluirRegistrosNaoRecebidos)
                {
                    foreach (DataRow ldrRow in aDataTableBanco.Rows)
                    {
                        if(ldrRow.RowState == DataRowState.Unchanged)
                        {
                            ldrRow.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds each local key column to the XML table as a string column. When the local table has
        /// rows, the column is filled by row position, stopping at the shorter table. Otherwise it
        /// takes the column's isValorPadrao found through getNomeXmlColuna. The added columns then
        /// become the XML table's key. Example: 5 local rows and 3 XML rows, so XML rows 0 to 2
        /// take the values of local rows 0 to 2.
        /// </summary>
        private void copiarPrimaryKeys(DataTable aDataTableBanco, DataTable aDataTableXML)
        {
            List<DataColumn> ldcColunaPk = new List<DataColumn>();

            foreach (DataColumn ldcColunaPk2 in aDataTableBanco.PrimaryKey)
            {
                aDataTableXML.Columns.Add(ldcColunaPk2.ColumnName);

                if(aDataTableBanco.Rows.Count > 0)
                {
                    for ( int i = 0; i < aDataTableBanco.Rows.Count; i ++ )
                    {
                        if (aDataTableXML.Rows.Count <= i)
                        {
                            break;
                        }

                        aDataTableXML.Rows[i][ldcColunaPk2.ColumnName] = aDataTableBanco.Rows[i][ldcColunaPk2.ColumnName];
                    }
                }
                else
                {
                    DadosColuna ldcDadosColuna = this.iDadosAcao.iDadosTabela.getNomeXmlColuna(ldcColunaPk2.ColumnName);

                    if (ldcDadosColuna != null)
                    {
                        foreach (DataRow ldrNovaPk in aDataTableXML.Rows)
                        {
                            ldrNovaPk[ldcColunaPk2.ColumnName] = this.formatarValor(ldcDadosColuna.isValorPadrao, ldcColunaPk2.DataType);
                        }
                    }
                }

                ldcColunaPk.Add(aDataTableXML.Columns[ldcColunaPk2.ColumnName]);
            }

            aDataTableXML.PrimaryKey = ldcColunaPk.ToArray();
        }

        /// <summary>
        /// Converts a value to Guid (through its string form) or to Int32 when the target column
        /// has that type, and returns any other value as is. This lets Find keys and defaults match
        /// typed local columns.
        /// </summary>
        private object formatarValor(object aValor, Type aType)
        {
            object loRetorno;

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
        /// A temporary Int64 expression column converts "sequencial" so that MAX compares numbers
        /// rather than text ("10" against "9"). The column is removed afterwards, leaving the table
        /// as it was. The starting value 1 is always overwritten by Compute.
        /// </summary>
        private long getMaiorSequencialRecebido (DataTable aDataTableXml)
        {
            long llMaiorSequencial = 1;

            aDataTableXml.Columns.Add("SEQUENCIAL_LONG", typeof(Int64), "Convert(sequencial, 'System.Int64')");
            llMaiorSequencial = Convert.ToInt64(aDataTableXml.Compute("MAX([SEQUENCIAL_LONG])", string.Empty));
            aDataTableXml.Columns.Remove("SEQUENCIAL_LONG");

            return llMaiorSequencial;
        }

        /// <summary>
        /// Result handed back to the processing step. quantidadeRegistrosRecebidos holds the number
        /// of local rows changed, and ultimaChaveSincronizada holds the highest sequence received.
        /// </summary>
        public class DadosRetornoSincronia
        {
            public bool sucesso { get; set; }
            public long ultimaChaveSincronizada { get; set; }
            public long quantidadeRegistrosRecebidos { get; set; }
        }
    }
}
