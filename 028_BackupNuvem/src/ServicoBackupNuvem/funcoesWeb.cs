/*
 * Sends the service's data to the backup web server as form posts and reads the JSON replies as
 * Retorno objects. State is static and shared across the process: the server address resolved in
 * the static constructor, one cookie container for the session, the optional proxy and the current
 * environment. Every post goes through Postar, which appends the client code and connection from
 * DadosAplicacao, so FuncoesBanco.ValidarParametros should have filled them first. When the server
 * answers with extra code -100, Postar calls Autenticar and repeats the post after a successful
 * authentication.
 */
namespace ServicoBackupNuvem
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text;
    using Newtonsoft.Json;
    using BackupNuvem;
    using BackupNuvem.Banco;
    using BackupNuvem.BancoBase;
    using BackupNuvem.Comum;

    public class funcoesWeb
    {
        public const int CodigoSucesso = 0;

        public const int ErroConexao = -2;

        private const string CaminhoServidor = "/ServidorBackup/";

        /// <summary>
        /// This is the request timeout in milliseconds (60 seconds), applied by CriarRequisicao.
        /// </summary>
        private const int TempoLimite = 60000;

        private const string PaginaBackup = "/caldelix/faces/backup-nuvem.html";

        private static DadosInternet internet;

        private static bool ativo;

        /// <summary>
        /// One container serves all requests, so cookies set by the Autenticar reply are sent with
        /// later posts.
        /// </summary>
        private static CookieContainer cookies;

        private static string urlServidor;

        private static string urlAlternativa;

        private static string ambiente;

        public static DadosInternet Internet
        {
            get { return internet; }
            set { internet = value; }
        }

        public static bool Ativo
        {
            get { return ativo; }
            set { ativo = value; }
        }

        private static string Ambiente
        {
            get { return ambiente; }
            set { ambiente = value; }
        }

        static funcoesWeb()
        {
            // Fallback addresses are assigned before ObterUrlServidor and ObterUrlAlternativa run,
            // because those methods return the current field values when the registry has no
            // entry.
            urlServidor = a.m.껻();
            urlAlternativa = a.m.꺬();

            urlServidor = ObterUrlServidor();
            urlAlternativa = ObterUrlAlternativa();

            cookies = new CookieContainer();

            Ambiente = EnvironmentInfo.GetEnvironment();
        }

        public static string ObterUrlServidor()
        {
            string tmp = a.m.껫();
            string caminho = a.m.껫();

            tmp = LerUrlServidor();

            // When the registry holds a value, the result is that value plus a fixed suffix. An
            // empty or missing value returns the fallback already stored in urlServidor.
            if (!string.IsNullOrEmpty(tmp))
            {
                caminho = tmp + a.m.꼂();
            }
            else
            {
                caminho = urlServidor;
            }

            return caminho;
        }

        public static string ObterUrlAlternativa()
        {
            string tmp = a.m.껫();
            string caminho = a.m.껫();

            tmp = LerUrlAlternativa();

            if (!string.IsNullOrEmpty(tmp))
            {
                caminho = tmp + a.m.껐();
            }
            else
            {
                caminho = urlAlternativa;
            }

            return caminho;
        }

        /// <summary>
        /// The page of the backup service on the client's portal (SGD), where a contract is
        /// activated.
        /// </summary>
        public static string ObterUrlSgd()
        {
            return RegistroSistema.LerValor(RegistroSistema.ChaveUrlSgd, 1) + PaginaBackup;
        }

        private static string LerUrlServidor()
        {
            return RegistroSistema.LerValor(a.m.꺽(), 1);
        }

        public static string LerUrlAlternativa()
        {
            return RegistroSistema.LerValor(a.m.꺨(), 1);
        }

        public static Retorno EnviarDados(DadosRequisicao dados, int operacao)
        {
            string parametros = a.m.껾() + dados.TIPO_DADO_ENVIO.ToString();
            // The object is serialized as indented JSON and URL-escaped so the body stays valid
            // form data. Operation 1 selects one page, and any other value, such as -3 from
            // FuncoesBanco, selects the other.
            parametros = parametros + a.m.껡() + Uri.EscapeDataString(JsonConvert.SerializeObject(dados, Formatting.Indented));

            string pagina;
            if (operacao == 1)
            {
                pagina = a.m.꺶();
            }
            else
            {
                pagina = a.m.꼄();
            }

            return Postar(pagina, parametros);
        }

        public static Retorno ConsultarServidor()
        {
            // The base server address itself is requested, not a page under it, using the same
            // request settings as posts.
            return Obter(urlServidor);
        }

        public static Retorno RecuperarSenha(string senha)
        {
            string parametros = a.m.껈() + Uri.EscapeDataString(senha);
            return Postar(a.m.꺖(), parametros);
        }

        public static Retorno EnviarAgenda(List<DadosBackup> backups)
        {
            string parametros = a.m.껡() + Uri.EscapeDataString(JsonConvert.SerializeObject(backups, Formatting.Indented));
            return Postar(a.m.껗(), parametros);
        }

        public static Retorno Autenticar()
        {
            // The environment is read again on every call, so a change while running selects a
            // different credential pair.
            Ambiente = EnvironmentInfo.GetEnvironment();

            string parametros;
            string ambienteAtual = Ambiente;

            // Two named environments get their own credentials; any other value uses the default
            // pair.
            if (ambienteAtual == a.m.껥())
            {
                parametros = a.m.껿() + Credenciais.ObterUsuarioPrimario();
                parametros = parametros + a.m.껚() + Credenciais.ObterSenhaPrimaria();
            }
            else if (ambienteAtual == a.m.껴())
            {
                parametros = a.m.껿() + Credenciais.ObterUsuarioSecundario();
                parametros = parametros + a.m.껚() + Credenciais.ObterSenhaSecundaria();
            }
            else
            {
                parametros = a.m.껿() + Credenciais.ObterUsuarioPadrao();
                parametros = parametros + a.m.껚() + Credenciais.ObterSenhaPadrao();
            }

            return Postar(a.m.껰(), parametros);
        }

        public static Retorno Obter(string url)
        {
            Retorno retorno = new Retorno();

            // A failure from GetResponse, such as a timeout or an HTTP error status, propagates as
            // a WebException.
            using (StreamReader leitor = new StreamReader(CriarRequisicao(url).GetResponse().GetResponseStream()))
            {
                retorno.isMensagemRetorno = leitor.ReadToEnd();
                retorno.ibSucesso = true;
            }

            return retorno;
        }

        private static Retorno Postar(string pagina, string parametros)
        {
            Retorno retorno = new Retorno();

            // The client code and connection are added to every post from the global
            // DadosAplicacao values.
            parametros = parametros + a.m.껧() + DadosAplicacao.iiCodigoCliente.ToString();
            parametros = parametros + a.m.껪() + DadosAplicacao.isConexao;

            // ASCII encoding turns any non-ASCII character into '?'. Values escaped with
            // Uri.EscapeDataString are unaffected. ContentLength comes from the byte count, not
            // the string length.
            byte[] dados = Encoding.ASCII.GetBytes(parametros);

            HttpWebRequest requisicao = CriarRequisicao(urlServidor + pagina);
            requisicao.ContentType = a.m.껑();
            requisicao.ContentLength = dados.Length;

            using (Stream fluxo = requisicao.GetRequestStream())
            {
                fluxo.Write(dados, 0, dados.Length);
            }

            using (StreamReader leitor = new StreamReader(requisicao.GetResponse().GetResponseStream()))
            {
                retorno = JsonConvert.DeserializeObject<Retorno>(leitor.ReadToEnd());
            }

            // Code -100 triggers Autenticar. Only if it succeeds is the same page posted again
            // with the same parameters; otherwise the authentication reply is returned.
            if (!retorno.ibSucesso && retorno.iiCodigoAdicional == -100)
            {
                retorno = Autenticar();
                if (retorno.ibSucesso)
                {
                    retorno = Postar(pagina, parametros);
                }
            }

            return retorno;
        }

        private static HttpWebRequest CriarRequisicao(string url)
        {
            HttpWebRequest requisicao = (HttpWebRequest)WebRequest.Create(url);
            requisicao.Method = a.m.꺰();
            requisicao.Timeout = TempoLimite;
            requisicao.CookieContainer = cookies;
            requisicao.UserAgent = DadosAplicacao.InformacoesAgente;

            // This is a process-wide setting, set again on each request. It stops HttpWebRequest
            // from sending an Expect: 100-continue header before the body.
            ServicePointManager.Expect100Continue = false;

            if (Internet != null)
            {
                requisicao.Proxy = Internet.webProxy();
            }

            return requisicao;
        }
    }
}
