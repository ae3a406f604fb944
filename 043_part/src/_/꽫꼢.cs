namespace 꽫
{
    /// <summary>
    /// Written from its caller (RotinaIntegracaoCte): sends one enriched CTe document (JSON) to the
    /// integration; true when the answer is 2xx. The address is hidden like the project's other
    /// URLs, so sending fails there.
    /// </summary>
    public class 꽫꼢
    {
        public bool 꽀(string documento)
        {
            global::꽀.꽲 requisicao = new global::꽀.꽲(Texto(0), global::꽀.꽲.EMethod.POST);
            requisicao.꽫("application/json");
            requisicao.꼻(documento);
            global::꽀.꽊 resposta = requisicao.꽋(string.Empty);
            int codigo = (int)resposta.꽀();
            return codigo >= 200 && codigo < 300;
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
            if (typeof(꽫꼢).Assembly.GetManifestResourceStream("꽫.꽫꼢") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.꽫꼢: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.꽫꼢: a codificação do recurso não é conhecida.");
        }
    }
}
