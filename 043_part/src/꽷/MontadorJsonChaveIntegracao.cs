using System.Data;
using atendimento.Enums;
using Newtonsoft.Json.Linq;

namespace 꽷
{
    /// <summary>
    /// Builds the JSON of an integration key (IntegrationKey, IntegrationKeyPI): the key's query
    /// filled with the values of the base row (in the token form the project's records fill
    /// commands with), read into JSON the way ControleXmlOnvioServico reads any query; for the HSP keys the record
    /// type goes along.
    /// </summary>
    public class MontadorJsonChaveIntegracao : ControleXmlOnvioServico
    {
        public GeneralReturns 꽀(string comando, out string json, string tipoRegistro, DataRow linha, bool normalizar)
        {
            GeneralReturns resultado = this.꽀(comando, out json, linha, normalizar);
            if (resultado == GeneralReturns.Success)
            {
                JObject documento = JObject.Parse(json);
                documento[Texto(0)] = tipoRegistro;
                json = documento.ToString();
            }
            return resultado;
        }

        public GeneralReturns 꽀(string comando, out string json, DataRow linha, bool normalizar)
        {
            foreach (DataColumn coluna in linha.Table.Columns)
            {
                comando = comando.Replace(string.Format(a.gv.꽾꽀(), coluna.ColumnName), linha[coluna].ToString());
            }
            return this.MontarJson(comando, out json, normalizar);
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.MontadorJsonChaveIntegracao: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
