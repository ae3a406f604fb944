// Stand-in for the SQL generation of the package EntityFramework6.Npgsql (not served by the
// registry here): turns Entity Framework 6 command trees into PostgreSQL text for Npgsql. Each
// relational node becomes one SELECT over its input (nested as a derived table named after the
// node's variable); identifiers are quoted; every constant is sent as a parameter. Inserts,
// updates and deletes use RETURNING for the values the store generates. Joins, APPLY and stored
// procedures are not translated (NotSupportedException names the node).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;

namespace Npgsql
{
    internal class NpgsqlSqlGenerator
    {
        private readonly NpgsqlCommand command;
        // variables of a group binding name the same FROM item as its input variable
        private readonly Dictionary<string, string> aliases = new Dictionary<string, string>();

        public NpgsqlSqlGenerator(NpgsqlCommand command)
        {
            this.command = command;
        }

        public string Generate(DbCommandTree tree)
        {
            switch (tree)
            {
                case DbQueryCommandTree query:
                    return Relation(query.Query);
                case DbInsertCommandTree insert:
                    var sets = insert.SetClauses.Cast<DbSetClause>().ToList();
                    return $"INSERT INTO {Target(insert.Target)} "
                        + (sets.Count == 0 ? "DEFAULT VALUES" : $"({string.Join(", ", sets.Select(s => Quote(((DbPropertyExpression)s.Property).Property.Name)))}) VALUES ({string.Join(", ", sets.Select(s => Scalar(s.Value)))})")
                        + Returning(insert.Returning);
                case DbUpdateCommandTree update:
                    return $"UPDATE {Target(update.Target)} SET "
                        + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(s => Quote(((DbPropertyExpression)s.Property).Property.Name) + " = " + Scalar(s.Value)))
                        + Where(update.Predicate) + Returning(update.Returning);
                case DbDeleteCommandTree delete:
                    return $"DELETE FROM {Target(delete.Target)}" + Where(delete.Predicate);
                default:
                    throw new NotSupportedException(tree.GetType().Name);
            }
        }

        internal static NpgsqlParameter CreateParameter(string name, TypeUsage type, object value)
        {
            var parameter = new NpgsqlParameter(name, value ?? DBNull.Value);
            if (type.EdmType is PrimitiveType primitive)
            {
                switch (primitive.PrimitiveTypeKind)
                {
                    case PrimitiveTypeKind.Boolean: parameter.DbType = DbType.Boolean; break;
                    case PrimitiveTypeKind.Int16: parameter.DbType = DbType.Int16; break;
                    case PrimitiveTypeKind.Int32: parameter.DbType = DbType.Int32; break;
                    case PrimitiveTypeKind.Int64: parameter.DbType = DbType.Int64; break;
                    case PrimitiveTypeKind.Single: parameter.DbType = DbType.Single; break;
                    case PrimitiveTypeKind.Double: parameter.DbType = DbType.Double; break;
                    case PrimitiveTypeKind.Decimal: parameter.DbType = DbType.Decimal; break;
                    case PrimitiveTypeKind.String: parameter.DbType = DbType.String; break;
                    case PrimitiveTypeKind.DateTime: parameter.DbType = DbType.DateTime; break;
                    case PrimitiveTypeKind.DateTimeOffset: parameter.DbType = DbType.DateTimeOffset; break;
                    case PrimitiveTypeKind.Guid: parameter.DbType = DbType.Guid; break;
                    case PrimitiveTypeKind.Binary: parameter.DbType = DbType.Binary; break;
                }
            }
            return parameter;
        }

        private string Target(DbExpressionBinding target)
        {
            return Table(((DbScanExpression)target.Expression).Target) + " AS " + Quote(target.VariableName);
        }

        private string Where(DbExpression predicate)
        {
            return predicate == null ? "" : " WHERE " + Scalar(predicate);
        }

        private string Returning(DbExpression returning)
        {
            return returning == null ? "" : " RETURNING " + string.Join(", ", ((DbNewInstanceExpression)returning).Arguments.Select(Scalar));
        }

