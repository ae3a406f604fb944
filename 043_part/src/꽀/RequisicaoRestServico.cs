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
        public string GetEndPoint()
        {
            return this.EndPoint;
        }

        public void SetMethod(EMethod metodo)
        {
            this.Method = metodo;
        }

        /// <summary>Adds a header.</summary>
        public void AdicionarCabecalho(string nome, string valor)
        {
            this.addHeader(nome, valor);
        }

        /// <summary>The body sent with POST and PUT.</summary>
        public void SetPostData(string corpo)
        {
            this.PostData = corpo;
        }

        /// <summary>The encoding of the body (a name such as utf-8).</summary>
        public void SetEncodingPost(string codificacao)
        {
            this.EncodingPost = codificacao;
        }

        public string GetEncodingPost()
        {
            return this.EncodingPost;
        }

        public void SetContentType(string tipoConteudo)
        {
            this.ContentType = tipoConteudo;
        }

        public void SetAccept(string aceita)
        {
            this.Accept = aceita;
        }

        public void SetUserAgent(string agente)
        {
            this.UserAgent = agente;
        }

        /// <summary>The separator put between the address and its parameters ("?" or "/").</summary>
        public void SetSeparadorParametros(string separador)
        {
            this.SeparadorParametros = separador;
        }

        public WebHeaderCollection GetHeaders()
        {
            return this.Headers;
        }

        /// <summary>Sends the request, with the parameters appended to the address.</summary>
        public RespostaRestServico Enviar(string parametros)
        {
            return new RespostaRestServico(this.ExecutaRequisicao(parametros));
        }

        /// <summary>Uploads a file, with its content header, parameters, field headers and method.</summary>
        public RespostaRestServico EnviarArquivo(string arquivo, string cabecalhoConteudo, string parametros, string cabecalhosCampos, string metodo)
        {
            return new RespostaRestServico(this.uploadArquivoHeaderConteudo(arquivo, cabecalhoConteudo, parametros, cabecalhosCampos, metodo));
        }

        /// <summary>The value of a property of a JSON text.</summary>
        public static string ValorJson(string json, string propriedade)
        {
            return getValorJSON(json, propriedade);
        }

        /// <summary>The value at a path of a JSON text.</summary>
        public static string ValorJsonPorCaminho(string json, string caminho)
        {
            return getValorJSONByPath(json, caminho);
        }
    }
}
