/*
 * Base class for writing received XML into database tables. Every entry point reads records from
 * root/retorno, optionally under a configured parent tag. inserirDadosCatalogo builds one INSERT
 * per record; inserirDadosTabelaAuxiliar inserts one auxiliary row and marks its catalog row as
 * downloaded; atualizarTabela merges the XML rows into the rows loaded by a generated select and
 * saves them. iDadosAcao, iConexao and iControleMontasSelect must be set before any call. The
 * DataSet-building methods are virtual so the Onvio subclass can change the table names used.
 */
using ConexoesDBODBC;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml;

namespace atendimento
{
    public class ControleRecebimentoInformacoes
    {
        /// <summary>
        /// Holds the table and column mapping every method reads; callers set it before each call.
        /// </summary>
        public DadosAcao iDadosAcao;
        public MultiConexaoSybase iConexao;
        /// <summary>
        /// atualizarTabela copies iDadosAcao into it before asking for the select text.
        /// </summary>
        public ControleMontarSelect iControleMontasSelect;

        /// <summary>
        /// Método para inserir dados na view de catalogo nf-e
        /// </summary>
        /// <param name="asXml">Xml recebido</param>
        public bool inserirDadosCatalogo(String asXml)
        {
            // Column and value lists are reused across records and cleared after each INSERT.
            StringBuilder lsColunas = new StringBuilder();
            StringBuilder lsValores = new StringBuilder();
            StringBuilder lsInsert = new StringBuilder();
            String lsClausula = "";
            String lsClausula2 = "";
            // Counts the columns appended so far plus one; a value above 1 means a comma is needed
            // before the next column and that an INSERT has content.
            long llControle = 1;
            bool lbRetorno = false;

            try
            {
                XmlNode loXmlNoGeral;
                XmlDocument loXML = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources that the document
                // refers to.
                loXML.XmlResolver = null;
                loXML.LoadXml(asXml);

                // A missing root or retorno node makes this chain throw, and the catch returns
                // false. A missing parent tag only skips the loop, and the method still returns
                // true.
                loXmlNoGeral = loXML.SelectSingleNode("root").SelectSingleNode("retorno").SelectSingleNode(iDadosAcao.iDadosTabela.isNomeTagPaiXmlRecebimento);

                if (loXmlNoGeral != null)
                {
                    DadosColuna loDadosColuna;
                    foreach (XmlNode loRegistro in loXmlNoGeral.ChildNodes)
                    {
                        // Children whose names contain mensagem or protocolo, in any case, are
                        // skipped and never inserted.
                        if (!(loRegistro.Name.ToLower().Contains("mensagem") || loRegistro.Name.ToLower().Contains("protocolo")))
                        {
                            foreach (XmlNode loXmlAtributo in loRegistro.ChildNodes)
                            {
                                // Each child element of a record becomes one column, so a record
                                // with two children gives a two-column INSERT.
                                if (llControle > 1)
                                {
                                    lsColunas.Append(",");
                                    lsValores.Append(",");
                                }

                                // Maps the XML element name to its column; every child element
                                // must have a mapping.
                                loDadosColuna = iDadosAcao.iDadosTabela.getNomeColunaXml(loXmlAtributo.Name);

                                lsColunas.Append(loDadosColuna.nomeColuna);
                                // Every value is written as a quoted string literal, with single
                                // quotes doubled.
                                lsValores.Append("'" + loXmlAtributo.InnerText.Replace("'", "''") + "'");

                                llControle++;
                            }

                            // A record with no child elements leaves the counter at 1 and produces
                            // no INSERT.
                            if (llControle > 1)
                            {
                                lsInsert.Length = 0;
                                lsInsert.Append("insert into " + iDadosAcao.iDadosTabela.isNomeCriador + "." + iDadosAcao.iDadosTabela.isNomeTabela
                                                + "(" + lsColunas.ToString() + lsClausula2 + ") values (" + lsValores.ToString() + lsClausula + ")");

                                iConexao.executaSQL(lsInsert.ToString());
                                lsColunas.Length = 0;
                                lsValores.Length = 0;
                                lsInsert.Length = 0;

                                // The counter is reset so the next record starts its column list
                                // without a leading comma.
                                llControle = 1;
                            }
                        }
                    }
                }
                lbRetorno = true;
            }
            catch (Exception ex)
            {
                iDadosAcao.iDadosTabela.gravaLog("Erro lendo arquivo xml: " + ex.Message);
            }
            return lbRetorno;
        }

