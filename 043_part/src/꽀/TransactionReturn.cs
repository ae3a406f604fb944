/*
 * Turns the rows of a query run over a Sybase ODBC connection into either a JSON object or XML
 * text, mapping each column to its configured node name through the table settings in the
 * DadosAcaoServico context. BuildJson collects all columns, may append a detail array from a
 * second, template-driven query via AddDetails, and then strips columns not marked for
 * transmission. BuildXml writes columns either as attributes on the table element or as escaped
 * child elements. The smaller Build*Xml methods produce fixed envelopes that share BuildAttributes
 * and BuildKeyAttribute. A connection and a context must be set through the setters before any
 * method that queries or reads table settings.
 */
namespace 꽀 {
    public class TransactionReturn {
        /// <summary>
        /// Connection through which every query of this class runs; GetDataTable, AddDetails and
        /// BuildKeyAttribute dereference it directly, so it must be set first.
        /// </summary>
        private ConexoesDBODBC.Sybase.MultiConexaoSybase connection;
        /// <summary>
        /// Action data supplying the table settings (Tabela), company code and send/receive
        /// sequence numbers used for node names and attributes; nearly every build method reads it.
        /// </summary>
        private DadosAcaoServico context;
        public ConexoesDBODBC.Sybase.MultiConexaoSybase GetConnection() => connection;
        public void SetConnection(ConexoesDBODBC.Sybase.MultiConexaoSybase value) => connection = value;
        public DadosAcaoServico GetContext() => context;
        public void SetContext(DadosAcaoServico value) => context = value;
        /// <summary>
        /// Wraps the query text in an ODBCManager with the table name from a.gv.꽇꽩() and returns
        /// the resulting DataTable, which the caller disposes, as BuildJson and BuildXml do with
        /// using.
        /// </summary>
        public System.Data.DataTable GetDataTable(string query)
        {
            ConexoesDBODBC.Util.ODBCManager manager = new ConexoesDBODBC.Util.ODBCManager()
            {
                CommandModel = query.ToString(),
                TableName = a.gv.꽇꽩()
            };
            return this.GetConnection().GetDataTable(manager, false);
        }
        /// <summary>
        /// Returns RecordNotFound for an empty result, Error if any step throws or AddDetails
        /// fails, and Success otherwise; json receives the serialized object only when the whole
        /// try block completes.
        /// </summary>
        public virtual atendimento.Enums.GeneralReturns BuildJson(
          string query,
          out string json,
          bool flag = false)
        {
            string columnName = a.gv.꽵();
            string value = a.gv.꽵();
            atendimento.Enums.GeneralReturns result = atendimento.Enums.GeneralReturns.Success;
            json = a.gv.꽵();
            Newtonsoft.Json.Linq.JObject values = new Newtonsoft.Json.Linq.JObject();
            try
            {
                using (System.Data.DataTable table = this.GetDataTable(query))
                {
                    // An empty result returns before AddDetails runs and before any JSON object is
                    // serialized.
                    if (table.Rows.Count <= 0)
                    {
                        result = atendimento.Enums.GeneralReturns.RecordNotFound;
                        json = a.gv.꽵();
                        return result;
                    }
                    // First pass adds every column of every row, keyed by the column's XML node
                    // name; JObject.Add throws when that name is already present, and the catch
                    // below turns that into Error.
                    foreach (System.Data.DataRow row in table.Rows)
                    {
                        foreach (System.Data.DataColumn column in table.Columns)
                        {
                            columnName = column.ToString();
                            value = row[columnName].ToString();
                            DadosColunaServico field = this.GetContext().Tabela().ColunaPorNome(columnName);
                            columnName = field.NomeNodeXml();
                            values.Add(columnName, (Newtonsoft.Json.Linq.JToken)value);
                        }
                    }
                    // AddDetails runs only for tables with a control field, and before the removal
                    // pass below, so its command template can still substitute columns that are
                    // later hidden from the output. If it fails, result becomes Error but the JSON
                    // text is still produced.
                    if (this.GetContext().Tabela().PossuiCampoControle() && this.AddDetails(values) != atendimento.Enums.GeneralReturns.Success)
                        result = atendimento.Enums.GeneralReturns.Error;
                    // Second pass deletes the properties of columns whose settings say not to
                    // transmit them; removing a name already gone returns false, so repeated rows
                    // cause no error here.
                    foreach (System.Data.DataRow row in table.Rows)
                    {
                        foreach (System.Data.DataColumn column in table.Columns)
                        {
                            columnName = column.ToString();
                            DadosColunaServico field = this.GetContext().Tabela().ColunaPorNome(columnName);
                            if (!field.TransmitirColuna())
                            {
                                columnName = field.NomeNodeXml();
                                values.Remove(columnName);
                            }
                        }
                    }
                }
                json = ((object)values).ToString();
            }
            catch
            {
                // Any exception, including one from the query itself, leaves json at its initial
                // value and yields Error.
                result = atendimento.Enums.GeneralReturns.Error;
            }
            return result;
        }

