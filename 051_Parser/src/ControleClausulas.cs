/*
 * Turns a JSON list of column/value conditions into the text of a SQL WHERE clause, with the
 * conditions joined by "and". Each column name must match a dotted-identifier pattern. Each value
 * becomes a literal through ValorSql, and an array of two or more values becomes an in list. Any
 * failure returns an empty string rather than a partial clause.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace Parser
{
    public class ControleClausulas
    {
        public static string getClausulaWhere(string asJson)
        {
            string Clausula = "";
            long Contador = 1;
            try
            {
                Boolean bMultiplosValores;
                ListaClausulas ClausulaObject = JsonConvert.DeserializeObject<ListaClausulas>(asJson);

                foreach (Clausula ClausulaInd in ClausulaObject.clausula)
                {
                    bMultiplosValores = false;

                    // Column names go into the SQL unquoted, so only word characters in
                    // dot-separated parts, such as t.id, pass; anything else throws and empties
                    // the result.
                    if (!Regex.IsMatch(ClausulaInd.coluna, @"^\w+(\.\w+)*\z"))
                        throw new FormatException("coluna " + ClausulaInd.coluna);

                    if (Contador > 1)
                    {
                        Clausula += " and ";
                    }

                    // A one-element array is unwrapped to its single value. An empty array throws
                    // on index 0, which also empties the whole clause.
                    if (ClausulaInd.valor.GetType().FullName.ToLower().Contains("array"))
                    {
                        if ((ClausulaInd.valor as Newtonsoft.Json.Linq.JContainer).Count > 1)
                            bMultiplosValores = true;
                        else
                            ClausulaInd.valor = ((Newtonsoft.Json.Linq.JToken)(ClausulaInd.valor as Newtonsoft.Json.Linq.JContainer))[0];
                    }

                    if (bMultiplosValores)
                    {
                        // Each element is rendered by ValorSql and then joined by stripping the
                        // JArray text of its brackets and line breaks; for example, ["a","b"]
                        // gives col in( 'a', 'b' ) apart from spacing.
                        Clausula += ClausulaInd.coluna + " in( " + new Newtonsoft.Json.Linq.JArray((ClausulaInd.valor as Newtonsoft.Json.Linq.JContainer).Select(v => new Newtonsoft.Json.Linq.JRaw(ValorSql(v)))).ToString().Replace("[", "").Replace("]", "").Replace("\r\n", "") + " )";
                    }
                    else
                    {
                        Clausula += ClausulaInd.coluna + " = " + ValorSql(ClausulaInd.valor);
                    }

                    Contador++;

                }
            }
            catch (Exception ex)
            {
                Clausula = "";
            }


            return Clausula;
        }

        // A number or a value already written as one SQL literal goes out as it is; any other
        // value goes out as a SQL literal, its single quotes doubled.
        private static string ValorSql(object valor)
        {
            string texto = Convert.ToString(valor, CultureInfo.InvariantCulture);
            if (Regex.IsMatch(texto, @"^(-?[0-9]+(\.[0-9]+)?|'([^']|'')*')\z"))
                return texto;
            return "'" + texto.Replace("'", "''") + "'";
        }
    }
}
