using atendimento.Transmissao.Banking.Request;

namespace 꽋
{
    /// <summary>
    /// Written from its callers (ServicoIntegracaoBancaria, ProcessadorIntegracaoBancaria,
    /// newStructerFiles.cs): the banking API client of the banking integration worker, an
    /// integrations' API client (꽇.AtendimentoOnvioMethods) that is given its job (꽀(ControleDestino), from 꽫.ClienteRestIntegracaoBase) and sends a
    /// banking request (꽀(RequisicaoBancaria)) with the account's token, keeping the result for 꽿().
    /// </summary>
    public class ClienteIntegracaoBancaria : 꽇.AtendimentoOnvioMethods
    {
        private global::꽀.ResultadoOperacao ultimoRetorno;

        public void 꽀(global::꽷.RequisicaoBancaria requisicao)
        {
            global::꽀.RequisicaoRestServico.EMethod metodo;
            switch (requisicao.Metodo)
            {
                case Method.GET: metodo = global::꽀.RequisicaoRestServico.EMethod.GET; break;
                case Method.PUT: metodo = global::꽀.RequisicaoRestServico.EMethod.PUT; break;
                case Method.DELETE: metodo = global::꽀.RequisicaoRestServico.EMethod.DELETE; break;
                default: metodo = global::꽀.RequisicaoRestServico.EMethod.POST; break;
            }
            this.ultimoRetorno = this.RealizarRequisicao(requisicao.Endereco, requisicao.Corpo, metodo, true);
        }

        /// <summary>The result of the last request sent (null before the first).</summary>
        public global::꽀.ResultadoOperacao 꽿()
        {
            return this.ultimoRetorno;
        }
    }
}
