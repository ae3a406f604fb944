/*
 * Writes the data carried in an XML integration message into database tables. Each method parses
 * the XML, walks STR_INTEGRACAO then NO_ARQUIVO, optionally down to the table's own node, and then
 * builds UPDATE text (AtualizarPorXml, AtualizarControle) or loads the current rows, merges the
 * XML rows by primary key and sends the changes back (GravarXml). Model and Conexao must be set
 * first, and Consulta as well for GravarXml. Failures are recorded on the model's table and
 * reported as false; AtualizarControle rethrows concurrency conflicts, and GravarXml also stores
 * the rejected XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System.Data;
using ConsoleIntegracaoAppSegurador.Historico;
using ConsoleIntegracaoAppSegurador.Model;

namespace ConsoleIntegracaoAppSegurador.DAO
{
    public partial class DAOEspecialista
    {
        /// <summary>
        /// Supplies the table, its columns and its control table; GravarXml also copies it into
        /// Consulta.
        /// </summary>
        public DAOModelBase Model;
        /// <summary>
        /// Used both directly and cast to ConexaoDBODBC to execute the built UPDATE commands.
        /// </summary>
        public MultiConexaoSybase Conexao;
        public DAOConsulta Consulta;
        public DAOIntegracaoApp IntegracaoApp;

        #region Metodos

        /// <summary>
        /// Each child of the table node, except those whose lowercased name contains STR_STATUS or
        /// STR_NR_SEQUENCIA, becomes one UPDATE built from that child's own elements. Element names
        /// map to model columns, and values are wrapped in IN with inner IN occurrences replaced by
        /// STR_DOUBLE_AP.
        /// </summary>
        public bool AtualizarPorXml(string p_sXML)
        {
            StringBuilder lc_sBCurrentValue = new StringBuilder();
            StringBuilder lc_sBNewValue = new StringBuilder();
            StringBuilder lc_sCmd = new StringBuilder();

            string lc_sGuid = String.Empty;
            string lc_sValue = String.Empty;

            long ln_lCount = 1;
            bool lb_lResult = false;

            try
            {
                XmlDocument Xml = new XmlDocument();

                Xml.LoadXml(p_sXML);
                // If STR_INTEGRACAO or NO_ARQUIVO is missing, the chained call throws on null and
                // the catch records it; if only the table node is missing, nothing is updated and
                // the method still returns true.
                XmlNode No = Xml.SelectSingleNode(STR_INTEGRACAO).SelectSingleNode(NO_ARQUIVO).SelectSingleNode(this.Model.GetTabela().GetNomeNo());

                if (No != null)
                {
                    foreach (XmlNode NoSub in No.ChildNodes)
                    {
                        if (!NoSub.Name.ToLower().Contains(STR_STATUS) &&
                            !NoSub.Name.ToLower().Contains(STR_NR_SEQUENCIA)
                            )
                        {
                            foreach (XmlNode NoCmd in NoSub.ChildNodes)
                            {
                                // Column names and values are appended in the same order, so the
                                // i-th name pairs with the i-th value in the command.
                                if (ln_lCount > 1)
                                {
                                    lc_sBCurrentValue.Append(COMMA);
                                    lc_sBNewValue.Append(COMMA);
                                }

                                ModelColumn lc_mColumnDescricao = this.Model.GetTabela().GetColuna(NoCmd.Name);
                                lc_sBCurrentValue.Append(lc_mColumnDescricao.GetNome());
                                lc_sBNewValue.Append(IN + NoCmd.InnerText.Replace(IN, STR_DOUBLE_AP
                                                ) + IN);

                                ln_lCount++;
                            }

                            // Only a child with at least one element produces a command; the
                            // builders and counter are reset afterwards so the next child starts
                            // with empty lists.
                            if (ln_lCount > 1)
                            {
                                lc_sCmd.Length = 0;
                                lc_sCmd.Append(UPDATE + this.Model.GetTabela().GetOwner() + CLOSE_CHAVES + DOT +
                                                this.Model.GetTabela().GetNomeTabela() + SET + lc_sBCurrentValue.ToString() + lc_sValue + EQUAL +
                                                lc_sBNewValue.ToString() + lc_sGuid + CLOSE_PARENTESIS);

                                ODBCManager l_oODCManager = new ODBCManager
                                {
                                    CommandModel = lc_sCmd.ToString(),
                                };
                                ((ConexaoDBODBC)this.Conexao).ExecuteCommand(l_oODCManager, false);
                                lc_sBCurrentValue.Length = 0;
                                lc_sBNewValue.Length = 0;
                                lc_sCmd.Length = 0;
                                ln_lCount = 1;
                            }
                        }
                    }
                }
                // Reached after every child is processed, even when no command was run.
                lb_lResult = true;
            }
            catch (Exception omaioParseXml)
            {
                // An error in any child stops the loop; commands already executed for earlier
                // children are not undone.
                this.Model.GetTabela().RegistrarErro(ERR_UPDATE + omaioParseXml.Message);
            }

            return lb_lResult;
        }

        /// <summary>
        /// Sets the control table's destination columns plus the column named by p_sValue, using
        /// values read from XML elements named after each control column, for the row matching
        /// p_lGuid and today's date.
        /// </summary>
        public bool AtualizarControle(string p_sXML, long p_lGuid, string p_sValue)
        {
            bool lb_lResult = false;
            XmlNode xmlSelectNode;
            XmlDocument Xml;
            long ln_lCount = 1;
            StringBuilder lc_sBCurrentValue = new StringBuilder();
            StringBuilder lc_sBNewValue = new StringBuilder();
            StringBuilder lc_sCmd = new StringBuilder();
            try
            {
                Xml = new XmlDocument();
                Xml.LoadXml(p_sXML);

                // PossuiNo decides whether the control values sit under a named child node or
                // directly under NO_ARQUIVO.
                if (this.Model.GetTabela().GetTabelaControle().PossuiNo())
                {
                    xmlSelectNode = Xml.SelectSingleNode(STR_INTEGRACAO).SelectSingleNode(NO_ARQUIVO).SelectSingleNode(this.Model.GetTabela().GetTabelaControle().GetNomeNo());
                }
                else
                {
                    xmlSelectNode = Xml.SelectSingleNode(STR_INTEGRACAO).SelectSingleNode(NO_ARQUIVO);
                }

                foreach (ModelColumnControle columns in this.Model.GetTabela().GetTabelaControle().Colunas)
                {
                    if (ln_lCount > 1)
                    {
                        lc_sBCurrentValue.Append(COMMA);
                        lc_sBNewValue.Append(COMMA);
                    }
                    // If an element for a control column is absent, SelectSingleNode returns null
                    // and InnerText throws, which the general catch records.
                    lc_sBCurrentValue.Append(xmlSelectNode.SelectSingleNode(columns.GetNome()).InnerText);
                    if (columns.IsLimitado())
                    {
                        string lsClearData = xmlSelectNode.SelectSingleNode(columns.GetNome()).InnerText;
                        // Shortening the builder by the raw text's length removes exactly what was
                        // just appended before the limited form is added; with "x,abcdef" and raw
                        // "abcdef" (6), the builder returns to "x," and then receives Aplicar's
                        // result.
                        lc_sBCurrentValue.Length -= lsClearData.Length;
                        lc_sBCurrentValue.Append(COLUMN_LIMITE_ACTION.Aplicar(lsClearData));
                    }

                    lc_sBNewValue.Append(columns.GetColunaDestino());
                    ln_lCount++;
                }

                lc_sCmd.Length = 0;
                lc_sCmd.Append(UPDATE_TABELA + this.Model.GetTabela().GetTabelaControle().GetOwner() + CLOSE_CHAVES + DOT + this.Model.GetTabela().GetTabelaControle().GetNomeTabela());
                // The IN to STR_DOUBLE_AP replacement runs once over the whole joined value list,
                // after any limiting.
                lc_sCmd.Append(SET + lc_sBNewValue.ToString() + COMMA_SPACE + p_sValue + EQUAL_IN + lc_sBCurrentValue.ToString().Replace(IN, STR_DOUBLE_AP) + WHERE_GUID_CONTABIL + p_lGuid.ToString() + AND);
                // DateTime.Today gives the local date with no time part, formatted by
                // STR_DD_MM_YYYY; p_lGuid is written into the condition twice.
                lc_sCmd.Append(SIZE_KEY + DateTime.Today.ToString(STR_DD_MM_YYYY) + END_KEY + p_lGuid.ToString());

                ODBCManager l_oODCManager = new ODBCManager
                {
                    CommandModel = lc_sCmd.ToString(),
                };
                ((ConexaoDBODBC)this.Conexao).ExecuteCommand(l_oODCManager, false);
                lb_lResult = true;
            }
            catch (DBConcurrencyException)
            {
                // Concurrency conflicts reach the caller as an exception, while every other
                // failure is only recorded and returned as false.
                throw new DBConcurrencyException();
            }
            catch (Exception omaioParseXml)
            {
                this.Model.GetTabela().RegistrarErro(ERR_UPDATE_GUID_CONTABIL + omaioParseXml.Message);
            }

            return lb_lResult;
        }

        /// <summary>
        /// Loads the table's current rows, reads the XML node into a DataSet, keys both on the
        /// model's primary-key columns and merges the XML rows in so that the connection writes the
        /// differences back.
        /// </summary>
        public virtual bool GravarXml(string p_sXml)
        {
            bool lb_lResult = false;
            XmlNode xmlSelectNode;
            XmlDocument oXml;
            string ls_Sql = String.Empty;
            string ls_TableName = String.Empty;
            List<DataColumn> l_ldcDataColumn = new List<DataColumn>();
            List<DataColumn> l_ldcDataColumnUpdate = new List<DataColumn>();
            ODBCManager odbManager;

            try
            {
                oXml = new XmlDocument();
                oXml.LoadXml(p_sXml);

                ls_TableName = this.Model.GetTabela().GetNomeTabelaDataSet();

                if (this.Model.GetTabela().PossuiNo())
                {
                    xmlSelectNode = oXml.SelectSingleNode(STR_INTEGRACAO).SelectSingleNode(NO_ARQUIVO).SelectSingleNode(this.Model.GetTabela().GetNomeNo());
                }
                else
                {
                    xmlSelectNode = oXml.SelectSingleNode(STR_INTEGRACAO).SelectSingleNode(NO_ARQUIVO);
                }

                // A node without children writes nothing, and the method still returns true.
                if (xmlSelectNode.HasChildNodes)
                {//validar se o nó tem tem informações para efetuar a gravação
                    // Points Consulta at the same model so the select-all query targets this
                    // table.
                    this.Consulta.Model = this.Model;

                    ls_Sql = this.Consulta.GetSelectTodos();

                    // ObterDadosAtuais also returns the ODBCManager that ran the query; the same
                    // instance is passed to UpdateDataSet below.
                    using (DataSet l_dsDataCurrent = this.ObterDadosAtuais(ls_Sql, out odbManager))
                    {

                        using (DataSet l_dsDataXML = this.ObterDadosXml(xmlSelectNode))
                        {
                            //Atribui as chaves primarias de ambos os dataSet
                            //Efetua o Merge dos dados
                            foreach (ModelColumn lmc in this.Model.GetTabela().Colunas)
                            {
                                // Columns are looked up by model name in both DataSets, which
                                // relies on ObterDadosXml having renamed the XML columns to those
                                // names.
                                if (lmc.IsChavePrimaria())
                                {
                                    l_ldcDataColumn.Add(l_dsDataXML.Tables[ls_TableName].Columns[lmc.GetNome()]);
                                    l_ldcDataColumnUpdate.Add(l_dsDataCurrent.Tables[ls_TableName].Columns[lmc.GetNome()]);
                                }
                            }

                            l_dsDataXML.Tables[ls_TableName].PrimaryKey = l_ldcDataColumn.ToArray();
                            l_dsDataCurrent.Tables[ls_TableName].PrimaryKey = l_ldcDataColumnUpdate.ToArray();
                            // With preserveChanges false, an XML row whose key matches a current
                            // row overwrites its values, and an unmatched key is added as a new
                            // row; MissingSchemaAction.Ignore drops XML columns that the current
                            // table lacks. For example, current key 10 with value A and XML keys
                            // 10 (value B) and 11 leave key 10 modified to B and key 11 added.
                            l_dsDataCurrent.Merge(l_dsDataXML, false, MissingSchemaAction.Ignore);

                            this.Conexao.UpdateDataSet(l_dsDataCurrent, odbManager, false);
                        }
                    }
                }

                l_ldcDataColumn.Clear();
                l_ldcDataColumnUpdate.Clear();
                lb_lResult = true;
            }
            catch (Exception exlsUpdateDataSet)
            {
                this.Model.GetTabela().RegistrarErro(ERR_SAVE + exlsUpdateDataSet.Message);
                // Stores the whole XML with the current time through the same connection; an
                // exception thrown here leaves the catch and reaches the caller.
                new DAOXmlRejeitado(this.Conexao).Gravar(new XmlRejeitado(DateTime.Now, p_sXml));
            }
            return lb_lResult;
        }

        /// <summary>
        /// Names the result table with GetNomeTabelaDataSet, the same name GravarXml uses to index
        /// it.
        /// </summary>
        public virtual DataSet ObterDadosAtuais(string p_sQry, out ODBCManager p_oODBCManager)
        {
            p_oODBCManager = new ODBCManager
            {
                CommandModel = p_sQry,
                TableName = this.Model.GetTabela().GetNomeTabelaDataSet()
            };
            return this.Conexao.GetDataSet(p_oODBCManager);
        }

        /// <summary>
        /// Loads the node as a DataSet, with the schema inferred from the XML, then renames each
        /// column whose XML name is present to the model's column name so that keys and merge line
        /// up with the database columns; model columns missing from the XML are skipped.
        /// </summary>
        public virtual DataSet ObterDadosXml(XmlNode p_XNode)
        {
            DataSet l_DsTable = new DataSet();

            // The XmlNodeType.Element mode parses the node's outer XML as a fragment, with no
            // parser context given.
            XmlTextReader l_xmlReader = new XmlTextReader(p_XNode.OuterXml, XmlNodeType.Element, null);
            l_DsTable.ReadXml(l_xmlReader);

            //Try alterar os nomes das colunas do DataSet, para os nomes das colunas
            foreach (ModelColumn l_DaoColumns in this.Model.GetTabela().Colunas)
            {
                if (l_DsTable.Tables[this.Model.GetTabela().GetNomeTabelaXml()].Columns.Contains(l_DaoColumns.GetNomeXml()))
                {
                    l_DsTable.Tables[this.Model.GetTabela().GetNomeTabelaXml()].Columns[l_DaoColumns.GetNomeXml()].ColumnName = l_DaoColumns.GetNome();
                }
            }

            return l_DsTable;
        }
        #endregion Metodos

    }
}
