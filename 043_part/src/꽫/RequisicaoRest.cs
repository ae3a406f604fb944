using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (꼻/TorreTro.cs): one HTTP request to the management API, with
    /// headers given as "Name: value", the user access it carries and an optional byte body.
    /// Post sends it and returns the status and the answer's text (non-2xx answers come back as a
    /// result, not as an exception). The header the user access goes in is not known: it is
    /// not in the project, so a request with a user access fails there.
    /// </summary>
    public class RequisicaoRest
    {
        public enum EMethod { GET, POST, PUT, DELETE }

        private readonly string url;
        private readonly EMethod metodo;
        private readonly string acessoUsuario;
        private readonly List<KeyValuePair<string, string>> cabecalhos = new List<KeyValuePair<string, string>>();
        private byte[] corpoBinario;

        public RequisicaoRest(string url, EMethod metodo, string acessoUsuario)
        {
            this.url = url;
            this.metodo = metodo;
            this.acessoUsuario = acessoUsuario;
        }

        public RequisicaoRest AddHeader(string cabecalho)
        {
            int separador = cabecalho.IndexOf(':');
            if (separador > 0)
            {
                this.cabecalhos.Add(new KeyValuePair<string, string>(cabecalho.Substring(0, separador).Trim(), cabecalho.Substring(separador + 1).Trim()));
            }
            return this;
        }

        public RequisicaoRest WithByteArray(byte[] corpo)
        {
            this.corpoBinario = corpo;
            return this;
        }

        /// <summary>
        /// Sends the request (POST unless another method was asked) with the given text as the
        /// body; an empty text sends the byte body set by WithByteArray.
        /// </summary>
        public RespostaRest Post(string corpo)
        {
            HttpWebRequest requisicao = (HttpWebRequest)WebRequest.Create(this.url);
            requisicao.Method = this.metodo.ToString();
            foreach (KeyValuePair<string, string> cabecalho in this.cabecalhos)
            {
                if (string.Equals(cabecalho.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    requisicao.ContentType = cabecalho.Value;
                else
                    requisicao.Headers[cabecalho.Key] = cabecalho.Value;
            }
            if (this.acessoUsuario != null)
            {
                requisicao.Headers[Texto(0)] = this.acessoUsuario;
            }
            byte[] dados = string.IsNullOrEmpty(corpo) ? this.corpoBinario : Encoding.UTF8.GetBytes(corpo);
            if (dados != null && this.metodo != EMethod.GET)
            {
                requisicao.ContentLength = dados.Length;
                using (Stream saida = requisicao.GetRequestStream())
                {
                    saida.Write(dados, 0, dados.Length);
                }
            }
            HttpWebResponse resposta;
            try
            {
                resposta = (HttpWebResponse)requisicao.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                resposta = (HttpWebResponse)ex.Response;
            }
            using (resposta)
            using (StreamReader leitor = new StreamReader(resposta.GetResponseStream()))
            {
                return new RespostaRest(resposta.StatusCode, leitor.ReadToEnd());
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽫.RequisicaoRest: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
