/*
 * Turns a JSON list of column/value clauses into three outputs: a SQL WHERE fragment, a string of
 * XML attributes for a key, and a flat JSON object. The first two look up each column in
 * iDadosTabela to find its XML node name and whether it holds a date, and they log failures
 * through iGravaLog, so both fields must be set before either is called. montarJsonDadosClausula
 * uses neither field and has no catch, so its parse errors reach the caller.
 */
using atendimento.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace atendimento
{
    public class ControleClausulas
    {
        /// <summary>
        /// Receives the error text from getClausulaWhere and getChavesTabela; it is only used
        /// inside their catch blocks.
        /// </summary>
        public GravaLog iGravaLog;
        /// <summary>
        /// Maps a column name to its DadosColuna, where iiTipoColuna == 1 marks a date column.
        /// </summary>
        public DadosTabela iDadosTabela;

        /// <summary>
        /// Monta clausula Where da query de insert ou delete no banco
        /// </summary>
        public atendimento.Enums.GeneralReturns getClausulaWhere(string asJson, out string asWhere)
        {
            StringBuilder lsWhere = new StringBuilder();
            bool hasColumn;
            int liQt = 1;
            atendimento.Enums.GeneralReturns leRet = GeneralReturns.None;
            try
            {
                ListaClausulas listaClausulas = JsonConvert.DeserializeObject<ListaClausulas>(asJson);
                DadosColuna lsDadosColuna;
                foreach (Clausula clClausula in listaClausulas.clausula)
                {
                    hasColumn = false;
                    if (liQt > 1)
                    {
                        lsWhere.Append(" and ");
                    }
                    // Column names go into the SQL unquoted, so only word characters in
                    // dot-separated parts pass, such as "dbo.Tabela.codigo"; anything else ends
                    // the build with Error.
                    if (!Regex.IsMatch(clClausula.coluna, @"^\w+(\.\w+)*\z"))
                        throw new FormatException("coluna " + clClausula.coluna);
                   
                    // A JSON array with two or more items becomes an "in" list, and a one-item
                    // array is reduced to its item. An empty array fails at [0], so the method
                    // returns Error.
                    if (clClausula.valor.GetType().FullName.ToLower().Contains("array"))
                    {
                        if ((clClausula.valor as JContainer).Count > 1)
                            hasColumn = true;
                        else
                            clClausula.valor = (clClausula.valor as JContainer)[0];
                    }

                    lsDadosColuna = iDadosTabela.getNomeXmlColuna(clClausula.coluna);
                    if (lsDadosColuna != null && lsDadosColuna.iiTipoColuna == 1)
                    {
                        // Date input in dd/MM/yyyy is rewritten as a quoted yyyy-MM-dd literal,
                        // which getValorSql then passes through unchanged because it already
                        // matches the quoted-literal pattern.
                        clClausula.valor = "'" + DateTime.ParseExact(clClausula.valor.ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'";
                    }

                    // String items become raw SQL literals and other items keep their JSON form.
                    // The brackets and line breaks are then stripped, so ["a",3] gives roughly
                    // "col in(  'a',  3 )".
                    if (hasColumn)
                        lsWhere.Append(clClausula.coluna + " in( " + new JArray((clClausula.valor as JContainer).Select(v => v.Type == JTokenType.String ? new JRaw(getValorSql(v)) : v)).ToString().Replace("[","").Replace("]","").Replace("\r\n","") + " )");
                    else
                        lsWhere.Append(clClausula.coluna + " = " + getValorSql(clClausula.valor));
                    liQt++;
                }
                leRet = GeneralReturns.Success;
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog("Erro montando clausula Where : " + ex.Message, 1, 0);
                leRet = GeneralReturns.Error;
            }
            // Whatever was built before an exception is still returned, so callers must check for
            // Error and not rely on an empty asWhere.
            asWhere = lsWhere.ToString();
            return leRet;
        }

        /// <summary>
        /// A value that is not text, or text that is a number or one SQL literal, goes out as it
        /// is; any other text goes out as a SQL literal, its single quotes doubled.
        /// </summary>
        private static string getValorSql(object aoValor)
        {
            string lsValor = aoValor.ToString();
            // The pattern accepts -12, 3,5 or 'x''y' as they are. Text such as a'b fails it and
            // becomes 'a''b'.
            if (!(aoValor is string || (aoValor is JValue ljValor && ljValor.Type == JTokenType.String)) || Regex.IsMatch(lsValor, @"^(-?[0-9]+([.,][0-9]+)?|'([^']|'')*')\z"))
                return lsValor;
            return "'" + lsValor.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Monta clausulas especificas para criar tags XML de insert/update/delete <insert_manualkey tabela="cponta.dbo.TipoFolha" codigo="2" />
        /// </summary>
        public bool getChavesTabela(string asJson, out string asChave)
        {
            StringBuilder lsChave = new StringBuilder();
            string lsNodeXml = "";
            int liQt = 1;
            bool bRet = false;
            try
            {
                ListaClausulas listaClausulas = JsonConvert.DeserializeObject<ListaClausulas>(asJson);
                foreach (Clausula clClausula in listaClausulas.clausula)
                {
                    if (liQt > 1)
                    {
                        lsChave.Append(" ");
                    }
                    // As in getClausulaWhere, a one-item array is reduced to its item, but a
                    // longer array is written out as its own JSON text.
                    if (clClausula.valor.GetType().FullName.ToLower().Contains("array"))
                    {
                            if ((clClausula.valor as JContainer).Count == 1)
                                clClausula.valor = (clClausula.valor as JContainer)[0];
                    }
                    // A column missing from iDadosTabela throws here, which is caught and makes
                    // the method return false.
                    lsNodeXml = iDadosTabela.getNomeXmlColuna(clClausula.coluna).nomeNodeXml;
                    if (iDadosTabela.getNomeXmlColuna(clClausula.coluna).iiTipoColuna == 1)
                        clClausula.valor = Convert.ToDateTime(clClausula.valor).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    // Each pair is written as node="value" with a space between pairs, for example
                    // codigo="2" tipo="1".
                    lsChave.Append(lsNodeXml + "=\"" + clClausula.valor + "\"");
                    liQt++;
                }
                bRet = true;
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog("Erro montando campos chaves : " + ex.Message, 1, 0);
            }
            asChave = lsChave.ToString();
            return bRet;
        }

        /// <summary>
        /// Monta o json de dados
        /// </summary>
        public atendimento.Enums.GeneralReturns montarJsonDadosClausula(string asJsonClausula, out string asJsonDados)
        {
            atendimento.Enums.GeneralReturns leRet = GeneralReturns.Error;
            JObject rss;
            ListaClausulas listaClausulas = JsonConvert.DeserializeObject<ListaClausulas>(asJsonClausula);
            rss = new JObject();
            foreach (Clausula clClausula in listaClausulas.clausula)
            {
                // Every value is stored as text. Adding a column name that is already present
                // makes JObject.Add throw.
                rss.Add(clClausula.coluna, clClausula.valor.ToString());
                leRet = GeneralReturns.Success;
            }
            // Success means at least one clause was copied; an empty list returns Error with an
            // empty string.
            if (leRet == GeneralReturns.Success)
            {
                asJsonDados = rss.ToString();
            }
            else
                asJsonDados = "";
            return leRet;
        }
    }
}   
