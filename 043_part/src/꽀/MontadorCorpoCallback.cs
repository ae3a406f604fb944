using System;
using System.Collections.Generic;
using System.Globalization;
using atendimento;
using atendimento.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꽀
{
    /// <summary>
    /// The callback body of a record from its clause (the key columns and values the action
    /// names): a JSON object of the columns and values, dates (dd/MM/yyyy) written as yyyy-MM-dd.
    /// </summary>
    public class MontadorCorpoCallback
    {
        /// <summary>
        /// Success with the body; RecordNotFound when the clause names no column; Error when the
        /// clause cannot be read.
        /// </summary>
        public GeneralReturns MontarCorpo(string clausula, out string retorno)
        {
            retorno = string.Empty;
            try
            {
                ListaClausulas lista = JsonConvert.DeserializeObject<ListaClausulas>(clausula);
                if (lista == null || lista.clausula == null || lista.clausula.Count == 0)
                {
                    return GeneralReturns.RecordNotFound;
                }

                Dictionary<string, object> corpo = new Dictionary<string, object>();
                foreach (Clausula item in lista.clausula)
                {
                    object valor = item.valor is JValue simples ? simples.Value : item.valor;
                    if (valor is string texto && DateTime.TryParseExact(texto, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime data))
                    {
                        valor = data.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }
                    corpo[item.coluna] = valor;
                }
                retorno = JsonConvert.SerializeObject(corpo);
                return GeneralReturns.Success;
            }
            catch (JsonException)
            {
                return GeneralReturns.Error;
            }
        }
    }
}
