using System;
using System.Net;
using System.Threading;
using atendimento.Enums;
using Newtonsoft.Json;

namespace 꽇
{
    /// <summary>
    /// API client of the integrations: the service client (꽷.RequisicaoOnvioServico) of the API workers and the base
    /// of the account-bound clients. It runs the job's request against the integrations API with
    /// the account's token, sends data objects (POST/PUT, with or without extra headers), uploads
    /// documents, and turns the answer's HTTP status into the job's result.
    /// Written from its callers (꽷.ProcessarAcaoOnvioServico, 꽷.PublicarDocumentosServico, 꽷.AnexarDocumento, 꽋.RequisicaoOnvioGlobalServico, 꽇.꽇꾏) in the form of the readable
    /// TorreTro.Atendimento.AtendimentoOnvioMethods, whose supporting types the checkout does not
    /// hold. Where the API is (its address and the job's resource) is
    /// not in the project: the class's own table (Texto) fails at run time.
    /// </summary>
    public class AtendimentoOnvioMethods : 꽷.RequisicaoOnvioServico
    {
        /// <summary>Times a 503 answer is sent again before the job gives up for this cycle.</summary>
        private const int TentativasIndisponivel = 3;

        private const int EsperaIndisponivelMs = 2000;

        private string ultimoRecurso = string.Empty;

        /// <summary>
        /// The session of the job: the result carries the account with its token (꽷.ContaIntegracao), and
        /// fails when there is none or it gets no token.
        /// </summary>
        public global::꽀.ResultadoOperacao Processo() => base.꽫(this.꽿꾆);

        /// <summary>
        /// The address of the resource the last successful request created (its Location
        /// header), empty when it gave none. (ProcessarAcaoOnvioServico.cs reads it as 꽇().꼲(), a name the base's log
        /// accessor already holds for the other callers.)
        /// </summary>
        public string UltimoRecursoCriado() => this.ultimoRecurso;

        /// <summary>
        /// Uploads a document file: the file goes as the form's file field, with the document id,
        /// its type suffix, the kind of transfer and the annotation as form fields, to the
        /// resource named by the last argument. The result carries the HTTP status as its code and,
        /// when the API answered 2xx, the answer read as 꼻.RespostaUploadDocumento.
        /// </summary>
        public global::꽀.ResultadoOperacao EnviarDocumento(string arquivo, string identificadorDocumento, string tipo, int tipoTransferencia, string anotacao, string recurso)
        {
            global::꽀.ResultadoOperacao retorno = new global::꽀.ResultadoOperacao(false);
            꽷.ContaIntegracao conta = this.ContaComToken();
            if (conta == null)
            {
                retorno.DefinirCodigo((long)GeneralReturns.AbortRequest);
                return retorno;
            }

            global::꽀.RequisicaoRestServico pedido = this.NovoPedido(this.Endereco() + recurso, global::꽀.RequisicaoRestServico.EMethod.POST, conta, null);
            string campos = JsonConvert.SerializeObject(new System.Collections.Generic.Dictionary<string, string>
            {
                { "id", identificadorDocumento },
                { "type", tipo },
                { "transfer", tipoTransferencia.ToString() },
                { "annotation", anotacao ?? string.Empty },
            });
            global::꽀.RespostaRestServico resposta = pedido.EnviarArquivo(arquivo, string.Empty, string.Empty, campos, "POST");
            retorno.DefinirCodigo((long)(int)resposta.GetStatusCode());
            if (Sucesso(resposta.GetStatusCode()))
            {
                retorno.DefinirSucesso(true);
                retorno.DefinirCodigo((long)GeneralReturns.Success);
                retorno.DefinirDados((object)(string.IsNullOrEmpty(resposta.GetConteudo()) ? new global::꼻.RespostaUploadDocumento() : JsonConvert.DeserializeObject<global::꼻.RespostaUploadDocumento>(resposta.GetConteudo())));
            }
            else
            {
                this.CheckServerResponse(retorno, resposta, conta);
            }
            return retorno;
        }

        /// <summary>Runs the job's request (its query parameters); the answer's body is discarded.</summary>
        public GeneralReturns Executar(string parametros, string tipoConteudo)
        {
            string resposta;
            return this.Executar(out resposta, parametros, tipoConteudo);
        }

        /// <summary>Runs the job's request with query parameters; the answer's body comes back in resposta.</summary>
        public GeneralReturns Executar(out string resposta, string parametros, string tipoConteudo)
        {
            this.꾅()?.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
            return this.Executar(string.Empty, out resposta, parametros, tipoConteudo, 0);
        }

