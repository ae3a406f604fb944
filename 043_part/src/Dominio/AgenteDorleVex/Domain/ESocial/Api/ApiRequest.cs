namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// One request to the ingestion API. Executar sends Body with the given content type, accept
    /// and charset, plus the headers added (the authorization), and gives back the answer whatever
    /// its status; a non-2xx answer keeps its body as MensagemErro too. The parameters, when given,
    /// are appended to the URL as its query.
    /// </summary>
    internal class ApiRequest
    {
        public enum EMethod { GET, POST, PUT, DELETE, PATCH }

        private readonly string url;
        private readonly EMethod metodo;
        private readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> cabecalhos =
            new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();

        public ApiRequest(string url, EMethod metodo)
        {
            this.url = url;
            this.metodo = metodo;
        }

        public string ContentType { get; set; }

        public string Accept { get; set; }

        public string Body { get; set; }

        public string Charset { get; set; }

        public void AdicionarCabecalho(string nome, string valor)
        {
            this.cabecalhos.Add(new System.Collections.Generic.KeyValuePair<string, string>(nome, valor));
        }

        public ApiResposta Executar(string parametros)
        {
            string endereco = string.IsNullOrEmpty(parametros) ? this.url : this.url + (this.url.Contains("?") ? "&" : "?") + parametros;
            System.Net.HttpWebRequest requisicao = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(endereco);
            requisicao.Method = this.metodo.ToString();
            if (!string.IsNullOrEmpty(this.Accept))
            {
                requisicao.Accept = this.Accept;
            }
            foreach (System.Collections.Generic.KeyValuePair<string, string> cabecalho in this.cabecalhos)
            {
                requisicao.Headers.Add(cabecalho.Key, cabecalho.Value);
            }

            System.Text.Encoding codificacao = string.IsNullOrEmpty(this.Charset) ? System.Text.Encoding.UTF8 : System.Text.Encoding.GetEncoding(this.Charset);
            if (this.Body != null && this.metodo != EMethod.GET)
            {
                requisicao.ContentType = string.IsNullOrEmpty(this.Charset) ? this.ContentType : this.ContentType + "; charset=" + this.Charset;
                byte[] dados = codificacao.GetBytes(this.Body);
                requisicao.ContentLength = dados.Length;
                using (System.IO.Stream saida = requisicao.GetRequestStream())
                {
                    saida.Write(dados, 0, dados.Length);
                }
            }

            System.Net.HttpWebResponse resposta;
            try
            {
                resposta = (System.Net.HttpWebResponse)requisicao.GetResponse();
            }
            catch (System.Net.WebException ex)
            {
                resposta = ex.Response as System.Net.HttpWebResponse;
                if (resposta == null)
                {
                    throw;
                }
            }

            using (resposta)
            using (System.IO.StreamReader leitor = new System.IO.StreamReader(resposta.GetResponseStream(), codificacao))
            {
                string conteudo = leitor.ReadToEnd();
                bool sucesso = (int)resposta.StatusCode / 100 == 2;
                return new ApiResposta
                {
                    Status = resposta.StatusCode,
                    Conteudo = conteudo,
                    MensagemErro = sucesso ? null : conteudo
                };
            }
        }
    }
}
