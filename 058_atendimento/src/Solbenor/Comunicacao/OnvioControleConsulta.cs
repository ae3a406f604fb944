/*
 * Reads from and sends to the remote integration service for the office whose code comes from
 * dadosContabil. BuscarDados runs the SGD lookup and then, when company credentials exist and the
 * integration-services connection check passes, fetches office data and then each company's data.
 * EnviarDados sends the current action's data to the one company whose accounting code matches the
 * action. Both public methods do nothing when the office code is not positive. Company credentials
 * come either from a company list paired with a supervisor long token or from a list of code
 * mappings, and building them also writes threadAcao.ibAguardarSleep.
 */
using atendimento.AtendimentoSolbenor;
using atendimento.AtendimentoSolbenor.SolbenorDALegado;
namespace atendimento.Solbenor.Comunicacao
{
    using atendimento.Enums;
    using atendimento.Solbenor.Comunicacao.Session;
    using atendimento.Solbenor.Contabil;
    using atendimento.Solbenor.Contabil.Models;
    using atendimento.Threads.Acao.Legado;
    using atendimento.AtendimentoOnvio;
    using atendimento.AtendimentoOnvio.OnvioDALegado;
    using atendimento.Solbenor.Exceptions;
    using System;
    using System.Collections.Generic;
    using System.Net;

    /// <summary>
    /// Controle responsável por consultar o sistema GarveLia e Escritório Contábil Virtual.
    /// 
    /// Nenhuma exception deve subir até a thread.
    /// </summary>
    public class OnvioControleConsulta
    {
        /// <summary>
        /// Each of these helpers is built once in the constructor from the same dadosContabil
        /// instance.
        /// </summary>
        private readonly SolbenorDadosContabil dadosContabil;
        private readonly SolbenorConsultaSgd consultaSgd;
        private readonly SolbenorConsultaEscritorio consultaEscritorio;
        private readonly SolbenorConsultaEmpresa consultaEmpresa;
        private readonly GarveLiaEnviaDados garveLiaEnviaDados;
        /// <summary>
        /// Not set by the constructor; setGarveLiaDadosAcao must be called before EnviarDados,
        /// since the upload path and its OnvioException handler both read it.
        /// </summary>
        private GarveLiaDadosAcao garveLiaDadosAcao;
        /// <summary>
        /// Only its ibAguardarSleep flag is written here, while company credentials are built, and
        /// iConexao and iArgumento are read for that decision.
        /// </summary>
        private readonly ThreadAcao threadAcao;

        public void setGarveLiaDadosAcao(GarveLiaDadosAcao agarveLiaDadosAcao)
        {
            garveLiaDadosAcao = agarveLiaDadosAcao;
        }

        /// <summary>
        /// All helper objects share the dadosContabil passed here, so they query the same
        /// accounting data source as this controller.
        /// </summary>
        public OnvioControleConsulta(SolbenorDadosContabil dadosContabil, ThreadAcao threadAcao)
        {
            this.dadosContabil = dadosContabil;
            this.threadAcao = threadAcao;
            consultaSgd = new SolbenorConsultaSgd(dadosContabil);
            consultaEscritorio = new SolbenorConsultaEscritorio(dadosContabil);
            consultaEmpresa = new SolbenorConsultaEmpresa(dadosContabil);
            garveLiaEnviaDados = new GarveLiaEnviaDados(dadosContabil);
        }



        /// <summary>
        /// Returns a new object on every call, and its constructor loads the office credentials
        /// from the registry.
        /// </summary>
        private OnvioCredentialsEscritorio BuscaCredenciaisEscritorio(int codigoEscritorio)
        {
            return new OnvioCredentialsEscritorio(codigoEscritorio);
        }

