/*
 * Contract returning table name and column list strings, with optional schema, aliases, types or a
 * DbProperty filter.
 */
using atendimento.Solbenor.Contabil.Database.Attributes;

namespace atendimento.Banking.Others
{
    public interface IObjectExtensions
    {
        string GetTableName(bool withSchema);
        string GetColumns(bool withAlias = false);
        /// <summary>
        /// A call with one bool argument binds to the single-parameter overload above, since C#
        /// prefers the candidate that needs no omitted default.
        /// </summary>
        string GetColumns(bool withAlias, bool withTypes = false);
        string GetColumns(DbProperty property, bool withAlias = false);
    }
}
