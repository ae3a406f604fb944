using System.Data;
using atendimento.Enums;
using Newtonsoft.Json.Linq;

namespace 꽷
{
    /// <summary>
    /// Builds the JSON of an integration key (IntegrationKey, IntegrationKeyPI): the key's query
    /// filled with the values of the base row (in the token form the project's records fill
    /// commands with), read into JSON the way 꽷꼸 reads any query; for the HSP keys the record
    /// type goes along.
    /// </summary>
    public class 꽷꾆 : 꽷꼸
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
            return this.꽀(comando, out json, normalizar);
        }

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꽷꾆).Assembly.GetManifestResourceStream("꽷.꽷꾆") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽷.꽷꾆: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽷.꽷꾆: a codificação do recurso não é conhecida.");
        }
    }
}
