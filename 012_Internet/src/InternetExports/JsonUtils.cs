/*
 * Reads values out of JSON text with Newtonsoft JToken. On failure, getValorJSON returns the
 * exception message, getValorJSONSemFormatacao returns the message plus the stack trace, and
 * getValorJSONByPath returns an empty string. For a top-level array, the first two methods read
 * the property from each element and put a tab after each value found.
 */
using Newtonsoft.Json.Linq;
using System;

namespace InternetExports {
    public static class JsonUtils {
        private static string SEPARADOR_NIVEIS_JSON_PATH = @"\";

        /// <summary>
        /// Example: [{"a":1},{"a":2}] with "a" gives "1\t2\t". Array elements must be objects, or
        /// the JObject cast throws and the message is returned. A string value comes back without
        /// quotes, and an object comes back indented.
        /// </summary>
        public static string getValorJSON(string asJson, string asPropriedade) {
            string retorno = "";
            try {
                JToken lToken = JToken.Parse(asJson);
                JToken lObject;
                if (lToken is JArray) {
                    retorno = "";
                    foreach (JObject item in JArray.Parse(asJson)) {
                        lObject = item[asPropriedade];
                        if (lObject !=null) {
                            retorno = retorno +lObject.ToString() + "\t";
                        }                        
                    }
                } else {
                    lObject = (JObject.Parse(asJson)[asPropriedade]);
                    if (lObject != null) {
                        retorno = lObject.ToString();
                    }
                }
            } catch (Exception e) {
                retorno = e.Message;
            }

            return retorno;
        }

        /// <summary>
        /// Same lookup as getValorJSON, but values are written as compact JSON, so a string comes
        /// back with its quotes, for example "\"x\"".
        /// </summary>
        public static string getValorJSONSemFormatacao(string asJson, string asPropriedade) {
            string retorno = "";
            try {
                if (JToken.Parse(asJson) is JArray) {
                    retorno = "";
                    foreach (JObject item in JArray.Parse(asJson)) {
                        JToken lToken = item[asPropriedade];
                        if (lToken != null) {
                            retorno = retorno + lToken.ToString(Newtonsoft.Json.Formatting.None) + "\t";
                        }
                    }
                } else {
                    JToken lToken = (JObject.Parse(asJson)[asPropriedade]);
                    if (lToken != null) {
                        retorno = lToken.ToString(Newtonsoft.Json.Formatting.None);
                    }
                }
            } catch (Exception e) {
                retorno = e.Message + e.StackTrace;
            }

            return retorno;
        }

        /// <summary>
        /// The path segments are separated by backslashes. When the current token is an array, a
        /// segment is its index, and the next segment is read as a property of that element in the
        /// same step. For example, "itens\0\nome" on {"itens":[{"nome":"x"}]} gives "x". A missing
        /// property or a bad index gives "".
        /// </summary>
        public static string getValorJSONByPath(string asJson, string asPath) {
            string retorno = "";
            int index = 0;
            try {
                string[] path = asPath.Split(new string[] { SEPARADOR_NIVEIS_JSON_PATH }, StringSplitOptions.RemoveEmptyEntries);

                JToken newToken = JToken.Parse(asJson);

                for (int i = 0; i < path.Length; i++) {
                    if (newToken == null) {
                        break;
                    }

                    if (newToken is JArray) {
                        index = i;
                        i++;
                        if (i < path.Length) {
                            newToken = ((JArray)newToken)[Convert.ToInt32(path[index])][path[i]];
                        } else {
                            newToken = ((JArray)newToken)[Convert.ToInt32(path[index])];
                        }
                    } else {
                        newToken = newToken[path[i]];
                    }
                }

                if (newToken != null) {
                    retorno = newToken.ToString();
                }
            } catch (Exception) {
                retorno = "";
            }

            return retorno;
        }
    }
}
