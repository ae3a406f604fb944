namespace 꽋
{
    /// <summary>
    /// Written from its callers (TarefaLancamentosContabeis, RotaLancamentosContabeis): the Onvio
    /// API client of the accounting-entries worker, the integrations' API client (꽇.꽇꼷) that
    /// pages the entry files (꽀(address, body, method, authenticated), from 꽷.꽷꽞) and fetches
    /// one file by its id when it is registered (꽫(id), true when the fetch succeeded). The file
    /// resource is not known: it is hidden like the project's other URLs, so fetching fails there.
    /// </summary>
    public class 꽋꼦 : 꽇.꽇꼷
    {
        public bool 꽫(string arquivoId)
        {
            return this.꽀(Texto(0) + arquivoId, string.Empty, global::꽀.꽲.EMethod.GET, true).꽀();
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
            if (typeof(꽋꼦).Assembly.GetManifestResourceStream("꽋.꽋꼦") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽋.꽋꼦: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽋.꽋꼦: a codificação do recurso não é conhecida.");
        }
    }
}
