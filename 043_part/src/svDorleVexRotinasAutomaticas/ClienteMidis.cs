namespace svDorleVexRotinasAutomaticas
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using atendimento.Transmissao.Banking;
    using atendimento.Transmissao.Banking.Request;

    /// <summary>
    /// The HTTP client of the banking partner (MIDIS): the address of production or of homologation
    /// (chosen when it is created; both in TextosMidis, not in the project) followed by the request's path; the
    /// content goes as JSON. An answer of any status comes back as a SalvarRetornoBanking (success
    /// for 2xx) with the ProcessResponseRetorno; no answer at all is a failure with the error text.
    /// </summary>
    public class ClienteMidis
    {
        private readonly bool producao;

        private readonly MensagensOrquestrador mensagens;

        public ClienteMidis(bool producao, MensagensOrquestrador mensagens)
        {
            this.producao = producao;
            this.mensagens = mensagens;
        }

        /// <summary>
        /// Posts the content to the path and keeps the body in retorno. The two flags are passed
        /// by the callers (ServicoMidis: true, false for both calls); their meaning is not in the
        /// checkout, so they change nothing here.
        /// </summary>
        public SalvarRetornoBanking EnviarRequisicao(string caminho, string conteudo, RetornoMidis retorno, bool primeiroIndicador, bool segundoIndicador)
        {
            SalvarRetornoBanking resultado = this.Enviar(caminho, conteudo, Method.POST);
            ProcessResponseRetorno resposta = resultado.Retorno as ProcessResponseRetorno;
            if (retorno != null && resposta != null)
            {
                retorno.Conteudo = resposta.Mensagem;
            }

            return resultado;
        }

        internal SalvarRetornoBanking Enviar(string caminho, string conteudo, Method metodo)
        {
            try
            {
                string endereco = (this.producao ? TextosMidis.EnderecoProducao() : TextosMidis.EnderecoHomologacao()) + caminho;
                HttpWebRequest requisicao = (HttpWebRequest)WebRequest.Create(endereco);
                requisicao.Method = metodo.ToString();
                requisicao.ContentType = "application/json";
                byte[] corpo = Encoding.UTF8.GetBytes(conteudo ?? string.Empty);
                using (Stream envio = requisicao.GetRequestStream())
                {
                    envio.Write(corpo, 0, corpo.Length);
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
                using (StreamReader leitor = new StreamReader(resposta.GetResponseStream(), Encoding.UTF8))
                {
                    return Resultado(resposta.StatusCode, leitor.ReadToEnd());
                }
            }
            catch (Exception ex)
            {
                this.mensagens.AdicionarLog(ex.Message, 1);
                return new SalvarRetornoBanking { Sucesso = false, Erro = ex.Message };
            }
        }

        internal static SalvarRetornoBanking Resultado(HttpStatusCode status, string corpo)
        {
            bool sucesso = (int)status / 100 == 2;
            return new SalvarRetornoBanking
            {
                Sucesso = sucesso,
                CodigoRetorno = (int)status,
                Erro = sucesso ? null : corpo,
                Retorno = new ProcessResponseRetorno { StatusCode = status, CodigoRetorno = (int)status, Mensagem = corpo }
            };
        }
    }
}
