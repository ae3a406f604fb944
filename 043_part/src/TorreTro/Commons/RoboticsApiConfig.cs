namespace TorreTro.Commons
{
    /// <summary>
    /// Names of the robotics API's answers (the element its authentication answer comes under),
    /// hidden like the project's other strings: the data resource is not part of the project, so
    /// reading an entry fails.
    /// </summary>
    public static class RoboticsApiConfig
    {
        public static string AuthenticationResponseName => hc[0] ?? hd(0, 0, 0);

        private static readonly string[] hc = new string[1];

        private static string hd(int index, int start, int length)
        {
            if (typeof(RoboticsApiConfig).Assembly.GetManifestResourceStream("TorreTro.Commons.RoboticsApiConfig") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos TorreTro.Commons.RoboticsApiConfig: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos TorreTro.Commons.RoboticsApiConfig: a codificação do recurso não é conhecida.");
        }
    }
}
