/*
 * Joins two parts, upper-cased, with an underscore: ("login", "submit") gives "LOGIN_SUBMIT". A
 * null part throws.
 */
namespace Dominio.Observability.ApplicationCore.DomainModel.Extensions
{
    public static class SpanNameUtils
    {
        public static string FormatSpanName(string journey, string action)
        {
            return $"{journey.ToUpperInvariant()}_{action.ToUpperInvariant()}";
        }
    }
}
