using System;

namespace 꽫
{
    /// <summary>
    /// Small helpers of the integrations' requests: the user agent they identify themselves with
    /// (hidden like the project's other strings), and an enum value read from its number.
    /// </summary>
    public static class 꽫꽈
    {
        public static string 꽀() => Texto(0);

        /// <summary>
        /// The member with that number, or null when the enum has none.
        /// </summary>
        public static T? 꽀<T>(int valor) where T : struct
        {
            if (Enum.IsDefined(typeof(T), valor))
            {
                return (T)Enum.ToObject(typeof(T), valor);
            }
            return null;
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
            if (typeof(꽫꽈).Assembly.GetManifestResourceStream("꽫.꽫꽈") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.꽫꽈: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.꽫꽈: a codificação do recurso não é conhecida.");
        }
    }
}
