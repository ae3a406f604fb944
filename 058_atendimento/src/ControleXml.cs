/*
 * Turns SELECT results into JSON or XML payloads. Each result column is mapped to its output name
 * through the column metadata in iDadosAcao.iDadosTabela, and queries run on iConexao, so both
 * properties must be set before any method is called. MontarJson builds a flat object and can
 * append an array of related rows fetched by a stored SQL command whose placeholders take the
 * object's values. MontarXml and MontarXmlIntegra write one table element with CDATA children. The
 * small builders produce command XML for catalog reads, deletes, deactivation and record updates,
 * each carrying the control attributes from getXmlControle.
 */
using ConexoesDBODBC;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using atendimento;
using atendimento.Enums;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace atendimento
{
	public class ControleXml
    {
        #region PROPRIEDADES

        /// <summary>
        /// Read by every builder; getXmlControle also writes ilUltimoProtocoloRecebido back into
        /// it.
        /// </summary>
        public DadosAcao iDadosAcao { get; set; }

        //Conexão com o banco de dados
        public MultiConexaoSybase iConexao { get; set; }

        #endregion

        #region FUNCOES E PROCEDIMENTOS

        public DataTable executarSelect(string asSelect)
        {
            DataTable loTabela = null;
            // Returns a new DataTable; the callers in this class dispose it with using.
            loTabela = iConexao.getDadosSelect(asSelect, "Tabela");

            return loTabela;
        }

        public virtual GeneralReturns MontarJson(string asSelect, out string asRetorno, bool abFormatGUID = false)
        {
            string lsNomeColuna = "";
            string lsValorColuna = "";
            DadosColuna loColuna;

            GeneralReturns lxResultado = GeneralReturns.Success;

            asRetorno = "";

            JObject jsonRetorno = new JObject();

            try
            {
                using (DataTable loTabela = executarSelect(asSelect)){
                    if (loTabela.Rows.Count > 0)
                    {
                        foreach (DataRow loRow in loTabela.Rows)
                        {
                            foreach (DataColumn loCol in loTabela.Columns)
                            {
                                // Values go in as plain ToString text without formatarValor, so
                                // numbers and dates follow the current culture. JObject.Add throws
                                // on a name already present, so a second row, or two columns
                                // mapped to one node name, ends in the catch with Error.
                                lsNomeColuna = loCol.ToString();
                                lsValorColuna = loRow[lsNomeColuna].ToString();

                                loColuna = iDadosAcao.iDadosTabela.getNomeXmlColuna(lsNomeColuna);
                                lsNomeColuna = loColuna.getNomeNodeXml();

                                jsonRetorno.Add(lsNomeColuna, lsValorColuna);
                            }

                        }

                        // The block is built before non-transmitted columns are removed, so its
                        // SQL placeholders can still use those columns' values.
                        if ((iDadosAcao.iDadosTabela.ibPossuiTabelaBlocoInformacoes()))
                        {
                            // A block failure sets Error, but the JSON without the block is still
                            // returned in asRetorno.
                            if (MontarJsonBloco(jsonRetorno) != GeneralReturns.Success)
                                lxResultado = GeneralReturns.Error;
                        }

                        foreach (DataRow loRow in loTabela.Rows)
                        {
                            foreach (DataColumn loCol in loTabela.Columns)
                            {
                                lsNomeColuna = loCol.ToString();
                                loColuna = iDadosAcao.iDadosTabela.getNomeXmlColuna(lsNomeColuna);

                                if (!loColuna.ibTransmitirColuna)
                                {
                                    lsNomeColuna = loColuna.getNomeNodeXml();
                                    jsonRetorno.Remove(lsNomeColuna);
                                }
                            }
                        }
                    }

                    else
                    {
                        // With no rows the method returns early with an empty string and runs no
                        // block query.
                        lxResultado = GeneralReturns.RecordNotFound;
                        asRetorno = "";
                        return lxResultado;
                    }
                }

                asRetorno = jsonRetorno.ToString();

            }
            catch (Exception)
            {
                // On any exception asRetorno keeps the empty string assigned before the try.
                lxResultado = GeneralReturns.Error;
            }

            return lxResultado;
        }

        protected string AjustarJsonBloco(JObject aJson, string asSQL)
        {
            string lsSQL = "";

            // Each :key placeholder is replaced by the value text with single quotes doubled, so
            // it's becomes it''s. No quotes are added, so text placeholders must already sit
            // inside quotes in the stored command.
            foreach (KeyValuePair<string, JToken> loCampo in aJson.OrderByDescending<KeyValuePair<string, JToken>, int>(x => x.Key.Length))
            {
                // Longer keys are replaced first, so a key that is a prefix of another, such as
                // ":COD" and ":CODIGO", does not replace part of the longer placeholder.
                asSQL = asSQL.Replace(":" + loCampo.Key.ToString(), loCampo.Value.ToString().Replace("'", "''"));

            }

            lsSQL = asSQL;

            return lsSQL;
        }

        protected virtual GeneralReturns MontarJsonBloco(JObject aJson)
        {

            GeneralReturns lxResultado = GeneralReturns.Error;
            string lsNomeTag = "";
            string lsComandoSQL = "";

            try
            {
                using (DataTable loTabelaBlocoInformacoes = executarSelect("SELECT NOME_TAG, COMANDO_SQL FROM BETHADBA.GEATENDIMENTO_BLOCO_INFORMACOES WHERE ID_BLOCO_INFORMACOES = " + iDadosAcao.iDadosTabela.iiTabelaBlocoInformacoes.ToString())) {
                    string valor = "";
                    // Rows[0] throws when no block row exists for iiTabelaBlocoInformacoes, and
                    // the catch then reports Error.
                    DataRow loLinhaBlocoInformacoes = loTabelaBlocoInformacoes.Rows[0];

                    lsNomeTag = loLinhaBlocoInformacoes["NOME_TAG"].ToString();
                    lsComandoSQL = loLinhaBlocoInformacoes["COMANDO_SQL"].ToString();

                    lsComandoSQL = AjustarJsonBloco(aJson, lsComandoSQL);

                    using (DataTable loTabela = executarSelect(lsComandoSQL)) {

                        JArray lsArray = new JArray();
                        JProperty lsTag = new JProperty(lsNomeTag, lsArray);

                        // Each result row becomes an object that maps column name to formatted
                        // string value, collected in an array under NOME_TAG; a query with no rows
                        // still adds an empty array.
                        foreach (DataRow loRow in loTabela.Rows)
                        {
                            JObject lsObject = new JObject();

                            foreach (DataColumn loCol in loTabela.Columns)
                            {
                                valor = loRow[loCol].ToString();
                                valor = formatarValor(valor, loCol.DataType.ToString().ToLower());
                                lsObject.Add(loCol.ToString(), valor);
                            }

                            lsArray.Add(lsObject);
                        }

                        //lsSql {"COLUNA1", "1"}  --- { "BLOCO", [{"NOME_CAMPO","VALOR_CAMPO"},{"NOME_CAMPO","VALOR_CAMPO"}] }
                        aJson.Add(lsTag);
                        lxResultado = GeneralReturns.Success;
                    }
                }
            }
            catch (Exception e) {
                // Any failure, including a tag name already present in aJson, shows the exception
                // message in a message box before Error is returned.
                System.Windows.Forms.MessageBox.Show("" + e.Message);
                lxResultado = GeneralReturns.Error;
            }

            return lxResultado;
        }

        public virtual BuildXMLResult MontarXml(string asSelect, out string asRetorno)
        {
            StringBuilder lsMontaXML = new StringBuilder();
            BuildXMLResult liRetorno;
            string lsNomeColuna = "";
            string lsValorColuna = "";
            long llRegistros = 0;
            Boolean lbExistemColunasXmlFormado = false;

            lsMontaXML.Append("<?xml version=\"1.0\" encoding=\"iso-8859-1\"?>\r\n");
            lsMontaXML.Append("\t<root>\r\n");
            // The opening tag stays open while attribute columns may still be appended;
            // lbExistemColunasXmlFormado is true while it is open, and with no attribute columns
            // the tag is closed at once.
            lsMontaXML.Append("\t\t<" + iDadosAcao.iDadosTabela.getNomeXmlTabela() + " " + getXmlControle());
            if(iDadosAcao.iDadosTabela.iListaColunas.FindAll(x => x.ibAtributoXml).Count == 0)
            {
                lsMontaXML.Append(">");
            }
            else
            {
                lbExistemColunasXmlFormado = true;
            }

            using (DataTable loTabela = executarSelect(asSelect))
            {
                DadosColuna loColuna;
                foreach (DataRow loRow in loTabela.Rows)
                {
                    foreach (DataColumn loCol in loTabela.Columns)
                    {
                        lsNomeColuna = loCol.ToString();

                        // Binary columns are decoded as ASCII text; a null binary value falls
                        // through to ToString and becomes an empty string.
                        if (loCol.DataType.ToString().Contains("System.Byte[]") && !loRow.IsNull(lsNomeColuna))
                        {
                            byte[] bArray = (byte[])loRow[lsNomeColuna];
                            lsValorColuna = Encoding.ASCII.GetString(bArray);
                        }
                        else
                        {
                            lsValorColuna = loRow[lsNomeColuna].ToString();
                        }

                        lsValorColuna = formatarValor(lsValorColuna, loCol.DataType.ToString().ToLower());
                        loColuna = iDadosAcao.iDadosTabela.getNomeXmlColuna(lsNomeColuna);
                        lsNomeColuna = loColuna.getNomeNodeXml();

                        // Base64 encoding runs after formatting, so it encodes the formatted
                        // value.
                        if (loColuna.ibColunaBase64)
                        {
                            lsValorColuna = Criptografia.criptografarBase64(lsValorColuna);
                        }
                        if (loColuna.ibAtributoXml) {
                            // Attribute values are written as they are, without character removal
                            // or percent encoding.
                            lsMontaXML.Append(" " + lsNomeColuna + "=\"" + lsValorColuna + "\"");
                            lbExistemColunasXmlFormado = true;
                        }
                        else
                        {
                            // The first element column closes the open tag. Example: attribute
                            // column A followed by element column B gives A="1">, a line break,
                            // then the CDATA element for B.
                            if(lbExistemColunasXmlFormado)
                            {
                                lsMontaXML.Append(">\r\n");
                                lbExistemColunasXmlFormado = false;
                            }
                            // Removal runs before encoding; the encoding only emits % and hex
                            // digits, which the removal pattern keeps anyway.
                            lsValorColuna = retiraCaracteresEspeciais(lsValorColuna);
                            lsValorColuna = converterCaracteresCDATA(lsValorColuna);
                            lsMontaXML.Append("\t\t\t<" + lsNomeColuna + "><![CDATA[" + lsValorColuna + "]]></" + lsNomeColuna + ">\r\n");
                        }
                    }

                    llRegistros++;
                }
            }
            // Closes the tag when every column was an attribute or the select returned no rows.
            if (lbExistemColunasXmlFormado)
            {
                lsMontaXML.Append(">\r\n");
                lbExistemColunasXmlFormado = false;
            }
            lsMontaXML.Append("\t\t</" + iDadosAcao.iDadosTabela.getNomeXmlTabela() + ">\r\n");
            lsMontaXML.Append("\t</root>");

            asRetorno = lsMontaXML.ToString();

            // The XML is built in both cases; only the result code tells whether any row was
            // written.
            if (llRegistros > 0)
            {
                liRetorno = BuildXMLResult.HasRows;
            }
            else
            {
                liRetorno = BuildXMLResult.NoRows;
            }

            return liRetorno;
        }

        public long MontarXmlIntegra(string asSelect, out string asRetorno)
        {
            StringBuilder lsMontaXML = new StringBuilder();
            string lsNomeColuna = "";
            string lsValorColuna = "";
            long llRegistros = 0;
            Boolean lbExistemColunasXmlFormado = false;

            lsMontaXML.Append("<?xml version='1.0' encoding='UTF-8'?>\r\n");
            lsMontaXML.Append("\t<model>\r\n");
            // Every column of every row becomes a CDATA child of this single element, with no
            // attribute handling and no character removal or encoding; the return value is the row
            // count.
            lsMontaXML.Append("\t\t<element> ");

            using (DataTable loTabela = executarSelect(asSelect))
            {
                DadosColuna loColuna;

                foreach (DataRow loRow in loTabela.Rows)
                {
                    foreach (DataColumn loCol in loTabela.Columns)
                    {
                        lsNomeColuna = loCol.ToString();

                        lsValorColuna = loRow[lsNomeColuna].ToString();

                        lsValorColuna = formatarValor(lsValorColuna, loCol.DataType.ToString().ToLower());

                        loColuna = iDadosAcao.iDadosTabela.getNomeXmlColuna(lsNomeColuna);
                        lsNomeColuna = loColuna.getNomeNodeXml();

                        if (lbExistemColunasXmlFormado)
                        {
                            lsMontaXML.Append(">\r\n");
                            lbExistemColunasXmlFormado = false;
                        }


                        lsMontaXML.Append("\t\t\t<" + lsNomeColuna + "><![CDATA[" + lsValorColuna + "]]></" + lsNomeColuna + ">\r\n");
                    
                    }

                    llRegistros++;
                }
            }

            lsMontaXML.Append("\t\t</element>\r\n");
            lsMontaXML.Append("\t</model>");

            asRetorno = lsMontaXML.ToString();

            return llRegistros;
        }

        public string formatarValor(string asValor, string asType)
        {
            string lsRetorno = "";

            lsRetorno = asValor;

            if (!string.IsNullOrEmpty(lsRetorno))
            {
                // asType is the lower-cased .NET type name such as system.decimal; a decimal shown
                // as 1234,56 becomes 1234.56.
                if (asType.Contains("decimal"))
                {
                    lsRetorno = lsRetorno.Replace(",", ".");
                }

                // Matches system.datetime: the text is parsed in the current culture and rewritten
                // as month/day/year in the invariant culture, which drops the time.
                if (asType.Contains("date"))
                {
                    lsRetorno = Convert.ToDateTime(lsRetorno).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }
            }


            return lsRetorno;
        }

        //Catálogos

        public String getXmlRecebimentoCatalogo(long alMaiorCodigo)
        {
            StringBuilder lsComandoXml = new StringBuilder();

            lsComandoXml.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");

            lsComandoXml.Append(" <root>");
            // alMaiorCodigo goes into the sequencial attribute of an empty table element.
            lsComandoXml.Append("     <" + iDadosAcao.iDadosTabela.getNomeXmlTabela() + " sequencial=\"" + alMaiorCodigo.ToString() + "\" " + getXmlControle() + "></" + iDadosAcao.iDadosTabela.getNomeXmlTabela() + ">");
            lsComandoXml.Append(" </root>");

            return lsComandoXml.ToString();
        }

        public String getXmlExclusao(string asChave)
        {
            StringBuilder lsComandoXml = new StringBuilder();

            lsComandoXml.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>\n");

            lsComandoXml.Append(" <root> \n");
            // asChave is inserted as raw attribute text, followed by the optional sequence
            // attribute and the control attributes, in an element named excluir plus the table
            // node name.
            lsComandoXml.Append("     <excluir" + iDadosAcao.iDadosTabela.getNomeXmlTabela() + " " + asChave + " " + verificaNodeCodigoSEQAtendimento() + " " + getXmlControle() + "></excluir" + iDadosAcao.iDadosTabela.getNomeXmlTabela() + "> \n");
            lsComandoXml.Append(" </root>");

            return lsComandoXml.ToString();
        }

        public String getXmlDesativacao(String asChave)
        {
            StringBuilder lsComandoXml = new StringBuilder();

            lsComandoXml.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?> \n");

            lsComandoXml.Append(" <root> \n");
            // Same layout as getXmlExclusao, with the element named desativar plus the table node
            // name.
            lsComandoXml.Append("     <desativar" + iDadosAcao.iDadosTabela.getNomeXmlTabela() + " " + asChave + " " + verificaNodeCodigoSEQAtendimento() + " " + getXmlControle() + " ></desativar" + iDadosAcao.iDadosTabela.getNomeXmlTabela() + "> \n");
            lsComandoXml.Append(" </root>");

            return lsComandoXml.ToString();
        }

        public string getXmlControle()
        {
            StringBuilder lsNode = new StringBuilder();

            // Every call refreshes ilUltimoProtocoloRecebido from the group, so each payload
            // carries the latest protocol.
            iDadosAcao.ilUltimoProtocoloRecebido = iDadosAcao.iDadosTabela.pegarUltimoProtocoloGrupo();

            // Enum values are written as their int codes; the text starts and ends with a space so
            // it can sit between other attributes.
            lsNode.Append(" versao= \"" + iDadosAcao.iDadosTabela.iiVersaoXML
                + "\" idgrupo=\"" + (int)iDadosAcao.iDadosTabela.iExecutionGroup
                + "\" idsequencial=\"" + iDadosAcao.ilSequencialGrupoEnvio
                + "\" idprotocolo=\"" + iDadosAcao.ilUltimoProtocoloRecebido
                + "\" idtag=\"" + iDadosAcao.iDadosTabela.iiTagIdXML
                + "\" idoperacao=\"" + (int)iDadosAcao.ilAcao
                + "\" origem_reenvio_erro=\"" + iDadosAcao.ilOrigemReenvio
                + "\" inclusao=\"" + iDadosAcao.ilInclusaoEmpresa
                + "\" ");

            return lsNode.ToString();
        }

        public string getXmlAtualizacaoRegistro()
        {
            StringBuilder lsUpdate = new StringBuilder();

            lsUpdate.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");

            lsUpdate.Append("<root>");
            lsUpdate.Append("<" + iDadosAcao.iDadosTabela.getNomeXmlTabela() + " " + getXmlControle() + "></" + iDadosAcao.iDadosTabela.getNomeXmlTabela() + ">");
            lsUpdate.Append("</root>");

            return lsUpdate.ToString();
        }

        public string converterCaracteresCDATA(string asTexto)
        {
            string lsRetorno = asTexto;

            // % is encoded first; otherwise the % produced by later replacements would be encoded
            // again, and & would end as %2526 instead of %26.
            lsRetorno = lsRetorno.Replace("%", "%25");
            lsRetorno = lsRetorno.Replace("&", "%26");
            lsRetorno = lsRetorno.Replace("$", "%24");
            lsRetorno = lsRetorno.Replace("+", "%2B");
            lsRetorno = lsRetorno.Replace(",", "%2C");
            lsRetorno = lsRetorno.Replace(":", "%3A");
            lsRetorno = lsRetorno.Replace(";", "%3B");
            lsRetorno = lsRetorno.Replace("=", "%3D");
            lsRetorno = lsRetorno.Replace("?", "%3F");
            lsRetorno = lsRetorno.Replace("@", "%40");
            lsRetorno = lsRetorno.Replace("<", "%3C");
            lsRetorno = lsRetorno.Replace(">", "%3E");
            lsRetorno = lsRetorno.Replace("#", "%23");
            lsRetorno = lsRetorno.Replace("{", "%7B");
            lsRetorno = lsRetorno.Replace("}", "%7D");
            lsRetorno = lsRetorno.Replace("|", "%7C");
            lsRetorno = lsRetorno.Replace(@"\", "%5C");
            lsRetorno = lsRetorno.Replace("^", "%5E");
            // Only a pair of tildes is replaced; a single ~ passes through unchanged.
            lsRetorno = lsRetorno.Replace("~~", "%7E");
            lsRetorno = lsRetorno.Replace("[", "%5B");
            lsRetorno = lsRetorno.Replace("]", "%5D");
            lsRetorno = lsRetorno.Replace("`", "%60");
            lsRetorno = lsRetorno.Replace("º", "%BA");
            lsRetorno = lsRetorno.Replace("Ü", "%DC");
            lsRetorno = lsRetorno.Replace("ü", "%FC");
            lsRetorno = lsRetorno.Replace("Î", "%CE");
            lsRetorno = lsRetorno.Replace("î", "%EE");
            lsRetorno = lsRetorno.Replace("Û", "%DB");

            return lsRetorno;
        }

        public virtual string retiraCaracteresEspeciais(string as_texto)
        {
            string lsRetorno = as_texto;
            string ls_aux = "";
            // The range from space to underscore keeps every ASCII character in it, including
            // digits, uppercase letters, <, >, [ and ]. With (?i), uppercase forms of the listed
            // accented letters are kept too. Any character outside the class is deleted.
            string ls_expressao = @"(?i)[^0-9a-záéíóúàèìòùâêîôûãõü!@#$§%&*¹²³ºª°(),.:;/ -_+=£¢¬{|}~`´'ç\s\""]";
            string ls_texto = "";

            System.Text.RegularExpressions.Regex loRegex = new System.Text.RegularExpressions.Regex(ls_expressao);
            ls_aux = loRegex.Replace(lsRetorno, ls_texto);

            return ls_aux;
        }

        public string verificaNodeCodigoSEQAtendimento()
        {
            String lsRetorno = "";
            String lsNodeCSA = "";
            String lsSQL = "";
            long llCSA = 0;

            // A company code of zero or less yields no attribute.
            if (iDadosAcao.ilCodigoEmpresa > 0)
            {
                lsSQL = " SELECT MAX(CODI_SEQ_ATENDIMENTO) AS CODI_SEQ_ATENDIMENTO FROM BETHADBA.GEATENDIMENTO_CODIGO_EMPRESA WHERE CODI_EMP_CONTABIL = " + iDadosAcao.ilCodigoEmpresa.ToString();
                using (DataTable lDTRetornoBinario = iConexao.getDadosSelect(lsSQL, "CodiSEQAtendimento"))
                {
                    try
                    {
                        // MAX over no rows returns NULL, whose empty text makes int.Parse throw,
                        // and the catch then returns an empty string. A value beyond int range
                        // fails the same way.
                        llCSA = int.Parse(lDTRetornoBinario.Rows[0]["CODI_SEQ_ATENDIMENTO"].ToString());

                        if (llCSA > 0)
                        {
                            // Only a positive sequence adds an attribute, written as the mapped
                            // node name with the number, for example name="7".
                            lsNodeCSA = iDadosAcao.iDadosTabela.getNomeXmlColuna("CODI_SEQ_ATENDIMENTO").getNomeNodeXml();
                            lsRetorno = " " + lsNodeCSA + "=\"" + llCSA.ToString() + "\"";
                        }
                    }
                    catch
                    {
                        lsRetorno = "";
                    }
                }
            }
            else
            {
                lsRetorno = "";
            }

            return lsRetorno;
        }

        #endregion
        
    }
}
