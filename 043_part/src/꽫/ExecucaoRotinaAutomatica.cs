namespace 꽫
{
    /// <summary>
    /// Written from its caller (꼻/TorreTro.cs): builds the management API request for a base
    /// address and a path, with the user access the request sends.
    /// </summary>
    public class ExecucaoRotinaAutomatica
    {
        public RequisicaoRest CriarRequisicao(string enderecoBase, string caminho, RequisicaoRest.EMethod metodo, string acessoUsuario)
        {
            return new RequisicaoRest(enderecoBase + caminho, metodo, acessoUsuario);
        }
    }
}
