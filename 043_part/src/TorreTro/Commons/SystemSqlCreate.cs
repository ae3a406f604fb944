using System.Linq;

namespace TorreTro.Commons
{
    /// <summary>
    /// Builds the query of a routine's table in the office database (its configured columns), for
    /// the configuration it is given (DataConfig).
    /// </summary>
    public class SystemSqlCreate
    {
        public GeneralConfig DataConfig { get; set; }

        public string SelectSql()
        {
            RoutineConfig config = this.DataConfig.Instance();
            return "SELECT " + string.Join(", ", config.Columns.Select(c => c.Name())) + " FROM " + config.Name;
        }
    }
}
