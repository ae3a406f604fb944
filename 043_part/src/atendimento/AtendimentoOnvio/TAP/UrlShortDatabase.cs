/*
 * Base request core for cost posts, adding two lookups to AbstractURLShort. CheckBatchResult reads
 * the batch result at the post's webhook URL, stores it on the post and turns its status into a
 * GeneralReturns value, marking the execution group WithError when the outcome is Error.
 * SearchEvent queries the event definition URL and, on a match, stores the first event's id and
 * item URL on the post. GetBodyRequest and EventDefinitionUrl fill the notice placeholder in the
 * post's event definition.
 */
using System;
using System.Collections.Generic;
using atendimento.Enums;
using Newtonsoft.Json;
using atendimento.AtendimentoOnvio.Core;
using atendimento.AtendimentoOnvio.Comunicacao;
using atendimento.AtendimentoOnvio.Custos.Banco;
using EventIdentifier = atendimento.AtendimentoOnvio.SimpleDtoWithId;

namespace atendimento.AtendimentoOnvio.TAP
{
    public class UrlShortDatabase : AbstractURLShort
    {
        /// <summary>
        /// Sends a GET to the post's DataWebhook and reads the body as a BatchResult using the
        /// request's content type.
        /// </summary>
        public GeneralReturns CheckBatchResult()
        {
            GeneralReturns returns;
            WebRequestResult wrResult;
            HTTPServiceResult httpServiceResult;
            AbstractURLShort.Request request = new AbstractURLShort.Request();
            request.SetUrl(PostInClearDatabase().DataWebhook());
            request.SetMethod(HttpService.EMethod.GET);
            request.SetContentType(StringsValue._strContentType);

            wrResult = SendRequest(request);
            if (wrResult.Success())
            {
                httpServiceResult = (HTTPServiceResult)wrResult.Value();
                wrResult = DeserializeBatchResult(httpServiceResult.StrOutMessage(), request.ContentType());
                if (wrResult.Success())
                {
                    PostInClearDatabase().SetBatchResult((BatchResult)wrResult.Value());

                    // SUCCESS gives Success, PENDING and IN_PROGRESS give
                    // AbortRequestDontVerifyRetry, ERROR gives Error, and any other status gives
                    // AbortRequest. Each case registers the raw result with its own message.
                    switch (PostInClearDatabase().BatchResult().Status)
                    {
                        case CostItemBatchResultStatus.SUCCESS:
                            returns = GeneralReturns.Success;
                            RegisterResult(request, httpServiceResult, StringsValue._strBatchSuccess);
                            break;
                        case CostItemBatchResultStatus.PENDING:
                        case CostItemBatchResultStatus.IN_PROGRESS:
                            returns = GeneralReturns.AbortRequestDontVerifyRetry;
                            RegisterResult(request, httpServiceResult, StringsValue._strBatchInProgress);
                            break;
                        case CostItemBatchResultStatus.ERROR:
                            RegisterResult(request, httpServiceResult, StringsValue._strBatchError);
                            // Only the first error's message is recorded; the ERROR case expects
                            // Errors to hold at least one item, otherwise indexing throws.
                            ErrorHistory.Register(PostInClearDatabase().BatchResult().Errors[0].Message);
                            returns = GeneralReturns.Error;
                            break;
                        default:
                            returns = GeneralReturns.AbortRequest;
                            RegisterResult(request, httpServiceResult, StringsValue._strBatchAborted);
                            break;
                    }
                }
                else
                {
                    // A body that cannot be read as a BatchResult counts as Error, so it also
                    // marks the group.
                    ErrorHistory.Register(wrResult.ErrorMessage());
                    returns = GeneralReturns.Error;
                }
            }
            else
            {
                // A transport failure keeps the request's error code when it parses to
                // GeneralReturns, and otherwise gives Error.
                returns = UtilGeneralReturns.TryParse(wrResult.ErrorCode(), GeneralReturns.Error);
            }

            // Only Error marks the group; AbortRequest and AbortRequestDontVerifyRetry leave it
            // unchanged. Example: an IN_PROGRESS batch returns AbortRequestDontVerifyRetry without
            // touching the group.
            if (returns == GeneralReturns.Error)
            {
                ExecutionGroup().AtualizarStatusGrupo(ExecutionGroupStatus.WithError);
            }

            return returns;
        }

