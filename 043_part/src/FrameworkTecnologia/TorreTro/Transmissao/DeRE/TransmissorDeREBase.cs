/*
 * Serves as the base transmitter for DeRE jobs and builds a fresh worker on each call.
 * EnviarInformativo creates a TransmissorDeREWebService and ConsultarRetorno creates a
 * ConsultaLoteDeRE worker. Each worker gets this instance's connection, parameters and DB log, is
 * run, and any exception becomes a logged Error. ObterClientId gives subclasses a token lookup
 * through a per-instance factory, and records a message when the factory reports HTTP 429. The job
 * queue stored by FncSetJobFila is forwarded only to the return query.
 */
using atendimento.Enums;
using atendimento.Transmissao.DeRE;
using FrameworkTecnologia.TorreTro.Entidades.FilaDeRE;
using FrameworkTecnologia.TorreTro.Entidades.Parametros;
using Newtonsoft.Json;
using OnvioMessenger.FrameworkTecnologia;
using System;
using System.Net;
using JobFila = 꽀.ControleDestino;
using TransmissorResponseDeRE = 꼻.DeREEnvioMensagem;

namespace FrameworkTecnologia.TorreTro.Transmissao.DeRE
{
    public class TransmissorDeREBase : TransmissorClienteBase
    {
        /// <summary>
        /// One factory per transmitter; RequisitarObterClientIdCauseRetry reads its StatusCode()
        /// after GetClientId has run.
        /// </summary>
        private readonly ObterClientIdFactory oObterClientIdFactory = new ObterClientIdFactory();
        private JobFila oJobFila;
        protected TransmissorUtilsDeRE oTransmissorUtilsDeRE;
        protected TransmissorResponseDeRE oTransmissorResponseDeRE;

        protected JobFila FncJobFila()
        {
            return oJobFila;
        }

        public void FncSetJobFila(JobFila value)
        {
            oJobFila = value;
        }

        public GeneralReturns EnviarInformativo()
        {
            try
            {
                // The worker is a separate transmitter instance, so connection, parameters and log
                // are copied onto it before Executar; unlike the return query it is not given the
                // job queue.
                TransmissorDeREWebService oTransmissorWebService = new TransmissorDeREWebService();
                oTransmissorWebService.FncSetConexao(this.FncConexao());
                oTransmissorWebService.oParametros = oParametros;
                oTransmissorWebService.FncSetLogDB(FncLogDB());
                return oTransmissorWebService.Executar();
            }
            catch (Exception ex)
            {
                FncLogDB().GravarLog(Textos.strErroEfdReinfExecutar + ex.Message, 1, 0, SolutionCodes.None);
                return GeneralReturns.Error;
            }
        }

        public GeneralReturns ConsultarRetorno()
        {
            try
            {
                꽋.ConsultaLoteDeRE oTransmissorWebService = new 꽋.ConsultaLoteDeRE();
                oTransmissorWebService.FncSetConexao(this.FncConexao());
                oTransmissorWebService.oParametros = oParametros;
                oTransmissorWebService.FncSetLogDB(FncLogDB());
                oTransmissorWebService.FncSetJobFila(this.FncJobFila());
                return oTransmissorWebService.Executar();
            }
            catch (Exception ex)
            {
                FncLogDB().GravarLog(Textos.strErroEfdReinfConsultarRetorno + ex.Message, 1, 0, SolutionCodes.None);
                return GeneralReturns.Error;
            }
        }

        /// <summary>
        /// Looks up the token for the company id in oTransmissorUtilsDeRE, so that field must be
        /// set first. A null or empty token is returned as is; only when it comes with a 429 from
        /// the factory is the excess-connections message stored through GravarMensagem and logged.
        /// </summary>
        protected string ObterClientId()
        {
            string strClientId = oObterClientIdFactory.GetClientId(this, this.oTransmissorUtilsDeRE.iIdEmpresa, FncLogDB());
            if (string.IsNullOrEmpty(strClientId) && RequisitarObterClientIdCauseRetry())
            {
                string strMensagem = Textos.strEfdReinfErrorExcessoConexoesEFDReinf;
                this.GravarMensagem(strMensagem);
                FncLogDB().GravarLog(strMensagem, 1, 0, SolutionCodes.None);
            }
            return strClientId;
        }

        /// <summary>
        /// True only when the factory holds a status code and it equals 429 (Too Many Requests); no
        /// status code gives false.
        /// </summary>
        private bool RequisitarObterClientIdCauseRetry()
        {
            if (oObterClientIdFactory.StatusCode().HasValue)
            {
                return oObterClientIdFactory.StatusCode().Value == (HttpStatusCode)429;
            }
            return false;
        }

        /// <summary>
        /// Empty hook; TransmissorDeREWebService overrides it to store the message on the current
        /// request's TipoDeRE.
        /// </summary>
        protected virtual void GravarMensagem(string pstrMensagem)
        {
        }
    }
}
