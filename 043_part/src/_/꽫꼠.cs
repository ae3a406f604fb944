namespace 꽫
{
    /// <summary>
    /// Written from its callers: SQL texts, the static 꼦() (IntegrationSettings' select of the
    /// integration settings) and 꼺(), 꼥() (__.2.2.cs: the selects of an eSocial event's value and
    /// description). Hidden like the project's other SQL: reading one fails.
    /// </summary>
    public class 꽫꼠
    {
        public static string 꼦()
        {
            return Texto(0);
        }

        public string 꼺()
        {
            return Texto(1);
        }

        public string 꼥()
        {
            return Texto(2);
        }

        private static readonly string[] hc = new string[3];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꽫꼠).Assembly.GetManifestResourceStream("꽫.꽫꼠") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.꽫꼠: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.꽫꼠: a codificação do recurso não é conhecida.");
        }
    }
}
