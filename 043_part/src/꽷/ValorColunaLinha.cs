using System;
using System.Data;

namespace 꽷
{
    /// <summary>
    /// Written from its callers (EnvioContasPagarBancarias.cs): one column of a row, or the given default
    /// when the table has no such column or the value is null.
    /// </summary>
    public static class ValorColunaLinha
    {
        public static object 꽀(DataRow linha, string coluna, object padrao)
        {
            if (linha == null || !linha.Table.Columns.Contains(coluna))
            {
                return padrao;
            }
            object valor = linha[coluna];
            return valor == null || valor == DBNull.Value ? padrao : valor;
        }
    }
}
