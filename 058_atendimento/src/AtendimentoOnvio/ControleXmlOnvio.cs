/*
 * Turns the rows of a select into an XML document or a JSON object for sending, using the table
 * metadata to decide which columns are transmitted, what their nodes are called, whether they are
 * base64 encoded and whether they are required. MontarXml and MontarJson walk every cell, skip
 * empty values, record empty required columns on the action data and flag the action as an update
 * when a node named Id is written. MontarJson can append an array from a second configured query
 * through MontarJsonBloco, which first runs VerificarItensCustoSemGuidOnvio for cost item
 * publication.
 */
using System;
using System.Collections.Generic;
using System.Data;
using atendimento.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace atendimento.AtendimentoOnvio
{
    public class ControleXmlOnvio : ControleXml
    {
        /// <summary>
        /// Writing a node with this name, compared case-insensitively, sets ibAtualizacaoRegistro,
        /// which makes getMethodOnvio choose PUT instead of POST for inserts.
        /// </summary>
        public const string NODE_GUID_ONVIO = "Id";

        public GravaLog iGravaLog { get; set; }

        /// <summary>
        /// The action data must be a DadosAcaoOnvio, or every access throws InvalidCastException.
        /// </summary>
        private DadosAcaoOnvio iDadosAcaoOnvio
        {
            get { return (DadosAcaoOnvio)iDadosAcao; }
        }

        /// <summary>
        /// Returns NoRows for an empty select, HasRows once a row is read, and
        /// MissingRequiredFields, overriding both, when a required transmitted column is empty.
        /// With zero rows asRetorno is the declaration and an empty root; several rows are written
        /// as flat elements under the one root.
        /// </summary>
        public override BuildXMLResult MontarXml(string asSelect, out string asRetorno)
        {
            var sb = new System.Text.StringBuilder();
            var psNomeColuna = "";
            var psValorColuna = "";
            var lsXmlNodeRoot = "";
            var resultado = BuildXMLResult.NoRows;
            DadosColuna lDadosColuna;
            var listColunasVazias = new List<DadosColuna>();

            lsXmlNodeRoot = iDadosAcaoOnvio.iDadosTabela.getNomeXmlTabelaDTO();

            sb.Append("<?xml version=\"1.0\"?>\r\n");
            sb.Append("<" + lsXmlNodeRoot + ">\r\n");

            using (DataTable dt = executarSelect(asSelect))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        psNomeColuna = dc.ToString();

                        lDadosColuna = iDadosAcaoOnvio.iDadosTabela.getNomeXmlColuna(psNomeColuna);

                        if (lDadosColuna.ibTransmitirColuna)
                        {
                            // A null binary cell falls to the else branch, where DBNull gives an
                            // empty string.
                            if (dc.DataType.ToString().Contains("System.Byte[]") && !dr.IsNull(psNomeColuna))
                            {
                                var value = (byte[])dr[psNomeColuna];
                                psValorColuna = System.Text.Encoding.ASCII.GetString(value);
                            }
                            else
                            {
                                psValorColuna = dr[psNomeColuna].ToString();
                            }

                            psNomeColuna = lDadosColuna.getNomeNodeXml();
                            // formatarValor already escapes XML characters, so a base64 column
                            // encodes the escaped text.
                            psValorColuna = formatarValor(psValorColuna, dc.DataType.ToString(), lDadosColuna);

                            if (lDadosColuna.ibColunaBase64)
                            {
                                psValorColuna = Criptografia.criptografarBase64(psValorColuna);
                            }

                            // An empty value writes no element; a required one marks the result
                            // MissingRequiredFields, but the other columns are still written.
                            if (string.IsNullOrEmpty(psValorColuna))
                            {
                                if (lDadosColuna.ibObrigatorio)
                                {
                                    listColunasVazias.Add(lDadosColuna);
                                }

                                continue;
                            }

                            psValorColuna = retiraCaracteresEspeciais(psValorColuna);
                            sb.Append("\t<" + psNomeColuna + ">" + psValorColuna + "</" + psNomeColuna + ">\r\n");

                            // The check uses the renamed node, not the database column name, and
                            // the flag is only ever set to true here.
                            if (psNomeColuna.Equals(NODE_GUID_ONVIO, StringComparison.InvariantCultureIgnoreCase))
                            {
                                iDadosAcaoOnvio.ibAtualizacaoRegistro = true;
                            }
                        }
                    }

                    resultado = BuildXMLResult.HasRows;
                }

                sb.Append("</" + lsXmlNodeRoot + ">");

                asRetorno = sb.ToString();

                if (listColunasVazias.Count > 0)
                {
                    iDadosAcaoOnvio.listaColunasObrigatoriasVazias = listColunasVazias;
                    resultado = BuildXMLResult.MissingRequiredFields;
                }

                return resultado;
            }
        }

        /// <summary>
        /// Returns RecordNotFound with an empty asRetorno for an empty select, and Error with an
        /// empty asRetorno on any exception. Values skip formatarValor; only the optional GUID
        /// reformatting and retiraCaracteresEspeciais apply.
        /// </summary>
        public override GeneralReturns MontarJson(string asSelect, out string asRetorno, bool abFormatGUID = false)
        {
            var lsColunaNome = "";
            var lsValor = "";
            DadosColuna lDadosColuna;
            var resultado = GeneralReturns.Success;
            var listColunasVazias = new List<DadosColuna>();

            asRetorno = "";
            var loQuery = new JObject();

            try
            {
                using (DataTable dt = executarSelect(asSelect))
                {
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            foreach (DataColumn dc in dt.Columns)
                            {
                                lsColunaNome = dc.ToString();
                                lsValor = dr[lsColunaNome].ToString();
                                lDadosColuna = iDadosAcao.iDadosTabela.getNomeXmlColuna(lsColunaNome);
                                lsColunaNome = lDadosColuna.getNomeNodeXml();

                                // Columns not marked for transmission are added too, so the JSON
                                // given to MontarJsonBloco still holds them; they are removed
                                // afterwards.
                                if (!string.IsNullOrEmpty(lsValor))
                                {
                                    // A dashed GUID such as 3f2504e0-4f89-11d3-9a0c-0305e82c3301
                                    // becomes 3F2504E04F8911D39A0C0305E82C3301; braces, which
                                    // IsValidGUID accepts, are kept.
                                    if (abFormatGUID && IsValidGUID(lsValor))
                                    {
                                        lsValor = lsValor.ToUpper().Replace("-", "");
                                    }

                                    lsValor = retiraCaracteresEspeciais(lsValor);
                                    // JObject.Add throws when the name already exists, so only a
                                    // one-row select can end without the catch turning it into
                                    // Error.
                                    loQuery.Add(lsColunaNome, lsValor);

                                    if (lsColunaNome.Equals(NODE_GUID_ONVIO, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        iDadosAcaoOnvio.ibAtualizacaoRegistro = true;
                                    }
                                }
                                else if (lDadosColuna.ibObrigatorio)
                                {
                                    listColunasVazias.Add(lDadosColuna);
                                }
                            }
                        }
                    }
                    else
                    {
                        resultado = GeneralReturns.RecordNotFound;
                        asRetorno = "";
                        return resultado;
                    }

                    // Any block result other than Success or AbortRequestDontVerifyRetry becomes
                    // Error, and MissingRequiredFields below overrides even those; the JSON is
                    // returned in every case.
                    if (iDadosAcao.iDadosTabela.ibPossuiTabelaBlocoInformacoes())
                    {
                        resultado = MontarJsonBloco(loQuery);

                        if (resultado != GeneralReturns.Success && resultado != GeneralReturns.AbortRequestDontVerifyRetry)
                        {
                            resultado = GeneralReturns.Error;
                        }
                    }

                    // remove colunas não transmitidas
                    foreach (DataRow dr in dt.Rows)
                    {
                        foreach (DataColumn dc in dt.Columns)
                        {
                            lsColunaNome = dc.ToString();
                            lDadosColuna = iDadosAcao.iDadosTabela.getNomeXmlColuna(lsColunaNome);

                            if (!lDadosColuna.ibTransmitirColuna)
                            {
                                lsColunaNome = lDadosColuna.getNomeNodeXml();
                                loQuery.Remove(lsColunaNome);
                            }
                        }
                    }

                    if (listColunasVazias.Count > 0)
                    {
                        iDadosAcaoOnvio.listaColunasObrigatoriasVazias = listColunasVazias;
                        resultado = GeneralReturns.MissingRequiredFields;
                    }
                }

                asRetorno = loQuery.ToString();
            }
            catch
            {
                resultado = GeneralReturns.Error;
            }

            return resultado;
        }

        /// <summary>
        /// The braces are optional independently, so a brace on one side only still matches;
        /// dashless GUIDs do not.
        /// </summary>
        public static bool IsValidGUID(string s)
        {
            string pattern = "^(\\{){0,1}[0-9a-fA-F]{8}\\-[0-9a-fA-F]{4}\\-[0-9a-fA-F]{4}\\-[0-9a-fA-F]{4}\\-[0-9a-fA-F]{12}(\\}){0,1}$";
            return System.Text.RegularExpressions.Regex.IsMatch(s, pattern, System.Text.RegularExpressions.RegexOptions.Compiled);
        }

        /// <summary>
        /// Adds to aJson a property named by the configured tag holding one object per block row,
        /// with only non-empty cells, even when there are no rows. A missing configuration row, a
        /// duplicate name or any other exception gives Error; when items lack the remote GUID it
        /// returns AbortRequestDontVerifyRetry and adds nothing.
        /// </summary>
        protected override GeneralReturns MontarJsonBloco(JObject aJson)
        {
            GeneralReturns resultado = GeneralReturns.Success;

            var query = "";
            var tagName = "";
            var sqlQuery = "";
            DataRow row;

            try
            {
                var rowConfigBloco = executarSelect("SELECT NOME_TAG, COMANDO_SQL FROM BETHADBA.GEATENDIMENTO_BLOCO_INFORMACOES WHERE ID_BLOCO_INFORMACOES = " + iDadosAcao.iDadosTabela.iiTabelaBlocoInformacoes);

                using (rowConfigBloco)
                {
                    query = "";
                    row = rowConfigBloco.Rows[0];
                    tagName = row["NOME_TAG"].ToString();
                    sqlQuery = row["COMANDO_SQL"].ToString();

                    sqlQuery = AjustarJsonBloco(aJson, sqlQuery);

                    if (iDadosAcao.iDadosTabela.iTransferTables == Enums.TransferTables.PublicacaoItemCusto)
                    {
                        // A DBConcurrencyException rethrown inside lands in the catch below and
                        // becomes Error.
                        VerificarItensCustoSemGuidOnvio(sqlQuery, ref resultado);
                    }

                    if (resultado == GeneralReturns.Success)
                    {
                        using (var dtBloco = executarSelect(sqlQuery))
                        {
                            var arrayJson = new JArray();
                            var jsonProprieda = new JProperty(tagName, arrayJson);

                            foreach (DataRow rowBloco in dtBloco.Rows)
                            {
                                var newObject = new JObject();
                                foreach (DataColumn dc in dtBloco.Columns)
                                {
                                    query = rowBloco[dc].ToString();

                                    // Se o campo não estiver vazio faz o Add
                                    if (!string.IsNullOrEmpty(query))
                                    {
                                        query = formatarValor(query, dc.DataType.ToString().ToLower());
                                        newObject.Add(dc.ToString(), query);
                                    }
                                }

                                arrayJson.Add(newObject);
                            }

                            aJson.Add(jsonProprieda);

                            resultado = GeneralReturns.Success;
                        }
                    }
                }
            }
            catch
            {
                resultado = GeneralReturns.Error;
            }

            return resultado;
        }

        /// <summary>
        /// Reuses the block SQL from its first "FROM " and cuts it at "ORDER BY ": SELECT A FROM T
        /// WHERE K = 1 ORDER BY A becomes the two GUID columns FROM T WHERE K = 1 AND GUID_ONVIO IS
        /// NULL GROUP BY both, so the block SQL needs those upper-case words and a WHERE. Any match
        /// returns AbortRequestDontVerifyRetry and sets the matching actions back to NotSent.
        /// </summary>
        private void VerificarItensCustoSemGuidOnvio(string lsSQL, ref GeneralReturns llreturn)
        {
            llreturn = GeneralReturns.Success;
            string lsBuscaGuidOnvio = lsSQL.ToString();
            System.Text.StringBuilder lsSB = new System.Text.StringBuilder();
            lsSB.Append("SELECT HRCUSTOS_ITENS.GUID_CONTABIL,  HRCUSTOS_ITENS.GUID_ONVIO " + lsBuscaGuidOnvio.Substring(lsBuscaGuidOnvio.IndexOf("FROM ")));
            lsSB.Remove(lsSB.ToString().IndexOf("ORDER BY "), (lsSB.Length - (lsSB.ToString().IndexOf("ORDER BY "))));
            lsSB.Append(" AND HRCUSTOS_ITENS.GUID_ONVIO IS NULL");
            lsSB.Append(" GROUP BY HRCUSTOS_ITENS.GUID_CONTABIL, HRCUSTOS_ITENS.GUID_ONVIO");
            using (DataTable dtbBuscaItensCustoSemGuidOnvio = executarSelect(lsSB.ToString()))
            {
                if (dtbBuscaItensCustoSemGuidOnvio.Rows.Count > 0)
                {
                    llreturn = GeneralReturns.AbortRequestDontVerifyRetry;

                    System.Text.StringBuilder lsSBGuidContabinEncontrados = new System.Text.StringBuilder();
                    foreach (DataRow lrw in dtbBuscaItensCustoSemGuidOnvio.Rows)
                    {
                        // Quotes are doubled to keep the GUID inside its literal; all updates run
                        // as one batch.
                        lsSBGuidContabinEncontrados.Append("UPDATE BETHADBA.BETHADBA.GEATENDIMENTOACOES_ONVIO SET STATUS = " + ((int)ActionStatus.NotSent).ToString() + " WHERE GUID_CONTABIL = '" + lrw["GUID_CONTABIL"].ToString().Replace("'", "''") + "';");
                    }

                    if (lsSBGuidContabinEncontrados.Length > 0)
                    {
                        try
                        {
                            iConexao.executaSQL(lsSBGuidContabinEncontrados.ToString());
                        }
                        catch (DBConcurrencyException)
                        {
                            throw new DBConcurrencyException();
                        }
                        catch (Exception e)
                        {
                            iGravaLog.gravarLog("Erro atualizando itens de custo sem GUID Onvio para reenvio: " + e.Message, 1, 0);
                        }

                        lsSBGuidContabinEncontrados = null;
                    }
                }
            }

            lsSB = null;
        }

        /// <summary>
        /// Empty input comes back unchanged and unescaped; types not listed are only escaped.
        /// </summary>
        public string formatarValor(string asValor, string asType, DadosColuna aDadosColuna)
        {
            string lsValor = "";

            lsValor = asValor;

            if (!string.IsNullOrEmpty(lsValor))
            {
                switch (asType.ToLowerInvariant())
                {
                    case "system.datetime":
                        // DATA columns keep only the day; other dates get milliseconds with a
                        // literal T and Z. The text came from DataRow.ToString, so
                        // Convert.ToDateTime reads it back in the current culture.
                        if (aDadosColuna.iiTipoColuna == (int)TipoColuna.DATA)
                        {
                            DateTime loData = Convert.ToDateTime(lsValor);

                            // transforma data para formato XML : YYYY_MM_DD
                            lsValor = loData.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // transforma data para formato XML : YYYY_MM_DD HH:NN:SS
                            lsValor = Convert.ToDateTime(lsValor).ToString("yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        break;
                    case "system.guid":
                        lsValor = lsValor.Replace("-", "").ToUpperInvariant();

                        break;

                    case "system.decimal":
                        // Text from a comma-decimal culture changes, e.g. 1234,56 becomes 1234.56.
                        lsValor = lsValor.Replace(",", ".");
                        break;

                    case "system.string":
                        if (aDadosColuna.iiTipoColuna == (int)TipoColuna.BOOLEANO)
                        {
                            // Text must be True or False in any case, sent as true or false; other
                            // text makes Convert.ToBoolean throw.
                            lsValor = Convert.ToBoolean(lsValor).ToString().ToLower();
                        }

                        break;
                }

                lsValor = tratarCaracteresXML(lsValor);
            }

            return lsValor;
        }

        /// <summary>
        /// The ampersand goes first so the entities added later are not escaped again: a&lt;b &amp;
        /// c becomes a&amp;lt;b &amp;amp; c.
        /// </summary>
        private string tratarCaracteresXML(string as_texto)
        {
            string ls_retorno = as_texto.Replace("&", "&amp;");
            ls_retorno = ls_retorno.Replace("\"", "&quot;");
            ls_retorno = ls_retorno.Replace("'", "&apos;");
            ls_retorno = ls_retorno.Replace("<", "&lt;");
            ls_retorno = ls_retorno.Replace(">", "&gt;");

            return ls_retorno;
        }
    }
}