        /// <summary>
        /// Chooses the credential source by mode. In supervisor mode it builds one
        /// OnvioCredentialsEmpresaOnvio per company, but only when the supervisor has a long token;
        /// otherwise the list comes back empty. Outside supervisor mode it builds one
        /// OnvioCredentialsEmpresa per code mapping. An empty result makes every caller skip the
        /// remote calls.
        /// </summary>
        private IList<OnvioCredentialsEmpresa> BuscaCredenciaisEmpresas(int codigoEscritorio)
        {
            var lCredentialEmpresas = new List<OnvioCredentialsEmpresa>();
            if (dadosContabil.isAtendimentoSolbenorUsuarioGerente())
            {
                List<EmpresaDao> lEmpresasDao = dadosContabil.BuscaListaEmpresasConsultaSolbenor();
                SolbenorCredentialsUsuario usuarioGerenteOnvio;
                // The supervisor user comes from ControleSessoesOnvio when isAtendimentoSolbenor
                // is true, and from ControleSessoesSolbenorDALegado otherwise.
                if (dadosContabil.isAtendimentoSolbenor())
                {
                    usuarioGerenteOnvio = new ControleSessoesOnvio().getUsuarioSupervisor();
                }
                else
                {
                    usuarioGerenteOnvio = new ControleSessoesSolbenorDALegado().getUsuarioSupervisor();
                }
                // Set before the token check, so it stays true whenever a token is found; only the
                // else branch below may reset it.
                threadAcao.ibAguardarSleep = true;
                if (usuarioGerenteOnvio != null && usuarioGerenteOnvio.LongToken != null)
                {
                    foreach (var empresaDao in lEmpresasDao)
                    {
                        // CodigoEmpresa and GuidOnvio are nullable, and .Value throws
                        // InvalidOperationException for a row where either is null, which ends the
                        // whole credential build.
                        lCredentialEmpresas.Add(new OnvioCredentialsEmpresaOnvio(codigoEscritorio, empresaDao.CodigoEmpresa.Value, empresaDao.GuidOnvio.Value, usuarioGerenteOnvio.LongToken));
                    }
                }
                else
                {
                    // Without a supervisor token, only a thread allowed to log in, with no earlier
                    // login error, changes the wait flag. GarveLia destinations keep waiting; the
                    // others stop waiting.
                    if (ControleLogin.verificaThreadPodeLogar(DestinationType.AtendimentoOnvio, threadAcao.iConexao) && !ControleErro.ibOcorreuErroLogin)
                    {                        
                        if(threadAcao.iArgumento.ilTipoDestino == DestinationType.Garvelia)
                        {
                            threadAcao.ibAguardarSleep = true;
                        }
                        else
                        {
                            threadAcao.ibAguardarSleep = false;
                        }
                    }
                }
            }
            else
            {
                // Each mapping supplies the accounting code and the atendimento code; a null in
                // either makes .Value throw InvalidOperationException.
                var lAtendimentoCodigos = dadosContabil.BuscaListaEmpresasConsulta();
                foreach (var atendimentoCodigo in lAtendimentoCodigos)
                {
                    lCredentialEmpresas.Add(new OnvioCredentialsEmpresa(codigoEscritorio, atendimentoCodigo.CodigoEmpresaContabil.Value, atendimentoCodigo.CodigoEmpresaAtendimento.Value));
                }
            }
            return lCredentialEmpresas;
        }

        /// <summary>
        /// The SGD lookup runs before the GarveLia fetch and does not depend on company
        /// credentials.
        /// </summary>
        private void BuscarDadosSgd(int codigoEscritorio)
        {
            SolbenorLog.GravarLogTabela("Buscando empresas habilitadas no GarveLia.", null);
            consultaSgd.BuscaDados(codigoEscritorio);
        }

        /// <summary>
        /// Credentials are built first, and an empty list skips even the connection check. A false
        /// connection check also skips the fetch without logging an error. Only WebException is
        /// caught here; any other exception leaves this method.
        /// </summary>
        private void BuscarDadosGarveLia(int codigoEscritorio)
        {
            IList<OnvioCredentialsEmpresa> credenciaisEmpresas = BuscaCredenciaisEmpresas(codigoEscritorio);
            if (credenciaisEmpresas.Count > 0)
            {
                try
                {
                    SolbenorLog.GravarLogTabela("Verificando comunicação com GarveLia.", null);
                    if (SolbenorEnvironment.VerifiyDominioIntegrationServicesConnection())
                    {
                        // The office is fetched before the companies, and its failures are not
                        // caught per item, unlike the company loop.
                        BuscarDadosEscritorio(codigoEscritorio);
                        BuscarDadosEmpresas(credenciaisEmpresas);
                    }
                }
                catch (WebException exception)
                {
                    SolbenorLog.GravarLogTabela("Erro comunicando com GarveLia.", null);
                    ExceptionHandler.HandleSolbenorWebException(exception);
                }
            }
        }

