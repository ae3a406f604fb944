/*
 * Exposes DbSet's internal select and delete methods as public extension overloads, each taking a
 * raw SQL clause, a lambda predicate or nothing, where nothing means an empty clause and so no
 * WHERE. Lambda predicates become SQL text through GetDBWhereClause, which walks the expression
 * tree recursively and maps properties with ColumnAttribute to their column names.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace DatabaseIntegration
{
    public static class QueryExtensions
    {
        public static bool Delete<TDatatable>(this DbSet<TDatatable> source, Expression<Func<TDatatable, bool>> predicate)
        {
            // Inside this assembly the internal instance method DbSet.Delete(string) wins over an
            // extension with the same signature, so this call and the ones below reach DbSet
            // instead of looping back into an extension.
            return source.Delete(GetDBWhereClause(predicate.Body));
        }

        public static bool Delete<TDatatable>(this DbSet<TDatatable> source, string clause)
        {
            return source.Delete(clause);
        }

        public static bool Delete<TDatatable>(this DbSet<TDatatable> source)
        {
            return source.Delete("");
        }

        public static List<TDatatable> Get<TDatatable>(this DbSet<TDatatable> source, Expression<Func<TDatatable, bool>> predicate)
        {
            return source.SelectList(GetDBWhereClause(predicate.Body));
        }

        public static List<TDatatable> Get<TDatatable>(this DbSet<TDatatable> source, string clause)
        {
            return source.SelectList(clause);
        }

        public static TDatatable GetFirstOrDefault<TDatatable>(this DbSet<TDatatable> source, Expression<Func<TDatatable, bool>> predicate)
        {
            return source.SelectFirstOrDefault(GetDBWhereClause(predicate.Body));
        }
        public static TDatatable GetFirstOrDefault<TDatatable>(this DbSet<TDatatable> source, string clause)
        {
            return source.SelectFirstOrDefault(clause);
        }

        public static TDatatable GetFirstOrDefault<TDatatable>(this DbSet<TDatatable> source)
        {
            return source.SelectFirstOrDefault("");
        }
        public static List<TDatatable> Get<TDatatable>(this DbSet<TDatatable> source)
        {
            return source.SelectList("");
        }

        /// <summary>
        /// Traced for x =&gt; x.Id == 5 &amp;&amp; x.Name != null with columns id and name: AndAlso
        /// yields no element, so both sides recurse into (id='5') and (name IS NOT NULL), joined as
        /// ((id='5') AND (name IS NOT NULL)).
        /// </summary>
        static string GetDBWhereClause(Expression expression)
        {
            string element = "";
            string logicOperation = "";

            // Both lookups run first for every node, so a non-binary node reached here, such as a
            // bare bool property or a conversion, throws RuntimeBinderException.
            Expression exLeft = GetLeftExpression(expression);
            Expression exRight = GetRightExpression(expression);

            switch (expression.NodeType)
            {
                case ExpressionType.Equal:
                    logicOperation = "=";
                    break;

                case ExpressionType.AndAlso:
                    logicOperation = "AND";
                    break;

                case ExpressionType.OrElse:
                    logicOperation = "OR";
                    break;

                case ExpressionType.NotEqual:
                    logicOperation = "<>";
                    break;

                case ExpressionType.GreaterThan:
                    logicOperation = ">";
                    break;

                case ExpressionType.GreaterThanOrEqual:
                    logicOperation = ">=";
                    break;

                case ExpressionType.LessThan:
                    logicOperation = "<";
                    break;

                case ExpressionType.LessThanOrEqual:
                    logicOperation = "<=";
                    break;
            }

            MemberExpression propertyExpression = exLeft as MemberExpression;

            if (propertyExpression != null && propertyExpression.Member.IsDefined(typeof(System.ComponentModel.DataAnnotations.Schema.ColumnAttribute)))
            {
                var attrData = propertyExpression.Member.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>();
                // The {0} stays as a placeholder for the value branches below, e.g. (id='{0}') for
                // an Equal on column id.
                element = String.Format("({0}{1}'{2}')", attrData.Name, logicOperation, "{0}");
            }

            ConstantExpression valueExpression = exRight as ConstantExpression;
            // A null constant replaces the operator and quoted placeholder with IS NOT NULL for <>
            // and with IS NULL for every other operator.
            if (valueExpression != null)
                element = valueExpression.Value == null && element != "" ? element.Replace(logicOperation + "'{0}'", logicOperation == "<>" ? " IS NOT NULL" : " IS NULL") : string.Format(element, EscapeValue(valueExpression.Value));

            MemberExpression rightPropertyExpression = exRight as MemberExpression;
            if (rightPropertyExpression != null)
            {
                ConstantExpression constRight = rightPropertyExpression.Expression as ConstantExpression;
                // A captured variable arrives as a field access on a closure; compiling and
                // invoking it reads its value at the moment the query is built.
                var rValue = Expression.Lambda(rightPropertyExpression).Compile().DynamicInvoke();

                element = string.Format(element, EscapeValue(rValue));
            }

            // Still empty means neither side was a column compared with a value, so the node is
            // treated as compound and each side is translated on its own.
            if (string.IsNullOrEmpty(element))
            {

                var left = GetDBWhereClause(exLeft);
                var right = GetDBWhereClause(exRight);

                element = string.Format("({0} {1} {2})", left, logicOperation, right);
            }
            return element;
        }

        static string EscapeValue(object value)
        {
            // Convert.ToString uses the current culture, so 1.5 can become 1,5; single quotes are
            // doubled.
            return Convert.ToString(value).Replace("'", "''");
        }

        static Expression GetLeftExpression(Expression expression)
        {
            dynamic dy = expression as dynamic;
            return dy.Left;
        }

        static Expression GetRightExpression(Expression expression)
        {
            dynamic dy = expression as dynamic;
            return dy.Right;
        }
    }
}
