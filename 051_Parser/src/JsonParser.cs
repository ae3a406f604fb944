/*
 * Converts between JSON text and Auditoria arrays with Newtonsoft.Json and swallows exceptions: a
 * parse failure gives null and a serialize failure gives an empty string.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Parser
{
    public class JsonParser
    {
        /// <summary>
        /// Status codes returned by InterfaceDLL.deserializeObject: 1 when parsing produced an
        /// array, -1 when it produced null.
        /// </summary>
        public static int POSSUI_DADOS = 1, SEM_DADOS = -1;

        public static Auditoria[] deserializeObject(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<Auditoria[]>(json);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public static string serializeObject(IList<Auditoria> auditoria)
        {
            try
            {
                return JsonConvert.SerializeObject(auditoria);
            }
            catch (Exception e)
            {
                return "";
            }
        }

    }
}
