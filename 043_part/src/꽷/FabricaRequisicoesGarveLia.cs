namespace 꽷
{
    /// <summary>
    /// Written from its callers (MonitorServico, ProcessadorMonitorSindical.cs, SincronizadorEventosVendas.cs, BenefitManifestProcessor,
    /// PayrollEntryImporter, ProcessadorPedidoTransporte, ReprocessamentoBeneficios,
    /// STP_DominioPay): the factory of the GarveLia/BlueMoon requests. 꽀(base, path, method,
    /// authorization) gives the request (꽀.RequisicaoRestServico) for base + path with the authorization header when
    /// a token is given (as the REST clients send it, 꽫.ClienteRestIntegracaoBase); 꽀(base, path, method, body) gives
    /// it with the body. The callers then set the content type, body and parameters.
    /// </summary>
    public class FabricaRequisicoesGarveLia
    {
        public global::꽀.RequisicaoRestServico 꽀(string enderecoBase, string caminho, global::꽀.RequisicaoRestServico.EMethod metodo, global::꽫.ChaveAutorizacao autorizacao)
        {
            global::꽀.RequisicaoRestServico requisicao = new global::꽀.RequisicaoRestServico(enderecoBase + caminho, metodo);
            if (autorizacao != null)
            {
                requisicao.AdicionarCabecalho(a.gv.꽗꽖(), string.Format(a.gv.꽖꼘(), a.gv.꽖꼣(), autorizacao));
            }
            return requisicao;
        }

        public global::꽀.RequisicaoRestServico 꽀(string enderecoBase, string caminho, global::꽀.RequisicaoRestServico.EMethod metodo, string corpo)
        {
            global::꽀.RequisicaoRestServico requisicao = new global::꽀.RequisicaoRestServico(enderecoBase + caminho, metodo);
            if (!string.IsNullOrEmpty(corpo))
            {
                requisicao.SetPostData(corpo);
            }
            return requisicao;
        }
    }
}
