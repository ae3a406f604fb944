using System.Net;
using atendimento;

namespace 꽀
{
    /// <summary>
    /// REST request of the service: the window's RequisicaoRESTFul (058), which does the sending
    /// and the file uploads, with the service's accessors. The method type EMethod is the one
    /// RequisicaoRESTFul declares.
    /// </summary>
    public class RequisicaoRestServico : RequisicaoRESTFul
    {
        public RequisicaoRestServico(string endereco)
            : base(endereco)
        {
        }

        public RequisicaoRestServico(string endereco, EMethod metodo)
            : base(endereco, metodo)
        {
        }

        /// <summary>The address the request goes to.</summary>
        public string 꽀()
        {
            return this.EndPoint;
        }

        public void 꽀(EMethod metodo)
        {
            this.Method = metodo;
        }

        /// <summary>Adds a header.</summary>
        public void 꼻(string nome, string valor)
        {
            this.addHeader(nome, valor);
        }

        /// <summary>The body sent with POST and PUT.</summary>
        public void 꼻(string corpo)
        {
            this.PostData = corpo;
        }

        /// <summary>The encoding of the body (a name such as utf-8).</summary>
        public void 꼨(string codificacao)
        {
            this.EncodingPost = codificacao;
        }

        public string 꼨()
        {
            return this.EncodingPost;
        }

        public void 꽫(string tipoConteudo)
        {
            this.ContentType = tipoConteudo;
        }

        public void 꽒(string aceita)
        {
            this.Accept = aceita;
        }

        public void 꾈(string agente)
        {
            this.UserAgent = agente;
        }

        /// <summary>The separator put between the address and its parameters ("?" or "/").</summary>
        public void 꽷(string separador)
        {
            this.SeparadorParametros = separador;
        }

        public WebHeaderCollection 꾈()
        {
            return this.Headers;
        }

        /// <summary>Sends the request, with the parameters appended to the address.</summary>
        public RespostaRestServico 꽋(string parametros)
        {
            return new RespostaRestServico(this.ExecutaRequisicao(parametros));
        }

        /// <summary>Uploads a file, with its content header, parameters, field headers and method.</summary>
        public RespostaRestServico 꽀(string arquivo, string cabecalhoConteudo, string parametros, string cabecalhosCampos, string metodo)
        {
            return new RespostaRestServico(this.uploadArquivoHeaderConteudo(arquivo, cabecalhoConteudo, parametros, cabecalhosCampos, metodo));
        }

        /// <summary>The value of a property of a JSON text.</summary>
        public static string 꽀(string json, string propriedade)
        {
            return getValorJSON(json, propriedade);
        }

        /// <summary>The value at a path of a JSON text.</summary>
        public static string 꽫(string json, string caminho)
        {
            return getValorJSONByPath(json, caminho);
        }
    }
}
