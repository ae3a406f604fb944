using System;
using ConexoesDBODBC.Sybase;

namespace 꼨
{
    /// <summary>
    /// Date correction of the controleAPI events (ProcessadorEventosControleApi): a date the API sent in UTC is taken to the
    /// local time the office's database works in; any other date is kept as it came. Written from
    /// that caller (it only keeps the result when the calendar day changed).
    /// </summary>
    public static class clsData
    {
        public static DateTime CorrigirData(DateTime data, MultiConexaoSybase conexao)
        {
            return data.Kind == DateTimeKind.Utc ? data.ToLocalTime() : data;
        }
    }
}
