/*
 * Turns the rows of an Onvio action's query into an XML or JSON payload. The result says whether
 * rows existed, whether required fields were empty, or whether a step failed. Both builders read
 * through the base connection and map each column to its node name. Non-empty values go through
 * FormatarValor and RetirarCaracteresEspeciais. The update flag and the empty required columns are
 * stored on the DadosAcaoOnvioServico action. For tables with a control field, CompletarJson adds
 * an array built from a configured block query whose placeholders are filled from the document.
 * For PublicacaoItemCusto, VerifyPendingItems may abort the request first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using atendimento.Enums;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using 꽀;

namespace 꽷
{
    public class ControleXmlOnvioServico : 꽀.ControleXmlServico
    {
        /// <summary>
        /// Must be set through DefinirLogger before VerifyPendingItems has to log a failed update,
        /// because that catch calls GravarLog on it directly.
        /// </summary>
        private 꽀.LogGrupo logger;

        public 꽀.LogGrupo Logger()
        {
            return logger;
        }
        public void DefinirLogger(꽀.LogGrupo value)
        {
            logger = value;
        }

        public const string NODE_GUID_ONVIO="Id";

        /// <summary>
        /// The base action must be a DadosAcaoOnvioServico, otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        protected DadosAcaoOnvioServico DadosAcaoOnvio()
        {
            return (DadosAcaoOnvioServico)(object)base.Acao();
        }

        /// <summary>
        /// All rows go under one rootName wrapper with no element per row, so with two rows each
        /// transmitted column appears twice as siblings. The result is NoRows for an empty table
        /// and HasRows otherwise. It becomes MissingRequiredFields if a required transmitted column
        /// ended up empty, and xml is still filled in that case.
        /// </summary>
        public override BuildXMLResult MontarXml(string command, out string xml)
        {
            StringBuilder builder = new StringBuilder();

            string column = a.gv.꽵();
            string value = a.gv.꽵();
            string rootName;
            BuildXMLResult result = BuildXMLResult.NoRows;
            꽀.DadosColunaServico field;

            List<꽀.DadosColunaServico> missingFields = new List<꽀.DadosColunaServico>();

            rootName = ((꽀.DadosAcaoServico)DadosAcaoOnvio()).Tabela().NomeTabelaDataSet();

            // The prefix and the rootName opener are written before the query runs and the closer
            // after it, so xml has both even when no row is read.
            builder.Append(a.gv.꽾꽸());
            builder.Append(a.gv.꽛() + rootName + a.gv.꽇꽼());
            ODBCManager manager = new ODBCManager
            {
                CommandModel = command,
                TableName = ((꽀.DadosAcaoServico)DadosAcaoOnvio()).Tabela().NomeTabela(),
            };
            using (DataTable table = base.Conexao().GetDataTable(manager, false))
            {
                foreach (System.Data.DataRow row in table.Rows)
                {
                    foreach (System.Data.DataColumn dataColumn in table.Columns)
                    {
                        column = dataColumn.ToString();
                        field = ((꽀.DadosAcaoServico)DadosAcaoOnvio()).Tabela().ColunaPorNome(column);
                        if (field.TransmitirColuna())
                        {
                            // For column types whose name contains the marker, the value is read
                            // as byte[] and decoded as ASCII, so bytes above 127 become '?'. A
                            // value that is not a byte[], DBNull included, becomes an empty
                            // string.
                            if (dataColumn.DataType.ToString().Contains(a.gv.꽇꽎()))
                            {
                                byte[] bytes = row[column] as byte[];
                                value = bytes != null ? Encoding.ASCII.GetString(bytes) : string.Empty;
                            }
                            else
                            {
                                value = row[column].ToString();
                            }

                            // From here on, column holds the node name. The a.gv.꾅꼴() comparison
                            // below therefore tests the node name, not the database column name.
                            column = field.NomeNodeXml();
                            value = FormatarValor(value, dataColumn.DataType.ToString(), field, false, true);
                            if (field.ColunaBase64())
                            {
                                value = global::꽀.CodificadorSenha.EncodeBase64(value);
                            }

                            if (string.IsNullOrEmpty(value))
                            {
                                // A required field is added once for each row where it is empty,
                                // so the list can hold the same field more than once. The
                                // emptiness test comes after formatting and Base64.
                                if (field.Obrigatoria())
                                {
                                    missingFields.Add(field);
                                }
                            }
                            else
                            {
                                // Runs after escaping and Base64, so any character those steps
                                // produce survives only if it is in the allowed set.
                                value = RetirarCaracteresEspeciais(value);
                                builder.Append(a.gv.꽾꼚() + column + a.gv.꽂() + value + a.gv.꽾꽹() + column + a.gv.꽇꽼());
                                // Finding this column with a value sets the flag on the DadosAcaoOnvioServico object.
                                if (column.Equals(a.gv.꾅꼴(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                     // MontarXml only sets this flag to true. Unlike MontarJson,
                                     // it never sets it to false for an empty value.
                                     DadosAcaoOnvio().DefinirAtualizacaoRegistro(true);
                                }
                            }
                        }
                    }

                    result = BuildXMLResult.HasRows;
                }
            }

            builder.Append(a.gv.꽾꽹() + rootName + a.gv.꽂());

            xml = builder.ToString();
            if (missingFields.Count > 0)
            {
                DadosAcaoOnvio().DefinirColunasObrigatoriasVazias(missingFields);
                result = BuildXMLResult.MissingRequiredFields;
            }

            return result;
        }

        /// <summary>
        /// Puts every column of every row into one flat JObject, so with several rows the last
        /// non-empty value for a node name wins. Every column is added, transmitted or not, because
        /// CompletarJson fills its placeholders from the document. An empty table returns
        /// RecordNotFound with json set to a.gv.꽵().
        /// </summary>
        public override GeneralReturns MontarJson(string command, out string json, bool normalize = false)
        {
            string column = a.gv.꽵();
            string value = a.gv.꽵();
            GeneralReturns result = GeneralReturns.Success;

            꽀.DadosColunaServico field;

            List<꽀.DadosColunaServico> missingFields = new List<꽀.DadosColunaServico>();

            json = a.gv.꽵();
            JObject document = new JObject();
            try
            {
                ODBCManager manager = new ODBCManager
                {
                    CommandModel = command,
                    TableName = ((꽀.DadosAcaoServico)DadosAcaoOnvio()).Tabela().NomeTabela(),
                };
                using (DataTable table = base.Conexao().GetDataTable(manager, false))
                {
                    if (table.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow row in table.Rows)
                        {
                            foreach (System.Data.DataColumn dataColumn in table.Columns)
                            {
                                column = dataColumn.ToString();
                                value = row[column].ToString();

                                field = base.Acao().Tabela().ColunaPorNome(column);

                                column = field.NomeNodeXml();
                                // Empty values skip formatting. normalize is passed on, and escape
                                // is always false for JSON.
                                if (!string.IsNullOrEmpty(value))
                                {
                                    value = FormatarValor(value, dataColumn.DataType.ToString(), field, normalize, false);
                                    value = RetirarCaracteresEspeciais(value);
                                    document[column] = value;

                                    if (column.Equals(a.gv.꾅꼴(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        DadosAcaoOnvio().DefinirAtualizacaoRegistro(true);
                                    }
                                }
                                else
                                {
                                    if (field.Obrigatoria())
                                    {
                                        missingFields.Add(field);
                                    }

                                    // An empty value for the a.gv.꾅꼴() node clears the update
                                    // flag, and a later row with a value sets it again, so the
                                    // last row decides.
                                    if (column.Equals(a.gv.꾅꼴(), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        DadosAcaoOnvio().DefinirAtualizacaoRegistro(false);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        result = GeneralReturns.RecordNotFound;
                        json = a.gv.꽵();
                        return result;
                    }

                    // Any CompletarJson result other than Success or AbortRequestDontVerifyRetry
                    // becomes Error. Processing still continues and json is still produced.
                    if (base.Acao().Tabela().PossuiCampoControle())
                    {
                        result = CompletarJson(document);
                        if ((result != GeneralReturns.Success) &&
                            (result != GeneralReturns.AbortRequestDontVerifyRetry))
                        {
                            result = GeneralReturns.Error;
                        }
                    }

                    // Non-transmitted values are removed only after CompletarJson, so they could
                    // fill block-query placeholders but are not sent.
                    foreach (System.Data.DataRow row in table.Rows)
                    {
                        foreach (System.Data.DataColumn dataColumn in table.Columns)
                        {
                            column = dataColumn.ToString();

                            field = base.Acao().Tabela().ColunaPorNome(column);
                            if (!field.TransmitirColuna())
                            {
                                column = field.NomeNodeXml();
                                document.Remove(column);
                            }
                        }
                    }

                    // This check comes last, so MissingRequiredFields replaces any earlier result,
                    // including Error and AbortRequestDontVerifyRetry.
                    if (missingFields.Count > 0)
                    {
                        DadosAcaoOnvio().DefinirColunasObrigatoriasVazias(missingFields);
                        result = GeneralReturns.MissingRequiredFields;
                    }
                }

                json = document.ToString();
            }
            catch
            {
                // On any exception, json keeps the value assigned before the try.
                result = GeneralReturns.Error;
            }

            return result;
        }
        public static bool IsValidGUID(string text)
        {
            string pattern = a.gv.꾑꽋();

            return System.Text.RegularExpressions.Regex.IsMatch(text, pattern, System.Text.RegularExpressions.RegexOptions.Compiled);
        }

        /// <summary>
        /// Reads the configuration row for the table's TagIdXml, which gives the array's property
        /// name and a block query template. The placeholders are filled from the document and the
        /// query is run. Each result row becomes an object keyed by database column name, not node
        /// name, and empty values are left out. A missing configuration row or a failed query is
        /// caught and returns Error.
        /// </summary>
        protected override GeneralReturns CompletarJson(JObject document)
        {
            GeneralReturns result = GeneralReturns.Success;

            string propertyName = a.gv.꽵();
            string query = a.gv.꽵();

            try
            {
                query = a.gv.꽇꽍();
                ODBCManager manager = new ODBCManager
                {
                    CommandModel = query,
                    TableName = a.gv.꽾꽜(),
                };
                manager.AddArgumentsValue(a.gv.꽇꼴(), base.Acao().Tabela().TagIdXml().ToString());
                using (DataTable settings = base.Conexao().GetDataTable(manager, false))
                {
                    string value = a.gv.꽵();
                    DataRow settingsRow = settings.Rows[0];
                    propertyName = settingsRow[a.gv.꽇꽗()].ToString();
                    query = settingsRow[a.gv.꽇꽮()].ToString();

                    query = AjustarJsonBloco(document, query);
                    // If VerifyPendingItems sets AbortRequestDontVerifyRetry, no block query runs
                    // and no array is added.
                    if (base.Acao().Tabela().Tabela() == TransferTables.PublicacaoItemCusto)
                    {
                        VerifyPendingItems(query, ref result);
                    }

                    if (result == GeneralReturns.Success)
                    {
                        manager = new ODBCManager
                        {
                            CommandModel = query,
                            TableName = base.Acao().Tabela().NomeTabelaBlocoInformacoes(),
                        };
                        using (DataTable items = base.Conexao().GetDataTable(manager, false))
                        {
                            JArray array = new JArray();
                            JProperty property = new JProperty(propertyName, array);
                            foreach (System.Data.DataRow row in items.Rows)
                            {
                                JObject item = new JObject();
                                foreach (System.Data.DataColumn dataColumn in items.Columns)
                                {
                                    value = row[dataColumn].ToString();
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        // The two-argument overload looks for substrings, which is
                                        // why the type name is lower-cased here: System.Decimal
                                        // becomes system.decimal.
                                        value = FormatarValor(value, dataColumn.DataType.ToString().ToLower());
                                        item.Add(dataColumn.ToString(), value);
                                    }
                                }

                                array.Add(item);
                            }

                            // JObject.Add throws ArgumentException if a property with this name
                            // already exists, which ends in Error.
                            document.Add(property);

                            result = GeneralReturns.Success;
                        }
                    }
                }
            }
            catch (Exception)
            {
                result = GeneralReturns.Error;
            }

            return result;
        }

        /// <summary>
        /// Builds a second query from the block query: it keeps the text from the first a.gv.꼵꾎()
        /// marker, cuts it at a.gv.꽾꾍(), and adds fixed fragments. If a marker is missing, IndexOf
        /// returns -1 and Substring or Remove throws ArgumentOutOfRangeException, which
        /// CompletarJson turns into Error. Each returned row gets an update with a.gv.꽫꽍() set to
        /// 0.
        /// </summary>
        private void VerifyPendingItems(string query, ref GeneralReturns result)
        {
            result = GeneralReturns.Success;

            string text = query.ToString();
            StringBuilder builder = new StringBuilder();
            builder.Append(a.gv.꽾꽾() + text.Substring(text.IndexOf(a.gv.꼵꾎())));
            builder.Remove(builder.ToString().IndexOf(a.gv.꽾꾍()), builder.Length - builder.ToString().IndexOf(a.gv.꽾꾍()));
            builder.Append(a.gv.꽾꼳());
            builder.Append(a.gv.꽾꼙());

            ODBCManager manager = new ODBCManager
            {
                CommandModel = builder.ToString(),
            };

            using (DataTable table = base.Conexao().GetDataTable(manager, false))
            {
                if (table.Rows.Count > 0)
                {
                    try
                    {
                        // The abort is set before the updates run, so it stands even if an update
                        // then fails and is only logged.
                        result = GeneralReturns.AbortRequestDontVerifyRetry;

                        manager = new ODBCManager {TableName = a.gv.꾈꾐(), };
                        foreach (System.Data.DataRow row in table.Rows)
                        {
                            manager.CommandModel = a.gv.꽾꽡();
                            manager.AddArgumentsValue(a.gv.꽫꽍(), 0);
                            manager.AddArgumentsValue(a.gv.꼨꽘(), row[a.gv.꼨꽘()].ToString());
                            base.Conexao().ExecuteCommand(manager, false);
                        }
                    }
                    catch (DBConcurrencyException)
                    {
                        // A concurrency conflict is not logged. It is raised again, and
                        // CompletarJson's catch turns it into Error.
                        throw new DBConcurrencyException();
                    }
                    catch (Exception ex)
                    {
                        // Any other failure stops the remaining updates, is logged, and leaves the
                        // result at AbortRequestDontVerifyRetry.
                        Logger().GravarLog(a.gv.꽾꽽() + ex.Message, 1, 0, SolutionCodes.None);
                    }
                }
            }
        }

        /// <summary>
        /// Null or empty values come back unchanged. For other values, the lower-cased type name
        /// picks one step: a date rendered in one of two invariant formats depending on
        /// TipoColuna() being 1, a replacement plus upper-casing when normalize or escape is set, a
        /// replacement only when escape is set, or, when TipoColuna() is 2, a boolean written in
        /// lower case. Escaping runs last and applies to every type.
        /// </summary>
        public string FormatarValor(string value, string typeName, 꽀.DadosColunaServico field, bool normalize = false, bool escape = false)
        {
            string result = a.gv.꽵();
            result = value;

            if (string.IsNullOrEmpty(result) == false)
            {
                string type = typeName.ToLowerInvariant();
                if (type == a.gv.꽾꽘())
                {
                    if (field.TipoColuna() == 1)
                    {
                        result = Convert.ToDateTime(result).ToString(a.gv.꼻꽕(), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = Convert.ToDateTime(result).ToString(a.gv.꽫꽱(), System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                else if (type == a.gv.꽾꼝())
                {
                    if (normalize || escape)
                    {
                        result = result.Replace(a.gv.꼻꼝(), a.gv.꽵()).ToUpperInvariant();
                    }
                }
                else if (type == a.gv.꽾꽶())
                {
                    if (escape)
                    {
                        result = result.Replace(a.gv.꽎(), a.gv.꼻꽊());
                    }
                }
                else if (type == a.gv.꽾꽊())
                {
                    if (field.TipoColuna() == 2)
                    {
                        // Convert.ToBoolean accepts only True or False text. True becomes true,
                        // and any other text throws FormatException.
                        result = Convert.ToBoolean(result).ToString().ToLower();
                    }
                }

                if (escape)
                {
                    result = EscapeSpecialCharacters(result);
                }
            }

            return result;
        }

        /// <summary>
        /// Puts the document's values into the query's ":name" placeholders, single quotes doubled
        /// (the agent's ControleXml.AjustarJsonBloco, 058). Longer names go first, so a name that
        /// is the prefix of another does not replace part of the longer placeholder.
        /// </summary>
        protected string AjustarJsonBloco(JObject document, string query)
        {
            foreach (KeyValuePair<string, JToken> campo in document.OrderByDescending<KeyValuePair<string, JToken>, int>(x => x.Key.Length))
            {
                // For a string JValue, ToString() returns the bare text, so a'b becomes a''b. The
                // replacement also hits occurrences inside string literals.
                query = query.Replace(":" + campo.Key, campo.Value.ToString().Replace("'", "''"));
            }
            return query;
        }

        /// <summary>
        /// A value by its column type (ControleXml.formatarValor, 058): decimals with a dot, dates as
        /// MM/dd/yyyy; others unchanged.
        /// </summary>
        public string FormatarValor(string value, string typeName)
        {
            string result = value;
            if (!string.IsNullOrEmpty(result))
            {
                // The checks are case-sensitive, so typeName must already be lower-case. For
                // example, 12,5 with type system.decimal becomes 12.5.
                if (typeName.Contains("decimal"))
                {
                    result = result.Replace(",", ".");
                }
                if (typeName.Contains("date"))
                {
                    result = Convert.ToDateTime(result).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return result;
        }

        /// <summary>
        /// The last step of one value: characters outside letters, digits, the accented letters
        /// and the usual punctuation are removed (ControleXml.retiraCaracteresEspeciais, 058).
        /// </summary>
        protected virtual string RetirarCaracteresEspeciais(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // The range " -_" covers every ASCII character from space to underscore, so capital
            // letters and signs such as < > ? [ ] ^ are kept. What gets removed is mainly
            // non-whitespace control characters and unlisted non-ASCII characters. For example,
            // Ação™ becomes Ação.
            return new System.Text.RegularExpressions.Regex(@"(?i)[^0-9a-záéíóúàèìòùâêîôûãõü!@#$§%&*¹²³ºª°(),.:;/ -_+=£¢¬{|}~`´'ç\s\""]").Replace(value, string.Empty);
        }

        /// <summary>
        /// The replacements run left to right, each on the previous result, so later pairs also see
        /// text that earlier pairs produced.
        /// </summary>
        private string EscapeSpecialCharacters(string text)
        {
            return text.Replace(a.gv.꽇꽾(), a.gv.꽾꽲()).Replace(a.gv.꾈꼳(), a.gv.꽾꾇()).Replace(a.gv.꼨꽻(), a.gv.꽾꽴()).Replace(a.gv.꽛(), a.gv.꽾꾕()).Replace(a.gv.꽂(), a.gv.꽾꽬());
        }
    }
}
