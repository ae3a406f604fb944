/*
 * Handles failed webhook responses for the OBT sender, with the same mapping as
 * ClearDatabaseCore.Treatment except that NotFound becomes -102 instead of -104. Its pending check
 * always answers true. The constructor sets up the connection, repository and logger that the
 * class keeps.
 */
using System.Net;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using atendimento.Enums;
using atendimento.AtendimentoOnvio.Core;
using atendimento.AtendimentoOnvio.Comunicacao;
using atendimento.AtendimentoOnvio.Base;
using DatabaseManager = 꽫.AtendimentoRepositorio;
using EventLogger = 꽀.LogGrupo;

namespace atendimento.AtendimentoOnvio.Custos.Banco
{
	public class ControlOBT
    {
        private MultiConexaoSybase _sybaseConnection;
        private DatabaseManager _databaseManager;
        private EventLogger _eventLogger;

        public ControlOBT(MultiConexaoSybase pSybaseConnection)
        {
            _sybaseConnection = pSybaseConnection;
            _databaseManager = new DatabaseManager(_sybaseConnection);
            _eventLogger = new EventLogger();
            _eventLogger.DefinirConexao(_sybaseConnection);
        }

        /// <summary>
        /// True means the response was handled here: NotFound or Conflict when the post failed, or
        /// Forbidden in any case. False sends the caller to its default handling. Success is set to
        /// false first in every case.
        /// </summary>
        public bool Treatment(WebRequestResult pWebRequestResult, HTTPServiceResult pHttpServiceResult, AbstractPost pPost)
        {
            pWebRequestResult.SetSuccess(false);
            bool retorno = false;

            if (!pPost.RequestSucceeded())
            {
                switch (pHttpServiceResult.HttpStatusCode())
                {
                    case HttpStatusCode.NotFound:
                        pWebRequestResult.SetErrorCode(-102L);
                        retorno = true;
                        break;
                    case HttpStatusCode.Conflict:
                        {
                            pWebRequestResult.SetErrorCode(-105L);
                            // A Conflict body must contain the stack-trace key and at least one
                            // detail, otherwise parsing or indexing throws out of this method.
                            var jsonObj = JObject.Parse(pHttpServiceResult.StrOutMessage());
                            var model = JsonConvert.DeserializeObject<Webhook_Object_Conflict>(pHttpServiceResult.StrOutMessage());
                            var result = new Webhook_Object() { error = new Webhook_Object.ErrorInfo {
                                code = model.Id,
                                message = model.details[0].issue,
                                stackTrace = jsonObj[StringsValue._strStackTrace].ToString()
                            }};
                            pPost.ReportRequestExecution(result);
                            retorno = true;
                        }
                        break;
                }
            }
            // Because this is outside the switch, Forbidden yields -106 even when the post reports
            // success; URLShortDatabaseOBT_RobotDelete reacts to -106 by delaying.
            if (pHttpServiceResult.HttpStatusCode() == HttpStatusCode.Forbidden)
            {
                pWebRequestResult.SetErrorCode(-106L);
                retorno = true;
            }
            return retorno;
        }

		/// <summary>
		/// Always true, with no query, so UrlShortControlOBT receives true for every post.
		/// </summary>
		public bool DontVerifyPending(AbstractPostInClearDatabase pInClearDatabase)
		{
			return true;
		}

        /// <summary>
        /// Delegates the cost-module check to ConfiguracaoRepository on the stored connection.
        /// </summary>
        protected bool ValidaModuloCustos()
        {
            var repoConfig = new ConfiguracaoRepository(_sybaseConnection);

            return repoConfig.ValidaModuloCustos();
        }
    }
}