        /// <summary>
        /// A failure becomes an unsuccessful result whose message carries the exception text and
        /// the raw content, and it is logged before returning. The XML default applies only when no
        /// format is passed.
        /// </summary>
        private WebRequestResult DeserializeBatchResult(string pContent, string pFormat = "application/xml")
        {
            WebRequestResult wrResult;

            try
            {
                wrResult = new WebRequestResult();
                wrResult.SetValue(Deserialize<BatchResult>(pContent, pFormat, false));
                wrResult.SetSuccess(true);
            }
            catch (Exception ex)
            {
                wrResult = new WebRequestResult(false, ex.Message + StringsValue._strConteudo + pContent);
                Logger().GravarLog(wrResult.ErrorMessage(), 1L, 0L, SolutionCodes.None);
            }

            return wrResult;
        }

        /// <summary>
        /// POST bodies are the event definition with only the notice placeholder filled; the user
        /// id placeholder is not replaced here, unlike in the OBT core's UpdateBodyRequisicao.
        /// Every other method uses the stored webhook URL.
        /// </summary>
        public override string GetBodyRequest(HttpService.EMethod pMethod)
        {
            string body;

            if (pMethod == HttpService.EMethod.POST)
            {
                body = ((AbstractPostInClearDatabase)PostInClearDatabase()).EventDefinition().Definition().Replace(StringsValue._strNotice, ((AbstractPostInClearDatabase)PostInClearDatabase()).EventDefinition().Notice().ToString());
            }
            else
            {
                body = PostInClearDatabase().DataWebhook();
            }

            return body;
        }

        /// <summary>
        /// Gives the same text as the POST body; SearchEvent uses it as the query URL and as the
        /// base of the event item URL.
        /// </summary>
        public string EventDefinitionUrl()
        {
            return ((AbstractPostInClearDatabase)PostInClearDatabase()).EventDefinition().Definition().Replace(StringsValue._strNotice, ((AbstractPostInClearDatabase)PostInClearDatabase()).EventDefinition().Notice().ToString());
        }

        /// <summary>
        /// Sends a GET to the event definition URL with pParameters as the query; success means at
        /// least one event came back.
        /// </summary>
        public GeneralReturns SearchEvent(string pParameters)
        {
            GeneralReturns returns;
            WebRequestResult wrResult;
            HTTPServiceResult httpServiceResult;
            AbstractURLShort.Request request = new AbstractURLShort.Request();
            request.SetUrl(EventDefinitionUrl());
            request.SetParameters(pParameters);
            request.SetContentType(StringsValue._strContentType);
            request.SetMethod(HttpService.EMethod.GET);

            wrResult = SendRequest(request);
            if (wrResult.Success())
            {
                httpServiceResult = (HTTPServiceResult)wrResult.Value();

                try
                {
                    // A non-JSON body, a literal null body (which yields a null list) or an id
                    // that is not a Guid all throw inside this try, and each ends as Error after
                    // the raw response is logged.
                    List<EventIdentifier> events = JsonConvert.DeserializeObject<List<EventIdentifier>>(httpServiceResult.StrOutMessage());

                    if (events.Count > 0)
                    {
                        returns = GeneralReturns.Success;
                        // Only the first event is used. Its item URL is the definition URL plus
                        // the separator plus the id, and it becomes the post's DataWebhook, which
                        // CheckBatchResult then reads.
                        PostInClearDatabase().SetEventId(new Guid(events[0].Id));
                        PostInClearDatabase().SetDataWebhook(EventDefinitionUrl() + StringsValue._strSeparadorUrl + events[0].Id);
                    }
                    else
                    {
                        // An empty list gives Error, with the not-found message set on the post.
                        returns = GeneralReturns.Error;
                        ((AbstractPostInClearDatabase)PostInClearDatabase()).SetErrorMessage(StringsValue._strEventoNaoEncontrado);
                    }
                }
                catch (Exception ex)
                {
                    Logger().GravarLog(StringsValue._strErroDeserializacao + ex.Message + StringsValue._strRetorno + httpServiceResult.StrOutMessage(), 1L, 0L, SolutionCodes.None);
                    returns = GeneralReturns.Error;
                }
            }
            else
            {
                returns = UtilGeneralReturns.TryParse(wrResult.ErrorCode(), GeneralReturns.Error);
            }

            return returns;
        }

        public UrlShortDatabase()
        {
        }
    }
}
