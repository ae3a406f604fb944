namespace 꽫
{
    /// <summary>
    /// Written from its caller (RotinaIntegracaoCte): sends one enriched CTe document (JSON) to the
    /// integration; true when the answer is 2xx. The address is
    /// not in the project, so sending fails there.
    /// </summary>
    public class EnvioDocumentoCte
    {
        public bool 꽀(string documento)
        {
            global::꽀.RequisicaoRestServico requisicao = new global::꽀.RequisicaoRestServico(Texto(0), global::꽀.RequisicaoRestServico.EMethod.POST);
            requisicao.SetContentType("application/json");
            requisicao.SetPostData(documento);
            global::꽀.RespostaRestServico resposta = requisicao.Enviar(string.Empty);
            int codigo = (int)resposta.GetStatusCode();
            return codigo >= 200 && codigo < 300;
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽫.EnvioDocumentoCte: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