        private static string Table(EntitySetBase set)
        {
            string table = set.MetadataProperties.TryGetValue("Table", false, out MetadataProperty t) && t.Value != null ? (string)t.Value : set.Name;
            string schema = set.MetadataProperties.TryGetValue("Schema", false, out MetadataProperty s) && s.Value != null ? (string)s.Value : null;
            return (schema == null ? "" : Quote(schema) + ".") + Quote(table);
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private string From(DbExpressionBinding binding)
        {
            return From(binding.Expression, binding.VariableName);
        }

        private string From(DbExpression input, string variable)
        {
            string source = input is DbScanExpression scan ? Table(scan.Target) : "(" + Relation(input) + ")";
            return source + " AS " + Quote(variable);
        }

        private string OrderBy(IList<DbSortClause> keys)
        {
            return " ORDER BY " + string.Join(", ", keys.Select(k => Scalar(k.Expression) + (k.Ascending ? " ASC" : " DESC")));
        }

        /// <summary>A complete SELECT for a relational node.</summary>
        private string Relation(DbExpression e)
        {
            switch (e)
            {
                case DbScanExpression scan:
                    return "SELECT * FROM " + Table(scan.Target);
                case DbFilterExpression filter:
                    return $"SELECT * FROM {From(filter.Input)} WHERE {Scalar(filter.Predicate)}";
                case DbProjectExpression project:
                    return $"SELECT {Columns(project.Projection)} FROM {From(project.Input)}";
                case DbSortExpression sort:
                    return $"SELECT * FROM {From(sort.Input)}{OrderBy(sort.SortOrder)}";
                case DbSkipExpression skip:
                    return $"SELECT * FROM {From(skip.Input)}{OrderBy(skip.SortOrder)} OFFSET {Scalar(skip.Count)}";
                case DbLimitExpression limit:
                    return (limit.Argument is DbSortExpression || limit.Argument is DbSkipExpression
                        ? Relation(limit.Argument) : $"SELECT * FROM {From(limit.Argument, "Limit")}") + " LIMIT " + Scalar(limit.Limit);
                case DbDistinctExpression distinct:
                    return $"SELECT DISTINCT * FROM {From(distinct.Argument, "Distinct")}";
                case DbUnionAllExpression union:
                    return $"({Relation(union.Left)}) UNION ALL ({Relation(union.Right)})";
                case DbGroupByExpression group:
                    aliases[group.Input.GroupVariableName] = group.Input.VariableName;
                    var row = (RowType)((CollectionType)group.ResultType.EdmType).TypeUsage.EdmType;
                    var columns = group.Keys.Select(Scalar).Concat(group.Aggregates.Select(Aggregate))
                        .Select((c, i) => c + " AS " + Quote(row.Properties[i].Name));
                    return $"SELECT {string.Join(", ", columns)} FROM {From(group.Input.Expression, group.Input.VariableName)}"
                        + (group.Keys.Count == 0 ? "" : " GROUP BY " + string.Join(", ", group.Keys.Select(Scalar)));
                case DbNewInstanceExpression rows when rows.ResultType.EdmType is CollectionType:
                    return string.Join(" UNION ALL ", rows.Arguments.Select(r => "SELECT " + Columns(r)));
                default:
                    throw new NotSupportedException("Entity Framework expression " + e.ExpressionKind);
            }
        }

        private string Columns(DbExpression projection)
        {
            if (projection is DbNewInstanceExpression row && row.ResultType.EdmType is RowType type)
                return string.Join(", ", row.Arguments.Select((a, i) => Scalar(a) + " AS " + Quote(type.Properties[i].Name)));
            return Scalar(projection) + " AS \"C1\"";
        }

        private string Aggregate(DbAggregate aggregate)
        {
            var function = (DbFunctionAggregate)aggregate;
            string name = function.Function.Name.ToUpperInvariant();
            name = name == "BIGCOUNT" ? "COUNT" : name == "AVERAGE" ? "AVG" : name;
            return $"{name}({(function.Distinct ? "DISTINCT " : "")}{string.Join(", ", function.Arguments.Select(Scalar))})";
        }

        private string Scalar(DbExpression e)
        {
            switch (e)
            {
                case DbPropertyExpression property when property.Instance is DbVariableReferenceExpression variable:
                    return Quote(aliases.TryGetValue(variable.VariableName, out string alias) ? alias : variable.VariableName) + "." + Quote(property.Property.Name);
                case DbParameterReferenceExpression parameter:
                    return "@" + parameter.ParameterName;
                case DbConstantExpression constant:
                    object value = constant.Value is Enum ? Convert.ChangeType(constant.Value, Enum.GetUnderlyingType(constant.Value.GetType()), CultureInfo.InvariantCulture) : constant.Value;
                    NpgsqlParameter p = CreateParameter("c" + command.Parameters.Count, constant.ResultType, value);
                    command.Parameters.Add(p);
                    return "@" + p.ParameterName;
                case DbNullExpression _:
                    return "NULL";
                case DbComparisonExpression c:
                    string op = c.ExpressionKind == DbExpressionKind.Equals ? "=" : c.ExpressionKind == DbExpressionKind.NotEquals ? "<>"
                        : c.ExpressionKind == DbExpressionKind.LessThan ? "<" : c.ExpressionKind == DbExpressionKind.LessThanOrEquals ? "<="
                        : c.ExpressionKind == DbExpressionKind.GreaterThan ? ">" : ">=";
                    return $"({Scalar(c.Left)} {op} {Scalar(c.Right)})";
                case DbAndExpression and:
                    return $"({Scalar(and.Left)} AND {Scalar(and.Right)})";
                case DbOrExpression or:
                    return $"({Scalar(or.Left)} OR {Scalar(or.Right)})";
                case DbNotExpression not:
                    return $"(NOT {Scalar(not.Argument)})";
                case DbIsNullExpression isNull:
                    return $"({Scalar(isNull.Argument)} IS NULL)";
                case DbLikeExpression like:
                    return $"({Scalar(like.Argument)} LIKE {Scalar(like.Pattern)}" + (like.Escape is DbNullExpression ? ")" : $" ESCAPE {Scalar(like.Escape)})");
                case DbInExpression @in:
                    return $"({Scalar(@in.Item)} IN ({string.Join(", ", @in.List.Select(Scalar))}))";
                case DbArithmeticExpression a:
                    if (a.ExpressionKind == DbExpressionKind.UnaryMinus) return $"(-{Scalar(a.Arguments[0])})";
                    string arithmetic = a.ExpressionKind == DbExpressionKind.Plus ? "+" : a.ExpressionKind == DbExpressionKind.Minus ? "-"
                        : a.ExpressionKind == DbExpressionKind.Multiply ? "*" : a.ExpressionKind == DbExpressionKind.Divide ? "/" : "%";
                    return $"({Scalar(a.Arguments[0])} {arithmetic} {Scalar(a.Arguments[1])})";
                case DbCastExpression cast:
                    string type = cast.ResultType.EdmType.NamespaceName == "Edm"
                        ? NpgsqlProviderManifest.StoreTypeName(((PrimitiveType)cast.ResultType.EdmType).PrimitiveTypeKind) : cast.ResultType.EdmType.Name;
                    return $"CAST({Scalar(cast.Argument)} AS {type})";
                case DbCaseExpression c:
                    return "(CASE" + string.Concat(c.When.Select((w, i) => $" WHEN {Scalar(w)} THEN {Scalar(c.Then[i])}")) + $" ELSE {Scalar(c.Else)} END)";
                case DbIsEmptyExpression empty:
                    return $"(NOT EXISTS ({Relation(empty.Argument)}))";
                case DbElementExpression element:
                    return $"({Relation(element.Argument)})";
                case DbFunctionExpression function:
                    return Function(function);
                default:
                    throw new NotSupportedException("Entity Framework expression " + e.ExpressionKind);
            }
        }

        private string Function(DbFunctionExpression f)
        {
            List<string> args = f.Arguments.Select(Scalar).ToList();
            if (f.Function.NamespaceName != "Edm")
                return $"{f.Function.Name}({string.Join(", ", args)})";
            switch (f.Function.Name)
            {
                case "ToLower": return $"lower({args[0]})";
                case "ToUpper": return $"upper({args[0]})";
                case "Trim": return $"btrim({args[0]})";
                case "Length": return $"char_length({args[0]})";
                case "Concat": return $"({args[0]} || {args[1]})";
                case "IndexOf": return $"strpos({args[1]}, {args[0]})";
                case "StartsWith": return $"(strpos({args[0]}, {args[1]}) = 1)";
                case "Contains": return $"(strpos({args[0]}, {args[1]}) > 0)";
                case "CurrentDateTime": return "LOCALTIMESTAMP";
                default: throw new NotSupportedException("Entity Framework function Edm." + f.Function.Name);
            }
        }
    }
}
