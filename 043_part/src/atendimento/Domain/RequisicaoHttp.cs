using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace atendimento.Domain
{
    /// <summary>
    /// One HTTP request: URL, method, headers, content type and charset, and proxy. Executar sends it with the given body
    /// (none for an empty body) and gives back the answer whatever its status; only a request that
    /// gets no answer at all throws ExcecaoWeb.
    /// </summary>
    public class RequisicaoHttp
    {
        public enum EMethod { GET, POST, PUT, DELETE, PATCH }

        private readonly string url;
        private readonly EMethod metodo;
        private readonly List<KeyValuePair<string, string>> cabecalhos = new List<KeyValuePair<string, string>>();
        private IWebProxy proxy;
        private string charset;
        private string tipoConteudo;

        public RequisicaoHttp(string url, EMethod metodo)
        {
            this.url = url;
            this.metodo = metodo;
        }

        public void AdicionarCabecalho(string nome, string valor)
        {
            this.cabecalhos.Add(new KeyValuePair<string, string>(nome, valor));
        }

        /// <summary>The charset the body is encoded in (UTF-8 when none is set).</summary>
        public void DefinirCharset(string charset)
        {
            this.charset = charset;
        }

        public void DefinirTipoConteudo(string tipoConteudo)
        {
            this.tipoConteudo = tipoConteudo;
        }

        /// <summary>A null proxy keeps the default one.</summary>
        public void DefinirProxy(IWebProxy proxy)
        {
            this.proxy = proxy;
        }

        public RespostaHttp Executar(string corpo)
        {
            HttpWebRequest requisicao = (HttpWebRequest)WebRequest.Create(this.url);
            requisicao.Method = this.metodo.ToString();
            if (!string.IsNullOrEmpty(this.tipoConteudo))
            {
                requisicao.ContentType = string.IsNullOrEmpty(this.charset) ? this.tipoConteudo : this.tipoConteudo + "; charset=" + this.charset;
            }
            if (this.proxy != null)
            {
                requisicao.Proxy = this.proxy;
            }
            foreach (KeyValuePair<string, string> cabecalho in this.cabecalhos)
            {
                requisicao.Headers.Add(cabecalho.Key, cabecalho.Value);
            }

            try
            {
                if (!string.IsNullOrEmpty(corpo))
                {
                    Encoding codificacao = string.IsNullOrEmpty(this.charset) ? Encoding.UTF8 : Encoding.GetEncoding(this.charset);
                    byte[] dados = codificacao.GetBytes(corpo);
                    requisicao.ContentLength = dados.Length;
                    using (Stream saida = requisicao.GetRequestStream())
                    {
                        saida.Write(dados, 0, dados.Length);
                    }
                }

                using (HttpWebResponse resposta = (HttpWebResponse)requisicao.GetResponse())
                {
                    return Ler(resposta);
                }
            }
            catch (WebException excecao)
            {
                HttpWebResponse resposta = excecao.Response as HttpWebResponse;
                if (resposta == null)
                {
                    throw new ExcecaoWeb(excecao.Message, excecao);
                }
                using (resposta)
                {
                    return Ler(resposta);
                }
            }
        }

        private static RespostaHttp Ler(HttpWebResponse resposta)
        {
            using (StreamReader leitor = new StreamReader(resposta.GetResponseStream()))
            {
                return new RespostaHttp(resposta.StatusCode, resposta.StatusDescription, leitor.ReadToEnd());
            }
        }
    }
}