        /// <summary>
        /// Replaces each placeholder, made of the prefix a.gv.꽇꼠() followed by a property name,
        /// with that property's text, doubling single quotes so "it's" becomes "it''s". Properties
        /// are applied in insertion order, so with names "id" and "id2" the "id" pass also rewrites
        /// the start of the longer placeholder.
        /// </summary>
        protected string ReplaceParameters(Newtonsoft.Json.Linq.JObject values, string command)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, Newtonsoft.Json.Linq.JToken> keyValuePair in values)
                command = command.Replace(a.gv.꽇꼠() + keyValuePair.Key.ToString(), ((object)keyValuePair.Value).ToString().Replace("'", "''"));
            return command;
        }

        protected virtual atendimento.Enums.GeneralReturns 
          AddDetails(Newtonsoft.Json.Linq.JObject values)
        {
            // Starts as Error and becomes Success only once the detail array has been attached to
            // values.
            atendimento.Enums.GeneralReturns result = atendimento.Enums.GeneralReturns.Error;
            string propertyName = a.gv.꽵();
            string text = a.gv.꽵();
            try
            {
                // The header query, filtered by the table's TagIdXml, yields the name of the JSON
                // property to add and the command template for the detail query.
                ConexoesDBODBC.Util.ODBCManager headerManager = new ConexoesDBODBC.Util.ODBCManager()
                {
                    CommandModel = a.gv.꽇꽍().ToString(),
                    TableName = a.gv.꽇꽩()
                };
                headerManager.AddArgumentsValue(a.gv.꽇꼴(), (object)this.GetContext().Tabela().TagIdXml());
                using (System.Data.DataTable header = this.GetConnection().GetDataTable(headerManager, false))
                {
                    // Only the first header row is used; with no rows the indexer throws and the
                    // method returns Error.
                    System.Data.DataRow headerRow = header.Rows[0];
                    propertyName = headerRow[a.gv.꽇꽗()].ToString();
                    // The template is filled from the master-row values before it is run.
                    text = this.ReplaceParameters(values, headerRow[a.gv.꽇꽮()].ToString());
                    ConexoesDBODBC.Util.ODBCManager detailManager = new ConexoesDBODBC.Util.ODBCManager()
                    {
                        CommandModel = text.ToString(),
                        TableName = a.gv.꽇꽩()
                    };
                    using (System.Data.DataTable details = this.GetConnection().GetDataTable(detailManager, false))
                    {
                        // Each detail row becomes an object mapping column name to formatted text;
                        // a detail query with no rows still adds an empty array and returns
                        // Success.
                        Newtonsoft.Json.Linq.JArray items = new Newtonsoft.Json.Linq.JArray();
                        Newtonsoft.Json.Linq.JProperty property = new Newtonsoft.Json.Linq.JProperty(propertyName, (object)items);
                        foreach (System.Data.DataRow row in details.Rows)
                        {
                            Newtonsoft.Json.Linq.JObject item = new Newtonsoft.Json.Linq.JObject();
                            foreach (System.Data.DataColumn column in details.Columns)
                            {
                                text = row[column].ToString();
                                text = this.FormatValue(text, column.DataType.ToString().ToLower());
                                item.Add(column.ToString(), (Newtonsoft.Json.Linq.JToken)text);
                            }
                            items.Add((Newtonsoft.Json.Linq.JToken)item);
                        }
                        ((Newtonsoft.Json.Linq.JContainer)values).Add((object)property);
                        result = atendimento.Enums.GeneralReturns.Success;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The exception message is shown in a message box before Error is returned.
                System.Windows.Forms.MessageBox.Show(ex.Message ?? a.gv.꽵());
                result = atendimento.Enums.GeneralReturns.Error;
            }
            return result;
        }

        /// <summary>
        /// Returns HasRows or NoRows; even with no rows, xml holds the complete envelope with the
        /// opening and closing table element.
        /// </summary>
        public virtual atendimento.Enums.BuildXMLResult 
          BuildXml(string query, out string xml)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            atendimento.Enums.BuildXMLResult result;
            string columnName = a.gv.꽵();
            string value = a.gv.꽵();
            long rowCount = 0;
            bool attributeOpen = false;
            builder.Append(a.gv.꽇꽣());
            builder.Append(a.gv.꽇꽃());
            // The table element is opened with its name and BuildAttributes and left open, so
            // attribute columns can be appended to it.
            builder.Append(a.gv.꽇꽦() + this.GetContext().Tabela().NomeElementoXml() + a.gv.꼻꾕() + this.BuildAttributes());
            // When no column is an XML attribute, a.gv.꽂() is appended at once; otherwise the
            // opening tag is ended by the first element column or after the loop.
            if (this.GetContext().Tabela().Colunas.FindAll(field => field.AtributoXml()).Count == 0)
                builder.Append(a.gv.꽂());
            using (System.Data.DataTable table = this.GetDataTable(query))
            {
                foreach (System.Data.DataRow row in table.Rows)
                {
                    foreach (System.Data.DataColumn column in table.Columns)
                    {
                        columnName = column.ToString();
                        // Columns whose type name contains a.gv.꽇꽎() are read as byte arrays and
                        // decoded as ASCII, where each byte above 127 becomes '?'.
                        if (column.DataType.ToString().Contains(a.gv.꽇꽎()))
                        {
                            byte[] bytes = (byte[])row[columnName];
                            value = System.Text.Encoding.ASCII.GetString(bytes);
                        }
                        else
                            value = row[columnName].ToString();
                        value = this.FormatValue(value, column.DataType.ToString().ToLower());
                        DadosColunaServico field = this.GetContext().Tabela().ColunaPorNome(columnName);
                        columnName = field.NomeNodeXml();
                        // Base64 coding is applied after FormatValue, so it encodes the formatted
                        // text.
                        if (field.ColunaBase64())
                            value = CodificadorSenha.EncodeBase64(value);
                        // Attribute columns extend the open tag and set attributeOpen; the next
                        // element column first appends a.gv.꽇꽼() to end the tag.
                        if (field.AtributoXml())
                        {
                            builder.Append(a.gv.꼻꾕() + columnName + a.gv.꾈꼯() + value + a.gv.꾈꼳());
                            attributeOpen = true;
                        }
                        else
                        {
                            if (attributeOpen)
                            {
                                builder.Append(a.gv.꽇꽼());
                                attributeOpen = false;
                            }
                            // The regex cleanup runs before escaping, so it sees the raw text and
                            // cannot strip what EscapeXml inserts.
                            value = this.RemoveInvalidCharacters(value);
                            value = this.EscapeXml(value);
                            builder.Append(a.gv.꽇꽵() + columnName + a.gv.꽇꼹() + value + a.gv.꽇꼺() + columnName + a.gv.꽇꽼());
                        }
                    }
                    // Counts rows, not columns; a zero count selects NoRows.
                    ++rowCount;
                }
            }
            // Ends the opening tag when the last column written was an attribute.
            if (attributeOpen)
                builder.Append(a.gv.꽇꽼());
            builder.Append(a.gv.꽇꼥() + this.GetContext().Tabela().NomeElementoXml() + a.gv.꽇꽼());
            builder.Append(a.gv.꽇꼦());
            xml = builder.ToString();
            result = rowCount <= 0L ? atendimento.Enums.BuildXMLResult.NoRows : atendimento.Enums.BuildXMLResult.HasRows;
            return result;
        }

        /// <summary>
        /// Null or empty input is returned unchanged; callers pass the lowercased type name. Types
        /// containing a.gv.꽇꽆() get a.gv.꽎() replaced by a.gv.꼻꽊(); types containing a.gv.꾈꽡() are
        /// parsed with Convert.ToDateTime under the current culture and rewritten with format
        /// a.gv.꾈꼡() in the invariant culture, throwing FormatException for non-date text. The
        /// checks are independent, so a type matching both gets both steps in order.
        /// </summary>
        public string FormatValue(string value, string typeName)
        {
            string str = value;
            if (!string.IsNullOrEmpty(str))
            {
                if (typeName.Contains(a.gv.꽇꽆()))
                    str = str.Replace(a.gv.꽎(), a.gv.꼻꽊());
                if (typeName.Contains(a.gv.꾈꽡()))
                    str = System.Convert.ToDateTime(str).ToString(a.gv.꾈꼡(), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
            }
            return str;
        }

        /// <summary>
        /// Places the id between fixed markup pieces around the element name and BuildAttributes;
        /// no query is run.
        /// </summary>
        public string BuildIdXml(long id)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(a.gv.꽇꽏());
            builder.Append(a.gv.꽇꾑());
            builder.Append(a.gv.꽇꼱() + this.GetContext().Tabela().NomeElementoXml() + a.gv.꽇꾊() + id.ToString() + a.gv.꽇꽟() + this.BuildAttributes() + a.gv.꽇꽌() + this.GetContext().Tabela().NomeElementoXml() + a.gv.꽂());
            builder.Append(a.gv.꽇꼫());
            return builder.ToString();
        }

        /// <summary>
        /// Inserts value, the key attribute and the shared attributes into fixed markup;
        /// BuildKeyAttribute runs a database query on each call when the company code is positive.
        /// </summary>
        public string BuildValueXml(string value)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(a.gv.꽇꽤());
            builder.Append(a.gv.꽇꾂());
            builder.Append(a.gv.꽇꽖() + this.GetContext().Tabela().NomeElementoXml() + a.gv.꼻꾕() + value + a.gv.꼻꾕() + this.BuildKeyAttribute() + a.gv.꼻꾕() + this.BuildAttributes() + a.gv.꽇꾔() + this.GetContext().Tabela().NomeElementoXml() + a.gv.꽇꽢());
            builder.Append(a.gv.꽇꼫());
            return builder.ToString();
        }

        /// <summary>
        /// Same layout as BuildValueXml, differing only in the fixed strings around the element
        /// name.
        /// </summary>
        public string BuildAlternateValueXml(string value)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(a.gv.꽇꾋());
            builder.Append(a.gv.꽇꾂());
            builder.Append(a.gv.꽇꽐() + this.GetContext().Tabela().NomeElementoXml() + a.gv.꼻꾕() + value + a.gv.꼻꾕() + this.BuildKeyAttribute() + a.gv.꼻꾕() + this.BuildAttributes() + a.gv.꽇꼾() + this.GetContext().Tabela().NomeElementoXml() + a.gv.꽇꽢());
            builder.Append(a.gv.꽇꼫());
            return builder.ToString();
        }

        /// <summary>
        /// Calls DefinirFiltro with the table's FiltroConsulta first, so building any envelope
        /// resets the context's filter. Then joins eight values: download code, group and action
        /// type as ints, company code, order, send sequence, and the receive sequence, which
        /// appears twice.
        /// </summary>
        public string BuildAttributes()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            this.GetContext().DefinirFiltro(this.GetContext().Tabela().FiltroConsulta());
            builder.Append(a.gv.꽇꼩() + this.GetContext().Tabela().CodigoTabelaBaixar().ToString() + a.gv.꽇꼘() + ((int)this.GetContext().Tabela().Grupo()).ToString() + a.gv.꽇꼣() + this.GetContext().CodigoEmpresa().ToString() + a.gv.꽇꼮() + this.GetContext().SequencialRecebimento().ToString() + a.gv.꽇꾗() + this.GetContext().Tabela().Ordem().ToString() + a.gv.꽇꽯() + ((int)this.GetContext().TipoAcao()).ToString() + a.gv.꽇꽻() + this.GetContext().SequencialEnvio().ToString() + a.gv.꽇꽥() + this.GetContext().SequencialRecebimento().ToString() + a.gv.꽇꽟());
            return builder.ToString();
        }

        /// <summary>
        /// Envelope with the element name and attributes but no rows or key attribute.
        /// </summary>
        public string BuildEmptyXml()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(a.gv.꽇꽏());
            builder.Append(a.gv.꽇꽸());
            builder.Append(a.gv.꽛() + this.GetContext().Tabela().NomeElementoXml() + a.gv.꼻꾕() + this.BuildAttributes() + a.gv.꽇꽌() + this.GetContext().Tabela().NomeElementoXml() + a.gv.꽂());
            builder.Append(a.gv.꽇꼚());
            return builder.ToString();
        }

        /// <summary>
        /// Applies a fixed chain of 28 replacements in order; each Replace sees the output of the
        /// earlier ones, so reordering can change the result when a replacement contains a later
        /// search string.
        /// </summary>
        public string EscapeXml(string value) => value.Replace(a.gv.꽇꽹(), a.gv.꽇꽜()).Replace(a.gv.꽇꽾(), a.gv.꽇꾍()).Replace(a.gv.꽇꼳(), a.gv.꽇꼙()).Replace(a.gv.꽇꽡(), a.gv.꽇꽽()).Replace(a.gv.꽎(), a.gv.꽇꽘()).Replace(a.gv.꽇꼠(), a.gv.꽇꼝()).Replace(a.gv.꽇꽶(), a.gv.꽇꽊()).Replace(a.gv.꽇꽲(), a.gv.꽇꾇()).Replace(a.gv.꽇꽴(), a.gv.꽇꾕()).Replace(a.gv.꽇꽬(), a.gv.꽇꽕()).Replace(a.gv.꽛(), a.gv.꽇꼶()).Replace(a.gv.꽂(), a.gv.꽇꼟()).Replace(a.gv.꽇꾒(), a.gv.꽇꽞()).Replace(a.gv.꽷꽫(), a.gv.꽇꼧()).Replace(a.gv.꽇꽝(), a.gv.꽇꼜()).Replace(a.gv.꽇꽠(), a.gv.꽇꼽()).Replace(a.gv.꽷꾅(), a.gv.꽇꼡()).Replace(a.gv.꽇꼯(), a.gv.꽇꼿()).Replace(a.gv.꽇꽔(), a.gv.꽇꽉()).Replace(a.gv.꾈꼧(), a.gv.꽇꼷()).Replace(a.gv.꾈꽝(), a.gv.꽇꼼()).Replace(a.gv.꽇꽚(), a.gv.꽇꼪()).Replace(a.gv.꽇꽓(), a.gv.꽇꽨()).Replace(a.gv.꽇꽅(), a.gv.꽇꽧()).Replace(a.gv.꽇꾁(), a.gv.꽇꼭()).Replace(a.gv.꽇꼛(), a.gv.꽇꼸()).Replace(a.gv.꽇꾆(), a.gv.꽇꽁()).Replace(a.gv.꽇꽳(), a.gv.꽇꽛());

        /// <summary>
        /// Builds the regex from a.gv.꽇꽑() on every call and replaces each match with a.gv.꽵();
        /// virtual so subclasses can change the cleanup.
        /// </summary>
        public virtual string RemoveInvalidCharacters(string value)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(a.gv.꽇꽑());
            string input = value;
            string replacement = a.gv.꽵();
            return regex.Replace(input, replacement);
        }

        /// <summary>
        /// Looks up a key for the context's company and, when positive, formats it as an attribute
        /// named by that column's XML node name; otherwise returns a.gv.꽵().
        /// </summary>
        public string BuildKeyAttribute()
        {
            string attribute = a.gv.꽵();
            string name = a.gv.꽵();
            // A company code of zero or below skips the lookup entirely.
            if (this.GetContext().CodigoEmpresa() > 0L)
            {
                string command = a.gv.꽇꽂();
                ConexoesDBODBC.Util.ODBCManager manager = new ConexoesDBODBC.Util.ODBCManager()
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꽇꾄()
                };
                manager.AddArgumentsValue(a.gv.꽇꼬(), (object)this.GetContext().CodigoEmpresa());
                // The query itself runs outside the try, so its failures reach the caller; only
                // reading and parsing the result are guarded.
                using (System.Data.DataTable table = this.GetConnection().GetDataTable(manager, false))
                {
                    try
                    {
                        // int.Parse needs the text to fit an int; an empty table, missing column
                        // or non-numeric text throws and resets the attribute. Text "42" yields an
                        // attribute carrying 42, while "0" leaves the attribute at its initial
                        // value.
                        long key = int.Parse(table.Rows[0][a.gv.꽇꽭()].ToString());
                        if (key > 0L)
                        {
                            name = this.GetContext().Tabela().ColunaPorNome(a.gv.꽇꽭()).NomeNodeXml();
                            attribute = a.gv.꼻꾕() + name + a.gv.꾈꼯() + key.ToString() + a.gv.꾈꼳();
                        }
                    }
                    catch
                    {
                        attribute = a.gv.꽵();
                    }
                }
            }
            else
            {
                attribute = a.gv.꽵();
            }
            return attribute;
        }
    }
}
