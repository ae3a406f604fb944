using System.Collections.Generic;
using System.Data;
using atendimento.Enums;
using Newtonsoft.Json;

namespace 꽋
{
    /// <summary>
    /// Written from its caller (꽇꾏.cs EnviarSocio): the JSON of a company partner, as
    /// TorreTro.Utilidades.MetodosContador is the accountant's. The partner model is not in the
    /// checkout, so 꽀(row, out json, option) writes the row's non-empty columns under their own
    /// names.
    /// </summary>
    public class MetodosSocio : MetodosBase
    {
        public GeneralReturns 꽀(DataRow linha, out string json, bool opcao = false)
        {
            Dictionary<string, object> campos = new Dictionary<string, object>();
            foreach (DataColumn coluna in linha.Table.Columns)
            {
                object valor = linha[coluna];
                if (valor != null && valor != System.DBNull.Value && valor.ToString().Length > 0)
                {
                    campos[coluna.ColumnName] = valor;
                }
            }
            json = JsonConvert.SerializeObject(campos);
            return GeneralReturns.Success;
        }
    }
}