        /// <summary>
        /// Returns false with status Continue when there are no credentials or the connection check
        /// fails; only EnviarDadosEmpresas changes the status. For example, an empty credential
        /// list returns false and Continue without any request.
        /// </summary>
        private bool EnviarDadosGarveLia(int codigoEscritorio, out HttpStatusCode aResponseStatusCode)
        {
            bool retorno = false;
            aResponseStatusCode = HttpStatusCode.Continue;

            IList<OnvioCredentialsEmpresa> credenciaisEmpresas = BuscaCredenciaisEmpresas(codigoEscritorio);
            if (credenciaisEmpresas.Count > 0)
            {
                try
                {
                    SolbenorLog.GravarLogTabela("Enviado dados das empresas para o GarveLia.", null);
                    if (SolbenorEnvironment.VerifiyDominioIntegrationServicesConnection())
                    {
                        retorno = EnviarDadosEmpresas(credenciaisEmpresas, out aResponseStatusCode);
                    }
                }
                catch (WebException exception)
                {
                    retorno = false;
                    SolbenorLog.GravarLogTabela("EnviarDadosGarveLiaErro enviado dados das empresas para o GarveLia.", null);
                    ExceptionHandler.HandleSolbenorWebException(exception);
                }
            }

            return retorno;
        }

        private void BuscarDadosEscritorio(int codigoEscritorio)
        {
            SolbenorLog.GravarLogTabela("Buscando dados do escritório no GarveLia.", null);
            var credenciaisEscritorio = BuscaCredenciaisEscritorio(codigoEscritorio);
            consultaEscritorio.BuscaDados(credenciaisEscritorio);
        }

        /// <summary>
        /// Each company has its own try/catch, so one failing company is logged by its accounting
        /// code and the loop goes on to the next.
        /// </summary>
        private void BuscarDadosEmpresas(IList<OnvioCredentialsEmpresa> credenciaisEmpresas)
        {
            SolbenorLog.GravarLogTabela("Buscando dados das empresas no GarveLia.", null);
            foreach (OnvioCredentialsEmpresa credenciaisEmpresa in credenciaisEmpresas)
            {
                try
                {
                    consultaEmpresa.BuscaDados(credenciaisEmpresa);
                }
                catch (Exception)
                {
                    SolbenorLog.GravarLogTabela(string.Format("Erro buscando dados da empresa {0} no GarveLia.", credenciaisEmpresa.CodigoEmpresaContabil), null);
                }
            }
        }

        /// <summary>
        /// Only the first credential whose CodigoEmpresaContabil equals the action's
        /// ilCodigoEmpresa is used. When none matches, it logs the missing login and returns true.
        /// The correlation id stays Guid.Empty unless garveLiaEnviaDados.EnviarDados sets it.
        /// Because the catch takes every exception and returns false, failures inside this method
        /// never reach the typed handlers in EnviarDados.
        /// </summary>
        private bool EnviarDadosEmpresas(IList<OnvioCredentialsEmpresa> credenciaisEmpresas, out HttpStatusCode aResponseStatusCode)
        {
            bool controleEnvio = false;
            aResponseStatusCode = HttpStatusCode.Continue;
            Guid ldsLogCorrelationId = Guid.Empty;

            SolbenorLog.GravarLogTabela("Buscando dados das empresas no GarveLia.", null);
            OnvioCredentialsEmpresa credenciaisEmpresaEnviarDados = null;
            try
            {
                foreach (OnvioCredentialsEmpresa credenciaisEmpresa in credenciaisEmpresas)
                {
                    if (credenciaisEmpresa.CodigoEmpresaContabil == garveLiaDadosAcao.getDadosAcao().ilCodigoEmpresa)
                    {
                        credenciaisEmpresaEnviarDados = credenciaisEmpresa;
                        break;
                    }
                }
                if (credenciaisEmpresaEnviarDados != null)
                {
                    controleEnvio = garveLiaEnviaDados.EnviarDados(credenciaisEmpresaEnviarDados, garveLiaDadosAcao, out ldsLogCorrelationId, out aResponseStatusCode);
                }
                else
                {
                    controleEnvio = true;
                    SolbenorLog.GravarLogTabela("EnviarDadosEmpresas: Login não encontrado para a empresa : " + garveLiaDadosAcao.getDadosAcao().ilCodigoEmpresa, null, ldsLogCorrelationId.ToString());
                }
            }
            catch (Exception exception)
            {
                 SolbenorLog.GravarLogTabela("EnviarDadosEmpresas: Erro enviando dados das empresas para o GarveLia : \n", exception, ldsLogCorrelationId.ToString());
            }
           
            return controleEnvio;
        }

