namespace 꽫
{
    /// <summary>
    /// Written from its callers: SQL texts, the static 꼦() (IntegrationSettings' select of the
    /// integration settings) and 꼺(), 꼥() (꽫꽍.cs: the selects of an eSocial event's value and
    /// description). Not in the project: reading one fails.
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

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽫.꽫꼠: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
