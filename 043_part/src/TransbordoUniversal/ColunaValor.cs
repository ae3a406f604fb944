/*
 * Holds one column name and its value for JSON, serialized by Newtonsoft.Json under the keys
 * "coluna" and "valor"; the value is typed Object, so any JSON value or null fits.
 */
using System;
using Newtonsoft.Json;

namespace TransbordoUniversal
{
    public class ColunaValor
    {
        private string coluna;
        /// <summary>
        /// Nome da coluna
        /// </summary>
        [JsonProperty("coluna")]
        public string Coluna
        {
            get { return coluna; }
            set { coluna = value; }
        }

        private Object valor;

        [JsonProperty("valor")]
        public Object Valor
        {
            get { return valor; }
            set { valor = value; }
        }
    }
}