        /// <summary>Runs the job's request with a JSON body; the answer's body comes back in resposta.</summary>
        public GeneralReturns ExecutarJson(out string resposta, string corpoJson, string tipoConteudo)
        {
            this.꾅()?.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
            return this.Executar(corpoJson, out resposta, string.Empty, tipoConteudo, 0);
        }

        /// <summary>Runs the job's request with a JSON body (JSON content type).</summary>
        public GeneralReturns Execute(string corpoJson)
        {
            string resposta;
            return this.ExecutarJson(out resposta, corpoJson, "application/json");
        }

        /// <summary>Sends a data object to a resource of the API (JSON).</summary>
        public global::꽀.ResultadoOperacao DtoPost(string recurso, string corpo, global::꽀.RequisicaoRestServico.EMethod metodo)
        {
            return this.DtoPost(recurso, corpo, metodo, null);
        }

        /// <summary>
        /// Sends a data object to a resource of the API (JSON), with extra headers when given. The
        /// result succeeds on a 2xx answer and carries the answer (꽀.RespostaRestServico); a refused token is
        /// renewed and the object sent again once.
        /// </summary>
        public global::꽀.ResultadoOperacao DtoPost(string recurso, string corpo, global::꽀.RequisicaoRestServico.EMethod metodo, WebHeaderCollection cabecalhos)
        {
            return this.EnviarObjeto(recurso, corpo, metodo, cabecalhos, 0);
        }

        /// <summary>
        /// The token of the account is loaded: the client can call the API.
        /// </summary>
        public bool TokenCarregado()
        {
            꽷.ContaIntegracao conta = base.꽫();
            return conta != null && conta.꾈() != null;
        }

        /// <summary>
        /// Reads an error answer into the result: never successful; its code is the job's result
        /// for the status (404 RecordNotFound, 409 ConflictedInsertion, 429 RateLimitExceeded, any
        /// other Error), and the answer's text is kept as the job's error message.
        /// </summary>
        protected virtual void CheckServerResponse(global::꽀.ResultadoOperacao execucao, global::꽀.RespostaRestServico resposta, 꽷.ContaIntegracao conta)
        {
            execucao.DefinirSucesso(false);
            GeneralReturns codigo;
            switch (resposta.GetStatusCode())
            {
                case HttpStatusCode.NotFound:
                    codigo = GeneralReturns.RecordNotFound;
                    break;
                case HttpStatusCode.Conflict:
                    codigo = GeneralReturns.ConflictedInsertion;
                    break;
                case (HttpStatusCode)429:
                    codigo = GeneralReturns.RateLimitExceeded;
                    break;
                default:
                    codigo = GeneralReturns.Error;
                    this.꾅()?.AtualizarStatusGrupo(ExecutionGroupStatus.WithError);
                    break;
            }
            execucao.DefinirCodigo((long)codigo);
            string mensagem = string.IsNullOrEmpty(resposta.GetConteudo()) ? resposta.GetMensagem() : resposta.GetConteudo();
            execucao.DefinirMensagem(mensagem ?? string.Empty);
            if (this.꽿꾆 != null)
            {
                ((global::꽀.DadosAcaoServico)this.꽿꾆).DefinirErro(mensagem);
            }
        }

        private GeneralReturns Executar(string corpo, out string resposta, string parametros, string tipoConteudo, int tentativa)
        {
            resposta = string.Empty;
            꽷.ContaIntegracao conta = this.ContaComToken();
            if (conta == null)
            {
                return GeneralReturns.InvalidLogin;
            }

            global::꽀.RequisicaoRestServico.EMethod metodo = string.IsNullOrEmpty(corpo) ? global::꽀.RequisicaoRestServico.EMethod.GET : global::꽀.RequisicaoRestServico.EMethod.POST;
            global::꽀.ResultadoOperacao envio = base.꽀(this.Endereco(), metodo, conta, this.Recurso(), corpo, parametros, tipoConteudo);
            global::꽀.RespostaRestServico retorno = (global::꽀.RespostaRestServico)envio.Dados();
            resposta = retorno.GetConteudo();

            switch (retorno.GetStatusCode())
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                case HttpStatusCode.NoContent:
                    this.GuardarRecurso(retorno);
                    return GeneralReturns.Success;
                case HttpStatusCode.Unauthorized:
                    if (tentativa == 0 && base.꼻(conta.꼨()))
                    {
                        return this.Executar(corpo, out resposta, parametros, tipoConteudo, tentativa + 1);
                    }
                    base.꽀(true);
                    return GeneralReturns.AbortRequest;
                case HttpStatusCode.ServiceUnavailable:
                    if (tentativa < TentativasIndisponivel)
                    {
                        Thread.Sleep(EsperaIndisponivelMs);
                        return this.Executar(corpo, out resposta, parametros, tipoConteudo, tentativa + 1);
                    }
                    return GeneralReturns.AbortRequestDontVerifyRetry;
                default:
                    this.CheckServerResponse(envio, retorno, conta);
                    return global::꼻.ConversorGeneralReturns.꽀(envio.Codigo(), GeneralReturns.Error);
            }
        }

