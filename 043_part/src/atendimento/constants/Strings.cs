namespace atendimento.constants
{
    /// <summary>
    /// The registry path parts, application name and log texts 꼻/TorreTro.cs reads as cnt.Strings.X
    /// (its `using cnt = atendimento.constants;`). Hidden like the project's other strings.
    /// </summary>
    public static class Strings
    {
        public static string APP_NAME_DORLEVEX => Texto(0);
        public static string Ambiente => Texto(1);
        public static string Atendimento => Texto(2);
        public static string ChaveMessenger => Texto(3);
        public static string Dominio => Texto(4);
        public static string LOG_ONVIO_ERRO_EXECUCAO => Texto(5);
        public static string LOG_ONVIO_MOTIVO => Texto(6);
        public static string TempoIntervaloAPI => Texto(7);
        public static string comum => Texto(8);

        private static readonly string[] hc = new string[9];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(Strings).Assembly.GetManifestResourceStream("atendimento.constants.Strings") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela atendimento.constants.Strings: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela atendimento.constants.Strings: a codificação do recurso não é conhecida.");
        }
    }
}
