namespace TrayDorleVex
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;

    /// <summary>
    /// Sends one system event to the monitoring service (DatabaseHealthMonitor's health events):
    /// the JSON content is posted to the monitoring address for the event's name (and code, when
    /// given). The answer is the HTTP status as its number and the body, or, when no answer came,
    /// an empty status and the error. The address is in TextosMonitor (not in the project).
    /// </summary>
    internal static class MonitoramentoDorleVex
    {
        public static ValueTuple<string, string> EscreverSistema(string nome, string codigo, string conteudo)
        {
            try
            {
                string endereco = TextosMonitor.EnderecoMonitoramento() + nome + (string.IsNullOrEmpty(codigo) ? string.Empty : "/" + codigo);
                HttpWebRequest requisicao = (HttpWebRequest)WebRequest.Create(endereco);
                requisicao.Method = "POST";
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
                    return new ValueTuple<string, string>(((int)resposta.StatusCode).ToString(), leitor.ReadToEnd());
                }
            }
            catch (Exception ex)
            {
                return new ValueTuple<string, string>(string.Empty, ex.Message);
            }
        }
    }
}
