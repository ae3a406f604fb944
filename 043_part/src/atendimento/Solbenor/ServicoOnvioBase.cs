using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using atendimento.AtendimentoOnvio;
using atendimento.Comum;

namespace atendimento.Solbenor
{
    /// <summary>
    /// Base of the services that upload to the Onvio services with the office supervisor's session
    /// (ServicoOnvioHook): the session (the supervisor's credentials of 058's ControleSessoesOnvio,
    /// with a long token created when it has none), the upload of a JSON body packed as gzip bytes
    /// with that token, and the report of the last call (RetornoService).
    /// </summary>
    public abstract class ServicoOnvioBase
    {
        private readonly GenericClassDados retornoServico = new GenericClassDados();
        private GodsPersonal personal;

        /// <summary>The connection the Onvio users are loaded from (GModeloOnvio).</summary>
        public ConexoesDBODBC.MultiConexaoSybase Conexao { get; set; }

        /// <summary>
        /// The supervisor's session: success when the office has a supervisor and a session was
        /// opened (or kept); the result is the GodsPersonal.
        /// </summary>
        protected GenericClassRetorno GodsPersonalHandler()
        {
            if (this.personal == null || this.personal.PersonalIsEmpty())
            {
                this.ReRequestOnvio();
            }
            bool sucesso = !this.personal.PersonalIsEmpty() && this.PrimeiraTentativa(this.personal.ErrorGetResult());
            return new GenericClassRetorno(sucesso, this.personal);
        }

        /// <summary>Reloads the office's Onvio users from the database when asked to.</summary>
        protected void GModeloOnvio(bool recarregar)
        {
            if (recarregar)
            {
                new ControleSessoesOnvio().carregarUsuarios(this.Conexao, 1);
            }
        }

        /// <summary>Takes the supervisor's credentials again.</summary>
        protected GodsPersonal ReRequestOnvio()
        {
            this.personal = new GodsPersonal(new ControleSessoesOnvio().getUsuarioSupervisor());
            return this.personal;
        }

        /// <summary>
        /// Whether the session can be used: it has a token already, or the supervisor's
        /// credentials open a new one.
        /// </summary>
        protected bool PrimeiraTentativa(object token)
        {
            if (token != null)
            {
                return true;
            }
            return this.personal != null && !this.personal.PersonalIsEmpty() && this.personal.Credenciais().validCredentials && this.personal.Credenciais().CreateSession(-1);
        }

        /// <summary>The report of the last call (a GenericClassDados).</summary>
        protected object RetornoService()
        {
            return this.retornoServico;
        }

        /// <summary>
        /// Drops the service's session after a call: the token cached for the company (0: the
        /// office) is removed and the next call takes the supervisor's session again.
        /// </summary>
        protected void SetarAutenticacaoNula(int codigoEmpresa)
        {
            if (this.personal != null && !this.personal.PersonalIsEmpty())
            {
                this.personal.Credenciais().RemoveInvalidToken(codigoEmpresa);
            }
            this.personal = null;
        }

        /// <summary>
        /// Sends the JSON body, gzip-packed as raw bytes, to a resource of the API with the
        /// session's token, the parameters appended to the resource; the result is the answer
        /// (a Nucleo.RespostaHttp), whatever its status. Only a call that gets no answer fails.
        /// </summary>
        protected GenericClassRetorno ServicesUploadZipRawBytes(Api.ApiOnvio api, global::꽀.RequisicaoRestServico.EMethod metodo, GodsPersonal personal, string recurso, string json, string parametros, string tipoConteudo)
        {
            try
            {
                HttpWebRequest requisicao = (HttpWebRequest)WebRequest.Create(Endereco(api) + recurso + parametros);
                requisicao.Method = metodo.ToString();
                requisicao.ContentType = tipoConteudo;
                requisicao.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
                object token = personal == null ? null : personal.ErrorGetResult();
                if (token != null)
                {
                    requisicao.Headers.Add(SolbenorConstants.AuthorizationHeader, SolbenorConstants.AuthorizationHeaderProperty + " " + token);
                }

                byte[] corpo = Compactar(Encoding.UTF8.GetBytes(json ?? string.Empty));
                requisicao.ContentLength = corpo.Length;
                using (Stream saida = requisicao.GetRequestStream())
                {
                    saida.Write(corpo, 0, corpo.Length);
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
                    return new GenericClassRetorno(true, new Nucleo.RespostaHttp(resposta.StatusCode, leitor.ReadToEnd(), resposta.StatusDescription, null));
                }
            }
            catch (Exception ex)
            {
                this.retornoServico.DefinirErro(ex.Message);
                this.retornoServico.DefinirMensagem(ex.Message);
                return new GenericClassRetorno(false, null);
            }
        }

        private static string Endereco(Api.ApiOnvio api)
        {
            return SolbenorEnvironment.baseAddress;
        }

        private static byte[] Compactar(byte[] dados)
        {
            using (MemoryStream destino = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(destino, CompressionMode.Compress))
                {
                    zip.Write(dados, 0, dados.Length);
                }
                return destino.ToArray();
            }
        }
    }
}
