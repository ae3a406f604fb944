namespace 꽋
{
    /// <summary>
    /// Written from its callers (TarefaLancamentosContabeis, RotaLancamentosContabeis): the Onvio
    /// API client of the accounting-entries worker, the integrations' API client (꽇.AtendimentoOnvioMethods) that
    /// pages the entry files (꽀(address, body, method, authenticated), from 꽷.RequisicaoOnvioServico) and fetches
    /// one file by its id when it is registered (꽫(id), true when the fetch succeeded). The file
    /// resource is not known: it is not in the project, so fetching fails there.
    /// </summary>
    public class ClienteOnvioLancamentosContabeis : 꽇.AtendimentoOnvioMethods
    {
        public bool 꽫(string arquivoId)
        {
            return this.RealizarRequisicao(Texto(0) + arquivoId, string.Empty, global::꽀.RequisicaoRestServico.EMethod.GET, true).Sucesso();
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽋.ClienteOnvioLancamentosContabeis: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