        private global::꽀.ResultadoOperacao EnviarObjeto(string recurso, string corpo, global::꽀.RequisicaoRestServico.EMethod metodo, WebHeaderCollection cabecalhos, int tentativa)
        {
            꽷.ContaIntegracao conta = this.ContaComToken();
            if (conta == null)
            {
                global::꽀.ResultadoOperacao semConta = new global::꽀.ResultadoOperacao(false);
                semConta.DefinirCodigo((long)GeneralReturns.AbortRequest);
                return semConta;
            }

            global::꽀.RequisicaoRestServico pedido = this.NovoPedido(this.Endereco() + recurso, metodo, conta, cabecalhos);
            if (!string.IsNullOrEmpty(corpo))
            {
                pedido.SetPostData(corpo);
            }
            global::꽀.RespostaRestServico resposta = pedido.Enviar(string.Empty);
            global::꽀.ResultadoOperacao retorno = new global::꽀.ResultadoOperacao(Sucesso(resposta.GetStatusCode()));
            retorno.DefinirDados((object)resposta);
            retorno.DefinirCodigo((long)(int)resposta.GetStatusCode());

            if (retorno.Sucesso())
            {
                this.GuardarRecurso(resposta);
            }
            else if (resposta.GetStatusCode() == HttpStatusCode.Unauthorized)
            {
                if (tentativa == 0 && base.꼻(conta.꼨()))
                {
                    return this.EnviarObjeto(recurso, corpo, metodo, cabecalhos, tentativa + 1);
                }
                base.꽀(true);
                retorno.DefinirCodigo((long)GeneralReturns.AbortRequest);
            }
            else if (resposta.GetStatusCode() == HttpStatusCode.ServiceUnavailable && tentativa < TentativasIndisponivel)
            {
                Thread.Sleep(EsperaIndisponivelMs);
                return this.EnviarObjeto(recurso, corpo, metodo, cabecalhos, tentativa + 1);
            }
            else
            {
                this.CheckServerResponse(retorno, resposta, conta);
            }
            return retorno;
        }

        private global::꽀.RequisicaoRestServico NovoPedido(string endereco, global::꽀.RequisicaoRestServico.EMethod metodo, 꽷.ContaIntegracao conta, WebHeaderCollection cabecalhos)
        {
            global::꽀.RequisicaoRestServico pedido = new global::꽀.RequisicaoRestServico(endereco, metodo);
            pedido.SetContentType("application/json");
            pedido.SetAccept("application/json");
            pedido.SetEncodingPost(System.Text.Encoding.UTF8.BodyName);
            pedido.SetUserAgent(global::꽫.꽫꽈.꽀());
            pedido.AdicionarCabecalho(a.gv.꽗꽖(), string.Format(a.gv.꽖꼘(), a.gv.꽖꼣(), conta.꾈()));
            if (cabecalhos != null)
            {
                foreach (string nome in cabecalhos.AllKeys)
                {
                    if (!string.Equals(nome, a.gv.꽗꽖(), StringComparison.OrdinalIgnoreCase))
                    {
                        pedido.AdicionarCabecalho(nome, cabecalhos[nome]);
                    }
                }
            }
            return pedido;
        }

        /// <summary>The account with its token, or null when there is none or it gets no token.</summary>
        private 꽷.ContaIntegracao ContaComToken()
        {
            global::꽀.ResultadoOperacao sessao = this.Processo();
            return sessao.Sucesso() ? (꽷.ContaIntegracao)sessao.Dados() : null;
        }

        private void GuardarRecurso(global::꽀.RespostaRestServico resposta)
        {
            object local;
            this.ultimoRecurso = resposta.GetHeaders() != null && resposta.GetHeaders().TryGetValue("Location", out local) && local != null
                ? local.ToString()
                : string.Empty;
        }

        private static bool Sucesso(HttpStatusCode status)
        {
            int codigo = (int)status;
            return codigo >= 200 && codigo < 300;
        }

        /// <summary>The address of the integrations API.</summary>
        private string Endereco() => Texto(0);

        /// <summary>The resource of the job's table in the API.</summary>
        private string Recurso() => Texto(1);

        /// <summary>
        /// This class's addresses: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽇.AtendimentoOnvioMethods: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
