using System;
using Newtonsoft.Json;

namespace Parser
{
    public class ControleClausulas
    {
        /// <summary>
        /// Builds an AND-joined condition string from JSON such as {"clausula":[...]}. Any
        /// exception, including null input, yields an empty string.
        /// </summary>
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

                    if (Contador > 1)
                    {
                        Clausula += " and ";
                    }

                    // The object-typed value arrives as a JArray for JSON arrays. A one-element
                    // array is unwrapped so it renders as "col = value".
                    if (ClausulaInd.valor.GetType().FullName.ToLower().Contains("array"))
                    {
                        if ((ClausulaInd.valor as Newtonsoft.Json.Linq.JContainer).Count > 1)
                            bMultiplosValores = true;
                        else
                            ClausulaInd.valor = ((Newtonsoft.Json.Linq.JToken)(ClausulaInd.valor as Newtonsoft.Json.Linq.JContainer))[0];
                    }

                    if (bMultiplosValores)
                    {
                        // Brackets and CRLFs are stripped from the array text, so [1,2] becomes
                        // "col in( ... 1, 2 )" with the element separators kept.
                        Clausula += ClausulaInd.coluna + " in( " + ClausulaInd.valor.ToString().Replace("[", "").Replace("]", "").Replace("\r\n", "") + " )";
                    }
                    else
                    {
                        Clausula += ClausulaInd.coluna + " = " + ClausulaInd.valor;
                    }

                    Contador++;

                }
            }
            catch (Exception ex)
            {
                // Partial output is discarded, so callers never receive a half-built clause.
                Clausula = "";
            }


            return Clausula;
        }
    }
}
