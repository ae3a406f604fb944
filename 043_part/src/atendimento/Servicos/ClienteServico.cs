using System;
using System.IO;
using System.Net;
using System.Text;

namespace atendimento.Servicos
{
    /// <summary>
    /// Base of the clients a service sends through: Enviar posts (or sends with the given method)
    /// a JSON body to a URL and gives back the answer. A request that gets no answer comes back
    /// unsuccessful with a RespostaServico of status 0 and the error text.
    /// </summary>
    public class ClienteServico
    {
        public virtual ResultadoRequisicao Enviar(string url, string json, HttpRequestHelper.EMethod metodo, bool autenticar)
        {
            try
            {
                HttpWebRequest requisicao = (HttpWebRequest)WebRequest.Create(url);
                requisicao.Method = metodo.ToString();
                requisicao.ContentType = "application/json";
                if (autenticar)
                {
                    this.Autenticar(requisicao);
                }
                if (metodo != HttpRequestHelper.EMethod.GET && json != null)
                {
                    byte[] dados = Encoding.UTF8.GetBytes(json);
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
                catch (WebException ex)
                {
                    resposta = ex.Response as HttpWebResponse;
                    if (resposta == null)
                    {
                        throw;
                    }
                }
                using (resposta)
                using (StreamReader leitor = new StreamReader(resposta.GetResponseStream()))
                {
                    RespostaServico conteudo = new RespostaServico(resposta.StatusCode, leitor.ReadToEnd());
                    return new ResultadoRequisicao((int)resposta.StatusCode / 100 == 2, conteudo);
                }
            }
            catch (Exception ex)
            {
                return new ResultadoRequisicao(false, new RespostaServico(0, ex.Message));
            }
        }

        /// <summary>Adds the client's credentials to a request; none by default.</summary>
        protected virtual void Autenticar(HttpWebRequest requisicao)
        {
        }
    }
}
