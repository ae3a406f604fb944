using System.Net;
using atendimento.Transmissao.Banking.Request;

namespace 꽷
{
    /// <summary>
    /// Builds one REST request of an account piece by piece (address, path, body, method, headers,
    /// content type, accepted type, encoding, user agent) and sends it with the account's token.
    /// </summary>
    public class ConstrutorRequisicaoRest
    {
        private readonly ContaIntegracao conta;
        private string caminho;
        private string corpo;
        private string endereco;
        private string aceita;
        private string codificacao;
        private string tipoConteudo;
        private string agente;
        private Method metodo;
        private WebHeaderCollection cabecalhos;

        public ConstrutorRequisicaoRest(ContaIntegracao conta)
        {
            this.conta = conta;
        }

        public void 꽀(string caminho) => this.caminho = caminho;

        public void 꽫(string corpo) => this.corpo = corpo;

        public void 꼻(string endereco) => this.endereco = endereco;

        public void 꼨(string aceita) => this.aceita = aceita;

        public void 꽒(string codificacao) => this.codificacao = codificacao;

        public void 꾈(string tipoConteudo) => this.tipoConteudo = tipoConteudo;

        public void 꽷(string agente) => this.agente = agente;

        public void 꽀(Method metodo) => this.metodo = metodo;

        public void 꽀(WebHeaderCollection cabecalhos) => this.cabecalhos = cabecalhos;

        /// <summary>
        /// Sends the request; the result succeeds once a response came back and carries it.
        /// </summary>
        public global::꽀.ResultadoOperacao 꾐()
        {
            global::꽀.RequisicaoRestServico pedido = new global::꽀.RequisicaoRestServico(this.endereco + this.caminho, (global::꽀.RequisicaoRestServico.EMethod)this.metodo);
            pedido.SetContentType(this.tipoConteudo);
            pedido.SetAccept(this.aceita);
            pedido.SetEncodingPost(this.codificacao);
            pedido.SetUserAgent(this.agente);
            if (this.cabecalhos != null)
            {
                pedido.GetHeaders().Add(this.cabecalhos);
            }
            if (!string.IsNullOrEmpty(this.corpo))
            {
                pedido.SetPostData(this.corpo);
            }

            global::꽀.RespostaRestServico resposta = pedido.Enviar(string.Empty);
            global::꽀.ResultadoOperacao retorno = new global::꽀.ResultadoOperacao(true);
            retorno.DefinirDados((object)resposta);
            retorno.DefinirCodigo((long)resposta.GetStatusCode());
            return retorno;
        }
    }
}
