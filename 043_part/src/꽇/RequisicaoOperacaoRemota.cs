/*
 * Drives a single remote request from body to final status and leaves the content, parsing and
 * status handling to subclasses. 꽀(out int) checks the gate, asks the subclass for the body, logs
 * in through 꼻(bool), then calls 꽀(string) in a loop. 꽀(string) sends, logs, lets the subclass
 * parse the response and copies the HTTP status into the result. The subclass then maps that
 * status to a GeneralReturns value and decides whether to repeat. tempoEspera is the state that
 * crosses these steps: the parse hook sets it and the loop copies it into tempoAguardar.
 */
using System;
using System.Threading;

namespace 꽇
{
    /// <summary>
    /// Base for the remote operation requests. It handles the rate-limit gate, login, retries on
    /// 503 and the wait time before the next request. When usarSessaoCompartilhada is true, session
    /// and login state go through ListaContasCompartilhada and the static fields of LoginSessaoCompartilhada instead of the base class.
    /// </summary>
    public abstract class RequisicaoOperacaoRemota : 꽷.꽷꽅
    {
        /// <summary>
        /// Reported through tempoAguardar when no response gets as far as status mapping, such as
        /// after a blocked gate or a refused login.
        /// </summary>
        public const int 꽢꾋 = 300;
        /// <summary>
        /// Subclasses repeat a 503 while the attempt count is at most this value. Counts 1, 2 and 3
        /// repeat and count 4 stops, so a run of 503 responses makes at most four requests.
        /// </summary>
        protected const int 꽢꽐 = 3;
        /// <summary>
        /// Set by subclasses from a response header, or to 1 on 503. It is copied into
        /// tempoAguardar after each mapped response and passed to 꼨 when the next query time is
        /// set.
        /// </summary>
        private int tempoEspera;
        /// <summary>
        /// Read only by AguardarLiberacaoLogin, which stops a waiting pass early when it reports
        /// Parado.
        /// </summary>
        private 꽀.ControleDestino objetoConversao;
        /// <summary>
        /// Fixed at construction; every override below branches on it.
        /// </summary>
        private bool usarSessaoCompartilhada;

        /// <summary>
        /// Subclass hooks. The body hook runs once per run; for each response, the parse hook runs
        /// and then the status hook. The method hook is read each time a request is sent.
        /// </summary>
        protected abstract atendimento.Enums.GeneralReturns 꽀(out string conteudo);
        protected abstract bool 꽀(꽀.RespostaRestServico dsMessage);
        protected abstract atendimento.Enums.GeneralReturns 꽀(System.Net.HttpStatusCode httpStatusCode, int serviceUnavailableRetryCount, out bool repeatRequest);
        protected abstract 꽀.RequisicaoRestServico.EMethod 꾈();

        protected int 꽷() { return this.tempoEspera; }

        protected void 꼻(int value) { this.tempoEspera = value; }

        /// <summary>
        /// In shared mode these overrides work through a fresh ListaContasCompartilhada on each
        /// call, or through the static members of FormatacaoSessaoCompartilhada and
        /// LoginSessaoCompartilhada. Nothing about the shared session is therefore held in this
        /// instance.
        /// </summary>
        public override 꽷.ContaIntegracao 꽫()
        {
            if (this.usarSessaoCompartilhada)
            {
                return new 꽷.ListaContasCompartilhada().꽒();
            }
            return base.꽫();
        }

        protected override 꽷.ContaIntegracao 꽒()
        {
            if (this.usarSessaoCompartilhada)
            {
                return new 꽷.ListaContasCompartilhada().꼻(base.꽷().CodigoUsuario());
            }
            return base.꽒();
        }

        protected override atendimento.Enums.GeneralReturns 꽀(int retryCount = 0)
        {
            if (this.usarSessaoCompartilhada)
            {
                return new 꽷.ListaContasCompartilhada().꽀(this.꽰(), retryCount, true);
            }
            return base.꽀(0);
        }

        protected override 꽷.ContaIntegracao 꽫(int requestID)
        {
            if (this.usarSessaoCompartilhada)
            {
                return new 꽷.ListaContasCompartilhada().꼻(requestID);
            }
            return base.꽫(requestID);
        }

        protected override void 꽀(bool modificouFormatacao)
        {
            if (this.usarSessaoCompartilhada)
            {
                global::꼻.FormatacaoSessaoCompartilhada.꽫(modificouFormatacao);
                return;
            }
            base.꽀(modificouFormatacao);
        }

        protected override bool 꽀()
        {
            if (this.usarSessaoCompartilhada)
            {
                return global::꼻.LoginSessaoCompartilhada.꽄꽿;
            }
            return base.꽀();
        }

        protected override void 꽫(bool value)
        {
            if (this.usarSessaoCompartilhada)
            {
                global::꼻.LoginSessaoCompartilhada.꽄꽿 = value;
                return;
            }
            base.꽫(value);
        }