        /// <summary>
        /// Inserts one row into the auxiliary table, from the configured columns plus the parent
        /// sequence in the column named by coluna, then marks that catalog row as downloaded.
        /// Returns true on success; concurrency errors are thrown to the caller, and other errors
        /// are logged and return false.
        /// </summary>
        public bool inserirDadosTabelaAuxiliar(String asXml, long alSequencialTabelaPai, String coluna)
        {
            bool lbRetorno;
            XmlNode loXmlNodeGeral;
            XmlDocument loXML;
            long llControle;
            StringBuilder lsColunas;
            StringBuilder lsValores;
            StringBuilder lsInsert;
            String lsValoresAux;

            lbRetorno = false;
            try
            {
                loXML = new XmlDocument();
                loXML.XmlResolver = null;
                loXML.LoadXml(asXml);
                llControle = 1;
                lsColunas = new StringBuilder();
                lsValores = new StringBuilder();
                lsInsert = new StringBuilder();

                // The auxiliary table can have its own parent tag; without one, the columns are
                // read directly from root/retorno.
                if (iDadosAcao.iDadosTabela.iDadosTabelaAuxiliar.ibPossuiTagPaiXmlRecebimento())
                {
                    loXmlNodeGeral = loXML.SelectSingleNode("root").SelectSingleNode("retorno").SelectSingleNode(iDadosAcao.iDadosTabela.iDadosTabelaAuxiliar.isNomeTagPaiXmlRecebimento);
                }
                else
                {
                    loXmlNodeGeral = loXML.SelectSingleNode("root").SelectSingleNode("retorno");
                }

                foreach (DadosColunaTabelaAuxiliar dadosColunaTabelaAuxiliar in iDadosAcao.iDadosTabela.iDadosTabelaAuxiliar.iListaColunas)
                {
                    if (llControle > 1)
                    {
                        lsColunas.Append(",");
                        lsValores.Append(",");
                    }
                    // Every configured column must have a matching node; a missing one makes
                    // InnerText throw, which is logged and returns false.
                    lsValoresAux = loXmlNodeGeral.SelectSingleNode(dadosColunaTabelaAuxiliar.getNomeNodeXml()).InnerText;
                    // Columns flagged as Base64 are decoded before they are quoted.
                    if (dadosColunaTabelaAuxiliar.ibColunaBase64)
                    {
                        lsValoresAux = Criptografia.descriptografarBase64(lsValoresAux);
                    }
                    lsValores.Append("'" + lsValoresAux.Replace("'", "''") + "'");
                    lsColunas.Append(dadosColunaTabelaAuxiliar.nomeColuna);
                    llControle++;
                }

                lsInsert.Length = 0;
                lsInsert.Append("INSERT INTO " + iDadosAcao.iDadosTabela.iDadosTabelaAuxiliar.isNomeCriador + "." + iDadosAcao.iDadosTabela.iDadosTabelaAuxiliar.isNomeTabela);
                // The INSERT ends with a semicolon and the downloaded flag UPDATE is appended
                // after it, so both run in one executaSQL call. The date is written as yyyy-MM-dd.
                lsInsert.Append("(" + lsColunas.ToString() + ", " + coluna + ") values( " + lsValores.ToString() + ", " + alSequencialTabelaPai + ");");
                //Atualiza flag que recebeu o xml
                lsInsert.Append("UPDATE BETHADBA.EFATENDIMENTO_NFE_CATALOGO SET BAIXADO = 1, DATA_BAIXADO = '" + DateTime.Today.ToString("yyyy-MM-dd") + "' WHERE I_CATALOGO = " + alSequencialTabelaPai);

                iConexao.executaSQL(lsInsert.ToString());
                lbRetorno = true;
            }
            catch (DBConcurrencyException)
            {
                // A concurrency failure is thrown again as a new DBConcurrencyException instead of
                // being logged, so the caller sees it.
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                iDadosAcao.iDadosTabela.gravaLog("Erro lendo arquivo xml tabela auxiliar: " + ex.Message);
            }

            return lbRetorno;
        }

