/*
 * Walks the records returned by a query, asks a REST service about each one and stores the
 * outcome. 꽀 binds six fixed codes into its query, passes each returned ID to GetRequesterResult,
 * and stops early once the shared ControleDestino reports a stop. GetRequesterResult reads a
 * status code and four IDs from the JSON reply and records the code through SaveEvent. Depending
 * on the code, it then does nothing, or fetches the solicitation text and sends one request per
 * card ID found in it, or saves the raw reply. Every request carries the two headers loaded by the
 * base constructor.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace 꽷
{
    public class 꽷꼟 : 꽀.RoteadorSolicitacoes
    {
        public 꽷꼟(MultiConexaoSybase conexão, 꽀.LogGrupo conexaoAmbiente, 꽀.ControleDestino destinoControle) : base(conexão, conexaoAmbiente, destinoControle)
        {
        }
        public GeneralReturns 꽀()
        {
            GeneralReturns comando = GeneralReturns.Error;
            long oportunidade = 0;
            StringBuilder sqlCommands = new StringBuilder();
            sqlCommands.Length = 0;
            //busca por filas de execução que estão criadas em banco
            sqlCommands.Append(a.gv.꼣꽹());
            sqlCommands.Append(a.gv.꼣꽜());
            sqlCommands.Append(a.gv.꼣꽾());
            ODBCManager fnConsulta = new ODBCManager()
            {
                CommandModel = sqlCommands.ToString(),
                TableName = a.gv.꼣꾍()
            };

            // These six literal codes are bound as text arguments of the query; the record IDs it
            // returns are read from a single column.
            fnConsulta.AddArgumentsValue(a.gv.꾅꽟(), "150");
            fnConsulta.AddArgumentsValue(a.gv.꾅꽌(), "201");
            fnConsulta.AddArgumentsValue(a.gv.꾅꼸(), "401");
            fnConsulta.AddArgumentsValue(a.gv.꼲꽼(), "400");
            fnConsulta.AddArgumentsValue(a.gv.꼲꽵(), "402");
            fnConsulta.AddArgumentsValue(a.gv.꼲꼹(), "500");

            using (DataTable ExecutionRegister = fnBaseConexões.GetDataTable(fnConsulta))
            {
                //caso tenha filas em execução ele inicia o evento de execução
                if (ExecutionRegister.Rows.Count > 0)
                {
                    for (int i = 0; i < ExecutionRegister.Rows.Count; i++)
                    {
                        oportunidade = Convert.ToInt64(ExecutionRegister.Rows[i][a.gv.꼣꼳()]);
                        // comando is overwritten on each pass, so the method returns the result
                        // for the last row processed. For example, rows yielding Success and then
                        // None return None. With no rows it returns Error.
                        comando = GetRequesterResult(oportunidade);
                        // The stop flag is checked only after a row finishes, so the record in
                        // progress is always completed before the loop ends.
                        if (fnControleDestino.Parado())
                        {
                            break;
                        }
                    }
                    // This entry is logged whether the loop ran to the end or broke on a stop.
                    fnAmbiente.GravarLog(a.gv.꼣꼙(), 1L, 0L, SolutionCodes.None);

                }
                else
                {
                    //no executions in progress closing
                    fnAmbiente.GravarLog(a.gv.꼣꽡(), 1L, 0L, SolutionCodes.None);
                }
            }
            return comando;
        }
        private GeneralReturns GetRequesterResult(long idOportunidade)
        {
            GeneralReturns comando = GeneralReturns.Error;
            long statusCode = 0;
            long oportunityId = 0;
            long enterpriseId = 0;
            long consortiumId = 0;
            long datapointId = 0;
            string fnSolicitationXML = a.gv.꽵();
            string statusMonitoramento = (a.gv.꼣꽽() + idOportunidade);

            꽀.RequisicaoRestServico APIConfigs = new 꽀.RequisicaoRestServico(a.gv.꼣꽘());
            SetGlobalConfigs(ref APIConfigs);

            // The record ID goes as the request argument, and the reply exposes its HTTP status
            // and body.
            꽀.RespostaRestServico ResultRequest = APIConfigs.Enviar(idOportunidade.ToString());

            if (ResultRequest.GetStatusCode() == HttpStatusCode.OK)
            {
                // JObject.Parse throws on a body that is not a JSON object, and no catch in this
                // class handles that exception.
                JObject jsonFormatado = JObject.Parse(ResultRequest.GetConteudo());
                // A reply without the status key leaves comando at Error and records no event.
                if (jsonFormatado[a.gv.꼻꽮()] != null)
                {
                    statusCode = Convert.ToInt64(jsonFormatado[a.gv.꼻꽮()]);
                    oportunityId = Convert.ToInt64(jsonFormatado[a.gv.꼣꼝()][a.gv.꽷꽌()]);
                    enterpriseId = Convert.ToInt64(jsonFormatado[a.gv.꼣꼝()][a.gv.꼣꽶()]);
                    consortiumId = Convert.ToInt64(jsonFormatado[a.gv.꼣꼝()][a.gv.꼣꽊()]);
                    datapointId = Convert.ToInt64(jsonFormatado[a.gv.꼣꼝()][a.gv.꼣꽲()]);
                    // The code is recorded before the switch, so it is stored even for codes the
                    // switch does not list.
                    SaveEvent(idOportunidade, statusCode);

                    // Codes not listed below leave comando at Error.
                    switch (statusCode)
                    {
                        case 100:
                        case 101:
                        case 200:
                            comando = GeneralReturns.None;
                            break;
                        case 201:
                            // Success here needs the second request to return OK. A RetryRequest
                            // leaves comando at Error and saves nothing.
                            if (GetSolicitationXML(idOportunidade, ref fnSolicitationXML) == GeneralReturns.Success)
                            {
                                // The four IDs fill the optional arguments in order. The result of
                                // the per-card requests that follow does not change comando.
                                SaveIntegracao(idOportunidade, fnSolicitationXML, oportunityId, enterpriseId, consortiumId, datapointId);
                                GetSolicitationYPipefy(idOportunidade, fnSolicitationXML);
                                comando = GeneralReturns.Success;
                            }
                            break;
                        case 400:
                        case 401:
                        case 500:
                            // For these codes the whole reply body is saved, with all four numeric
                            // arguments left at 0.
                            SaveIntegracao(idOportunidade, ResultRequest.GetConteudo());
                            comando = GeneralReturns.Success;
                            break;
                    }
                }
            }
            else
            {
                // statusCode is still 0 on this branch, so ShowStatus computes 0 - 100 = -100,
                // matches no case and appends its default text.
                fnAmbiente.GravarLog((statusMonitoramento + ShowStatus(statusCode) + a.gv.꼣꾇()), 1L, 0L, SolutionCodes.None);
                // A non-OK HTTP reply returns None, the same value as codes 100, 101 and 200.
                comando = GeneralReturns.None;
            }
            return comando;
        }

        private GeneralReturns GetSolicitationYPipefy(long oportunidade, string fnSolicitation)
        {
            GeneralReturns comando = GeneralReturns.Error;

            List<long> CardsIDs = new List<long>();
            // When no card ID is found, no request is sent and the method returns Error.
            CardsIDs = recoverIssueByPipefy(fnSolicitation);
            if (CardsIDs.Count > 0)
            {
                꽀.RequisicaoRestServico APIConfigs;
                꽀.RespostaRestServico ResultRequest;
                foreach (long IdIssue in CardsIDs)
                {
                    // The URL comes from a template with two placeholders, replaced by the record
                    // ID and the card ID.
                    APIConfigs = new 꽀.RequisicaoRestServico(a.gv.꼣꽴().Replace(a.gv.꼣꾕(), oportunidade.ToString()).Replace(a.gv.꼣꽬(), IdIssue.ToString()));
                    SetGlobalConfigs(ref APIConfigs);
                    ResultRequest = APIConfigs.Enviar(a.gv.꽵());

                    if (ResultRequest.GetStatusCode() == HttpStatusCode.OK)
                    {
                        // Each OK reply is stored at once, so rows written before a later failure
                        // remain in place.
                        insertNewCall(oportunidade, IdIssue, ResultRequest.GetConteudo());
                        comando = GeneralReturns.Success;
                    }
                    else
                    {
                        comando = GeneralReturns.Error;
                    }
                    // The first failing card ends the loop with Error even if earlier cards
                    // succeeded, so Success means every card got OK.
                    if (comando == GeneralReturns.Error)
                    {
                        break;
                    }
                }
            }
            return comando;
        }
        /// <summary>
        /// Runs one command that binds the record ID, the card ID and the card's reply body.
        /// </summary>
        private void insertNewCall(long oportunidade, long CardId, string Card)
        {
            StringBuilder sqlCommands = new StringBuilder();
            sqlCommands.Length = 0;
            sqlCommands.Append(a.gv.꼣꽕());
            ODBCManager fnConsulta = new ODBCManager()
            {
                CommandModel = sqlCommands.ToString(),
                TableName = a.gv.꼣꼶()
            };
            fnConsulta.AddArgumentsValue(a.gv.꼣꼟(), oportunidade.ToString());
            fnConsulta.AddArgumentsValue(a.gv.꼣꾒(), CardId.ToString());
            fnConsulta.AddArgumentsValue(a.gv.꾉꽓(), Card);
            fnBaseConexões.ExecuteCommand(fnConsulta);
        }
        /// <summary>
        /// Two regex passes. The first finds candidate matches in the text and the second pulls the
        /// number out of each match. No matches give an empty list. A match where the second pass
        /// finds nothing, or finds digits beyond the Int64 range, makes Convert.ToInt64 throw.
        /// </summary>
        private List<long> recoverIssueByPipefy(string CardID)
        {
            string findIssue = a.gv.꽵();
            List<long> SolicitationID = new List<long>();
            MatchCollection IssuesFind = Regex.Matches(CardID, a.gv.꼣꽞());
            //add nos regs de tarefas					    
            for (int i = 0; i < IssuesFind.Count; i++)
            {
                findIssue = IssuesFind[i].ToString();
                findIssue = Regex.Match(findIssue, a.gv.꼣꼧()).ToString();
                SolicitationID.Add(Convert.ToInt64(findIssue));
            }
            return SolicitationID;
        }

        private GeneralReturns GetSolicitationXML(long oportunidade, ref string fnSolicitationXML)
        {
            GeneralReturns comando = GeneralReturns.Error;

            // Unlike the card requests, this request puts the record ID in the argument rather
            // than in the URL.
            꽀.RequisicaoRestServico APIConfigs = new 꽀.RequisicaoRestServico(a.gv.꼣꽝());
            SetGlobalConfigs(ref APIConfigs);
            꽀.RespostaRestServico ResultRequest = APIConfigs.Enviar(oportunidade.ToString());

            if (ResultRequest.GetStatusCode() == HttpStatusCode.OK)
            {
                fnSolicitationXML = ResultRequest.GetConteudo();
                comando = GeneralReturns.Success;
            }
            else
            {
                // On failure the ref argument keeps its incoming value, and the caller acts only
                // on Success.
                comando = GeneralReturns.RetryRequest;
            }
            return comando;
        }
        private void SaveEvent(long oportunidade, long statusCode)
        {
            // A command runs only when the stored code differs from the new one, so repeated
            // replies with the same code are written once. For example, if 201 is stored, a reply
            // of 201 is skipped and a reply of 400 is written.
            if (CheckEventCode(oportunidade, statusCode))
            {
                string strCommand = a.gv.꼣꼜();
                ODBCManager fnConsulta = new ODBCManager()
                {
                    CommandModel = strCommand,
                    TableName = a.gv.꼣꽠()
                };
                fnConsulta.AddArgumentsValue(a.gv.꼣꼽(), statusCode.ToString());
                fnConsulta.AddArgumentsValue(a.gv.꼣꼟(), oportunidade.ToString());
                fnBaseConexões.ExecuteCommand(fnConsulta);
            }
        }
        /// <summary>
        /// Returns false only when the first row exists and its code equals statusCode. No row, or
        /// a different code, returns true.
        /// </summary>
        private bool CheckEventCode(long oportunidade, long statusCode)
        {
            string strCommand = a.gv.꼣꼡();
            ODBCManager fnConsulta = new ODBCManager()
            {
                CommandModel = strCommand,
                TableName = a.gv.꼣꽠()
            };
            fnConsulta.AddArgumentsValue(a.gv.꼣꼟(), oportunidade.ToString());
            using (DataTable ExecutionRegister = fnBaseConexões.GetDataTable(fnConsulta))
            {
                if (ExecutionRegister.Rows.Count > 0 && Convert.ToInt64(ExecutionRegister.Rows[0][a.gv.꼣꼽()]) == statusCode)
                {
                    return false;
                }
            }
            return true;
        }
        private void SaveIntegracao(long oportunidade, string fnSolicitationXML, long error = 0, long JsonData01 = 0, long JsonData02 = 0, long JsonData03 = 0)
        {
            StringBuilder sqlCommands = new StringBuilder();
            // Both callers' payloads go through this single substring replacement before binding.
            fnSolicitationXML = fnSolicitationXML.Replace(a.gv.꼨꽻(), a.gv.꼨꽥());
            sqlCommands.Length = 0;
            sqlCommands.Append(a.gv.꼣꼯());
            ODBCManager fnConsulta = new ODBCManager()
            {
                CommandModel = sqlCommands.ToString(),
                TableName = a.gv.꼣꼿()
            };
            fnConsulta.AddArgumentsValue(a.gv.꼣꼟(), oportunidade.ToString());
            fnConsulta.AddArgumentsValue(a.gv.꾉꽓(), fnSolicitationXML);
            // On the 201 path these four positions carry oportunityId, enterpriseId, consortiumId
            // and datapointId, in that order.
            fnConsulta.AddArgumentsValue(a.gv.꼣꽔(), error.ToString());
            fnConsulta.AddArgumentsValue(a.gv.꼣꽉(), JsonData01.ToString());
            fnConsulta.AddArgumentsValue(a.gv.꼣꼷(), JsonData02.ToString());
            fnConsulta.AddArgumentsValue(a.gv.꼣꼼(), JsonData03.ToString());
            fnBaseConexões.ExecuteCommand(fnConsulta);
        }
        /// <summary>
        /// Builds a label from a fixed prefix, the code, a suffix, and a text chosen by code range.
        /// Up to 200 the switch runs on code - 100, so 100, 101, 102, 103 and 200 hit cases 0, 1,
        /// 2, 3 and 100, and 101 and 102 share a text. 201 has its own branch. Above 201 the switch
        /// runs on code - 400, matching 400, 401, 402 and 500. Any other code, such as 0 or 202,
        /// gets the default text.
        /// </summary>
        private string ShowStatus(long error)
        {
            string erroString = a.gv.꼣꽚() + error.ToString() + a.gv.꽷꼲();
            if (error <= 200)
            {
                switch (error - 100)
                {
                    case 0:
                        erroString += a.gv.꼣꼪();
                        break;
                    case 1:
                        erroString += a.gv.꼣꽓();
                        break;
                    case 2:
                        erroString += a.gv.꼣꽓();
                        break;
                    case 3:
                        erroString += a.gv.꼣꽧();
                        break;
                    case 100:
                        erroString += a.gv.꼣꽨();
                        break;
                    default:
                        erroString += a.gv.꼣꾆();
                        break;
                }
            }
            else if (error == 201)
            {
                erroString += a.gv.꼣꾁();
            }
            else
            {
                switch (error - 400)
                {
                    case 0:
                        erroString += a.gv.꼣꽅();
                        break;
                    case 1:
                        erroString += a.gv.꼣꼛();
                        break;
                    case 2:
                        erroString += a.gv.꼣꼸();
                        break;
                    case 100:
                        erroString += a.gv.꼣꼭();
                        break;
                    default:
                        erroString += a.gv.꼣꾆();
                        break;
                }
            }

            return erroString;
        }
    }
}