        protected override void 꽀(long value)
        {
            if (this.usarSessaoCompartilhada)
            {
                global::꼻.LoginSessaoCompartilhada.꽄꼲 = value;
                return;
            }
            base.꽀(value);
        }

        protected override void 꽀(ConexoesDBODBC.Sybase.MultiConexaoSybase objetoConexao, 꽷.ContaIntegracao requisicao)
        {
            if (this.usarSessaoCompartilhada)
            {
                new 꽷.ListaContasCompartilhada().꽀(objetoConexao, requisicao, true);
                return;
            }
            base.꽀(objetoConexao, requisicao);
        }

        /// <summary>
        /// Shared mode replaces the base value with a fixed 10.
        /// </summary>
        protected override int 꼻()
        {
            if (this.usarSessaoCompartilhada)
            {
                return 10;
            }
            return base.꼻();
        }

        /// <summary>
        /// usarSessaoCompartilhada is assigned before the other setup calls, so any override
        /// reached through them already branches on the right mode.
        /// </summary>
        public RequisicaoOperacaoRemota(bool usarSessaoCompartilhada, 꽷.DadosAcaoOnvioServico objetoParametros, ConexoesDBODBC.Sybase.MultiConexaoSybase objetoConexao, 꽀.StatusGruposServico objetoEvento, 꽀.LogGrupo objetoRequisicao, 꽀.ControleDestino objetoConversao)
        {
            this.usarSessaoCompartilhada = usarSessaoCompartilhada;
            this.꽿꾆 = objetoParametros;
            base.꽀(objetoConexao);
            this.꽀(objetoEvento);
            this.꽀(objetoRequisicao);
            this.objetoConversao = objetoConversao;
        }

        /// <summary>
        /// Runs 꽀(out int) and drops the wait time, for callers that only need the status.
        /// </summary>
        public atendimento.Enums.GeneralReturns 꽇()
        {
            int tempoAguardar;
            return this.꽀(out tempoAguardar);
        }

        /// <summary>
        /// tempoAguardar starts at 꽢꾋 and changes only after a response is mapped. Three early
        /// exits skip the request. A blocked gate returns RateLimitExceeded, a body hook that does
        /// not return Success returns its own status, and a refused login returns InvalidLogin.
        /// </summary>
        public atendimento.Enums.GeneralReturns 꽀(out int tempoAguardar)
        {
            tempoAguardar = 꽢꾋;
            string conteudo;
            atendimento.Enums.GeneralReturns generalReturns;
            // Any null along the chain makes controlaLimite null, which GetValueOrDefault turns
            // into false. The gate is therefore checked only when the flag is present and true.
            bool? controlaLimite = ((꽀.DadosAcaoServico)base.꽷())?.Tabela()?.EnvioAssincrono();
            if (controlaLimite.GetValueOrDefault() && !global::꽫.GarveLiaCircuitBreaker.ShouldContinue())
            {
                this.꼲().GravarLog(global::꽫.GarveLiaCircuitBreaker.GarveLiaApiIdleErrorMessage(), 1L, 0L, atendimento.Enums.SolutionCodes.None);
                return atendimento.Enums.GeneralReturns.RateLimitExceeded;
            }

            generalReturns = this.꽀(out conteudo);
            if (generalReturns == atendimento.Enums.GeneralReturns.Success)
            {
                int tentativas = 0;
                bool repetir = false;
                if (this.꼻(false))
                {
                    do
                    {
                        // Reset on every pass, so a send that fails, and so never reaches the
                        // status hook, ends the loop.
                        repetir = false;
                        꽀.ResultadoOperacao resposta = this.꽀(conteudo);
                        if (resposta.Sucesso())
                        {
                            System.Net.HttpStatusCode httpStatusCode = (System.Net.HttpStatusCode)(int)resposta.Codigo();
                            // Counted before mapping, so the first response is seen as attempt 1.
                            // The 401 handlers force a new login only at that count, which allows
                            // one re-login per run.
                            tentativas++;
                            generalReturns = this.꽀(httpStatusCode, tentativas, out repetir);
                            if (repetir && httpStatusCode == System.Net.HttpStatusCode.ServiceUnavailable)
                            {
                                // Only a repeated 503 pauses, for 2 seconds; a repeat after a
                                // re-login is sent at once.
                                Thread.Sleep(2000);
                            }
                            tempoAguardar = this.꽷();
                        }
                    }
                    while (repetir);
                }
                else
                {
                    generalReturns = atendimento.Enums.GeneralReturns.InvalidLogin;
                }
            }

            return generalReturns;
        }

