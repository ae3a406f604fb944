using System;
using System.Globalization;

namespace Comum
{
    /// <summary>
    /// Conversions DocumentoDAO applies before it writes a document. Written from its caller: the
    /// date text is a Brazilian date (dd/MM/yyyy, with or without time) and throws when it is not
    /// one; the value goes to the database as invariant text; a key that is a number is also kept as
    /// a number, any other key gives null.
    /// </summary>
    public static class Conversor
    {
        private static readonly CultureInfo Brasil = new CultureInfo("pt-BR");

        public static DateTime ParaData(string data)
        {
            return DateTime.Parse(data, Brasil);
        }

        public static string ParaTexto(decimal valor)
        {
            return valor.ToString(CultureInfo.InvariantCulture);
        }

        public static decimal? ParaDecimal(string texto)
        {
            decimal numero;
            if (decimal.TryParse(texto, NumberStyles.Number, CultureInfo.InvariantCulture, out numero))
            {
                return numero;
            }
            return null;
        }
    }
}