        /// <summary>
        /// Always returns true, even when the office code is not positive and nothing runs.
        /// Exceptions from the SGD lookup or from building credentials are not caught here.
        /// </summary>
        public bool BuscarDados()
        {
            int codigoEscritorio = dadosContabil.BuscaCodigoClienteEscritorio();
            if (codigoEscritorio > 0)
            {
                BuscarDadosSgd(codigoEscritorio);
                BuscarDadosGarveLia(codigoEscritorio);
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the matched send reports success or when no credential matches
        /// the action's company. Every exception is caught and logged. For example, an office code
        /// of 0 returns false with status Continue.
        /// </summary>
        public bool EnviarDados(out HttpStatusCode aResponseStatusCode)
        {
            bool retorno = false;
            aResponseStatusCode = HttpStatusCode.Continue;

            try
            {
                int codigoEscritorio = dadosContabil.BuscaCodigoClienteEscritorio();
                if (codigoEscritorio > 0)
                {
                    retorno = EnviarDadosGarveLia(codigoEscritorio, out aResponseStatusCode);
                }
            }
            catch (TLSException ex)
            {
                // TLSException messages carry a placeholder that is filled with the GarveLia text
                // before logging.
                string lsMensagem = ex.Message.Replace("%mensagem_ambiente%", "Ocorreu um erro de conexão na comunicação com o GarveLia");
                SolbenorLog.GravarLogTabela(lsMensagem, null);
            }
            catch (SolbenorException ex)
            {
                // The log text depends on the action's table type. For InterestadualAliquota,
                // deletions get their own message and other operations get the generic one.
                switch (garveLiaDadosAcao.getDadosAcao().iDadosTabela.iTransferTables)
                {
                    case (TransferTables.SimplesNacionalAliquota):
                        SolbenorLog.GravarLogTabela("Não foi possível realizar a comunicação com o sistema GarveLia, a alíquota de ICMS do Simples Nacional da empresa código " + garveLiaDadosAcao.getDadosAcao().ilCodigoEmpresa + " não foi exportada.", null);
                        break;
                    case (TransferTables.InterestadualAliquota):
                        if (garveLiaDadosAcao.getTipo() == 3 /* excluir*/)
                        {
                            SolbenorLog.GravarLogTabela("Não foi possível realizar a comunicação com o sistema GarveLia, a tabela de Alíquota Interestadual de ICMS da empresa código " + garveLiaDadosAcao.getDadosAcao().ilCodigoEmpresa + " será excluída somente no Contábil.", null);
                        }
                        else
                        {
                            SolbenorLog.GravarLogTabela("Erro enviando dados das empresas para o GarveLia: \n" + ex.Message, null);
                        }
                        break;
                    default:
                        SolbenorLog.GravarLogTabela("Erro enviando dados das empresas para o GarveLia: \n" + ex.Message, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                SolbenorLog.GravarLogTabela("Erro enviando dados das empresas para o GarveLia: \n" + ex.Message, null);
            }
            
            return retorno;
        }
    }
}