        /// <summary>
        /// requisicao stays null unless 꽫 reports success, and the return value mirrors that
        /// success.
        /// </summary>
        protected bool 꽀(out 꽷.ContaIntegracao requisicao)
        {
            requisicao = null;
            꽀.ResultadoOperacao retorno = this.꽫(base.꽷());
            if (retorno.Sucesso())
            {
                requisicao = (꽷.ContaIntegracao)retorno.Dados();
            }
            return retorno.Sucesso();
        }

        /// <summary>
        /// Starts as a failure with code -1 and no data, which is what the caller gets when no
        /// account is available. After a successful send, the content is logged if non-empty and
        /// the parse hook runs; on success the HTTP status becomes the result code. If the hook
        /// fails, the result is switched to failure, so the caller skips status mapping. The final
        /// call on base.꽷() runs whether or not the hook succeeded.
        /// </summary>
        protected 꽀.ResultadoOperacao 꽀(string conteudo)
        {
            꽀.ResultadoOperacao retorno = new 꽀.ResultadoOperacao(false);
            retorno.DefinirCodigo(-1L);
            retorno.DefinirDados((object)null);
            꽷.ContaIntegracao requisicao;
            if (this.꽀(out requisicao))
            {
                retorno = this.꽀(global::꽫.GarveLiaApi.UrlGarveLia, this.꾈(), requisicao, this.꽀(base.꽷()), conteudo, a.gv.꽵(), a.gv.꽋꽽());
                if (retorno.Sucesso())
                {
                    if (conteudo != string.Empty)
                    {
                        this.꼲().GravarLog(a.gv.꽊꽀() + conteudo + a.gv.꽊꽫() + ((꽀.DadosAcaoServico)base.꽷()).CodigoAcao().ToString(), 1L, 0L, atendimento.Enums.SolutionCodes.None);
                    }
                    꽀.RespostaRestServico mensagem = (꽀.RespostaRestServico)retorno.Dados();
                    if (this.꽀(mensagem))
                    {
                        if (mensagem.GetConteudo() != string.Empty)
                        {
                            this.꼲().GravarLog(a.gv.꽊꼻() + mensagem.GetConteudo() + a.gv.꽊꽫() + ((꽀.DadosAcaoServico)base.꽷()).CodigoAcao().ToString(), 1L, 0L, atendimento.Enums.SolutionCodes.None);
                        }
                        // Stored as a number; 꽀(out int) casts it back to HttpStatusCode.
                        retorno.DefinirCodigo((long)(int)mensagem.GetStatusCode());
                    }
                    else
                    {
                        retorno.DefinirSucesso(false);
                    }
                    base.꽷().꼻(this.꽫(mensagem));
                }
            }
            return retorno;
        }

        /// <summary>
        /// Returns false without waiting or logging in when LoginServico.VerificarThreadPodeLogar
        /// refuses. Otherwise it waits for AguardarLiberacaoLogin to return before trying the login
        /// and passes forcarLogin through.
        /// </summary>
        protected bool 꼻(bool forcarLogin = false)
        {
            if (global::꽀.LoginServico.VerificarThreadPodeLogar(atendimento.Enums.DestinationType.OnvioViaOperations, this.꽰()))
            {
                this.AguardarLiberacaoLogin();
                return this.꽀(atendimento.Enums.DestinationType.OnvioViaOperations, forcarLogin);
            }
            return false;
        }

        /// <summary>
        /// Blocks while this.꽀() is true, which in shared mode is the static
        /// LoginSessaoCompartilhada.꽄꽿. When this.꾉() holds, a pass sleeps 1 second limit + 1
        /// times. Random.Next(10, 30) gives 10 to 29, so a pass lasts 11 to 30 seconds; limit 10,
        /// for example, gives 11 sleeps. Parado or a false 꾉() ends the pass early, and the outer
        /// condition is then checked again. Otherwise a pass is a single 5-second sleep.
        /// </summary>
        private void AguardarLiberacaoLogin()
        {
            while (this.꽀())
            {
                if (this.꾅() != null)
                {
                    this.꾅().AtualizarStatusGrupo(atendimento.Enums.ExecutionGroupStatus.WaitingLogin);
                }
                if (this.꾉())
                {
                    for (int limite = new Random().Next(10, 30), segundo = 0; segundo <= limite; segundo++)
                    {
                        Thread.Sleep(1000);
                        if (this.objetoConversao.Parado() || !this.꾉())
                        {
                            break;
                        }
                    }
                }
                else
                {
                    Thread.Sleep(5000);
                }
            }
        }

        /// <summary>
        /// Delegates to a new InteracaoBancoServico built on this.꽰(). Subclasses pass tempoEspera
        /// as valor when they set the next query time.
        /// </summary>
        protected DateTime 꼨(int valor = 0)
        {
            꽀.InteracaoBancoServico calculadora = new 꽀.InteracaoBancoServico(this.꽰());
            return calculadora.DataHoraBanco(valor);
        }
    }
}