        /// <summary>
        /// Método para atualizar as tabelas atraves da atualização
        /// </summary>
        public virtual bool atualizarTabela(String asXml)
        {
            // Base merge: records are keyed on columns flagged ibAtributoXml, and DataSet.Merge
            // overwrites matching database rows and adds the others. Rows that were not received
            // are left alone.
            bool lbRetorno = false;
            XmlNode loXmlNoGeral;
            XmlDocument loXML;
            String lsSelect = "";
            String lsNomeTabela = "";

            List<DataColumn> loColunasPrimaryXml = new List<DataColumn>();
            List<DataColumn> loColunasPrimaryBanco = new List<DataColumn>();

            try
            {
                loXML = new XmlDocument();
                loXML.XmlResolver = null;
                loXML.LoadXml(asXml);
                lsNomeTabela = iDadosAcao.iDadosTabela.getNomeXmlTabela();

                // The parent tag is optional; without it the records are the children of retorno.
                if (iDadosAcao.iDadosTabela.ibPossuiTagPaiXmlRecebimento())
                {
                    loXmlNoGeral = loXML.SelectSingleNode("root").SelectSingleNode("retorno").SelectSingleNode(iDadosAcao.iDadosTabela.isNomeTagPaiXmlRecebimento);
                }
                else
                {
                    loXmlNoGeral = loXML.SelectSingleNode("root").SelectSingleNode("retorno");
                }

                // A missing node throws here and is logged. An empty node skips the update and
                // still returns true.
                if (loXmlNoGeral.HasChildNodes)
                {

                    iControleMontasSelect.iDadosAcao = iDadosAcao;
                    lsSelect = iControleMontasSelect.montarSelectTabela();

                    using (DataSet loDataSetTabela = montarDataSetTabela(lsSelect))
                    {
                        using (DataSet loDataSetXml = montarDataSetXml(loXmlNoGeral))
                        {

                            foreach (DadosColuna loColuna in iDadosAcao.iDadosTabela.iListaColunas)
                            {
                                // The same flag picks the key columns for both tables, so their
                                // primary keys line up column by column.
                                if (loColuna.ibAtributoXml)
                                {
                                    loColunasPrimaryXml.Add(loDataSetXml.Tables[lsNomeTabela].Columns[loColuna.nomeColuna]);
                                    loColunasPrimaryBanco.Add(loDataSetTabela.Tables[lsNomeTabela].Columns[loColuna.nomeColuna]);
                                }
                            }

                            loDataSetXml.Tables[lsNomeTabela].PrimaryKey = loColunasPrimaryXml.ToArray();
                            loDataSetTabela.Tables[lsNomeTabela].PrimaryKey = loColunasPrimaryBanco.ToArray();

                            // preserveChanges false lets the XML values replace the stored ones;
                            // MissingSchemaAction.Ignore drops XML columns the database table does
                            // not have.
                            loDataSetTabela.Merge(loDataSetXml, false, MissingSchemaAction.Ignore);
                            // Writes the merged table back using the same select that loaded it.
                            iConexao.updateDataSet(loDataSetTabela, lsNomeTabela, lsSelect);
                        }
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
        /// Names the DataTable after the XML table so Merge, which pairs tables by name, combines
        /// it with the XML DataSet.
        /// </summary>
        public virtual DataSet montarDataSetTabela(String asSelect)
        {
            DataSet loRetorno;

            loRetorno = iConexao.getDataSetSelect(asSelect, iDadosAcao.iDadosTabela.getNomeXmlTabela());

            return loRetorno;
        }

        public virtual DataSet montarDataSetXml(XmlNode aXmlNode)
        {
            DataSet loRetorno = new DataSet();
            // Reading OuterXml includes the parent node, so the DataSet tables are named after the
            // received elements.
            XmlTextReader loXmlTextReader = new XmlTextReader(aXmlNode.OuterXml, XmlNodeType.Element, null);

            loRetorno.ReadXml(loXmlTextReader);

            // Renames XML node names to database column names so the key lookups in
            // atualizarTabela find the columns.
            foreach (DadosColuna loColuna in iDadosAcao.iDadosTabela.iListaColunas)
            {
                if (loRetorno.Tables[iDadosAcao.iDadosTabela.isNomeXml].Columns.Contains(loColuna.getNomeNodeXml()))
                {
                    loRetorno.Tables[iDadosAcao.iDadosTabela.isNomeXml].Columns[loColuna.getNomeNodeXml()].ColumnName = loColuna.nomeColuna;
                }
            }

            return loRetorno;
        }
    }
}
