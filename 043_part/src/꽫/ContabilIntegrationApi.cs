/*
 * Builds query strings and request headers for a remote integration API, and wraps the Get, Post
 * and Delete helpers of GarveLiaApi for one company at a time. Each public method picks a query,
 * which is either a fixed string from gv or the result of a Build*Query helper that appends a
 * formatted date and, for document pages, a position. It then creates fresh headers through
 * CreateHeaders and returns the typed result of the call. The three write methods (SendDocument,
 * SendDocumentContent and UpdateDocument) return success as a bool and hand back the call id read
 * from the response headers. They catch and log exceptions thrown by the request itself instead of
 * rethrowing them. CreateHeaders fills the static CompanyId on first use, and every later call
 * reuses that value.
 */
using System;
using System.Collections.Generic;
using gv = a.gv;

namespace 꽫
{
    public static class ContabilIntegrationApi
    {
        /// <summary>
        /// Shared by all calls. CreateHeaders fills it from the session the first time it is empty
        /// and then sends it as the company header; while it stays Guid.Empty, the numeric company
        /// code is sent instead. Assigning it beforehand skips the session lookup.
        /// </summary>
        public static Guid CompanyId;
        private const string CallIdHeader = "x-call-id";
        private const string ChainIdHeader = "x-chain-id";
        private const string CompanyIdHeader = "x-company-id";

        /// <summary>
        /// Builds a document page query: the string from gv.꽍꽚() followed by gv.꽍꼪() formatted with
        /// the date as argument 0 and the position as argument 1. A null date is replaced by new
        /// DateTime(), which is DateTime.MinValue, so the format always receives a date. For
        /// example, date null and position 250 format DateTime.MinValue and 250.
        /// </summary>
        private static string BuildEdocDocumentsQuery(DateTime? date, long position)
        {
            return gv.꽍꽚() + string.Format(gv.꽍꼪(),
				(date == null ? new DateTime? (new DateTime()) : date), position);
        }

        /// <summary>
        /// Same shape as BuildEdocDocumentsQuery, with gv.꽍꽓() as the leading part; a null date
        /// again becomes DateTime.MinValue.
        /// </summary>
        private static string BuildCteDocumentsQuery(DateTime? date, long position)
        {
            return gv.꽍꽓() + string.Format(gv.꽍꼪(),
				(date == null ? new DateTime? (new DateTime()) : date), position);
        }

        /// <summary>
        /// Same shape as BuildEdocDocumentsQuery, with gv.꽍꽨() as the leading part.
        /// </summary>
        private static string BuildNfseDocumentsQuery(DateTime? date, long position)
        {
            return gv.꽍꽨() + string.Format(gv.꽍꼪(),
				(date == null ? new DateTime? (new DateTime()) : date), position);
        }

        /// <summary>
        /// Same shape as BuildEdocDocumentsQuery, with gv.꽍꽅() as the leading part.
        /// </summary>
        private static string BuildSelfDocumentsQuery(DateTime? date, long position)
        {
            return gv.꽍꽅() + string.Format(gv.꽍꼪(),
				(date == null ? new DateTime? (new DateTime()) : date), position);
        }

        /// <summary>
        /// Builds a change query. Without a date, only the base string from gv.꽍꽧() is returned and
        /// no date part is appended; with a date, gv.꽍꾁() formatted with that date is appended.
        /// </summary>
        private static string BuildCteChangesQuery(DateTime? date)
        {
            string tempVar = gv.꽍꽧();
            if (date != null)
            {
                tempVar += string.Format(gv.꽍꾁(), date);
            }
            return tempVar;
        }

        /// <summary>
        /// Follows the same null-date rule as BuildCteChangesQuery, starting from gv.꽍꼭().
        /// </summary>
        private static string BuildInactivatedChangesQuery(DateTime? date)
        {
            string tempVar = gv.꽍꼭();
            if (date != null)
            {
                tempVar += string.Format(gv.꽍꾁(), date);
            }
            return tempVar;
        }

        /// <summary>
        /// Takes a non-nullable date, so the formatted date part is always appended, unlike the
        /// other change queries.
        /// </summary>
        private static string BuildInvoiceChangesQuery(DateTime date)
        {
            string tempVar = gv.꽍꼛();
            tempVar += string.Format(gv.꽍꾁(), date);
            return tempVar;
        }

        /// <summary>
        /// Follows the same null-date rule as BuildCteChangesQuery, starting from gv.꽍꼸().
        /// </summary>
        private static string BuildNfseChangesQuery(DateTime? date)
        {
            string tempVar = gv.꽍꼸();
            if (date != null)
            {
                tempVar += string.Format(gv.꽍꾁(), date);
            }
            return tempVar;
        }

        /// <summary>
        /// Fetches catalog items for a model company. The company is cast to GarveLiaCredential for
        /// the Get call, while the other methods pass the integrated company object as it is.
        /// </summary>
        public static List<ModelIntegrationInformation> GetModelIntegrationInformation(꽷.EmpresaModeloGarveLia company, AtendimentoRepositorio sessionManager)
        {
            string qry = gv.꽍꾆();
            System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
            return global::꽫.GarveLiaApi.Get<List<ModelIntegrationInformation>>((GarveLiaCredential)company, qry, headers);
        }

        /// <summary>
        /// Uses a fixed query and carries no cursor, so every call asks for the full list.
        /// </summary>
        public static List<IntegrationInformation> GetIntegrationInformation(꽷.EmpresaIntegradaGarveLia company, AtendimentoRepositorio sessionManager)
        {
            string qry = gv.꽍꽁();
            System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
            return global::꽫.GarveLiaApi.Get<List<IntegrationInformation>>(company, qry, headers);
        }

        public static List<IntegrationParameter> GetIntegrationParameters(꽷.EmpresaIntegradaGarveLia company, AtendimentoRepositorio sessionManager)
        {
            string qry = gv.꽍꽳();
            System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
            return global::꽫.GarveLiaApi.Get<List<IntegrationParameter>>(company, qry, headers);
        }

        /// <summary>
        /// Each Get*Documents method returns one IntegrationDocumentPage for the given date and
        /// position cursor. IntegrationSynchronizer passes the stored version as the position, or 0
        /// when none is stored.
        /// </summary>
        public static IntegrationDocumentPage GetSelfDocuments(꽷.EmpresaIntegradaGarveLia company, AtendimentoRepositorio sessionManager, DateTime? date, long position)
        {
            string qry = BuildSelfDocumentsQuery(date, position);
            System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
            return global::꽫.GarveLiaApi.Get<IntegrationDocumentPage>(company, qry, headers);
        }

        public static IntegrationDocumentPage GetEdocDocuments(꽷.EmpresaIntegradaGarveLia company, AtendimentoRepositorio sessionManager, DateTime? date, long position)
        {
            string qry = BuildEdocDocumentsQuery(date, position);
            System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
            return global::꽫.GarveLiaApi.Get<IntegrationDocumentPage>(company, qry, headers);
        }

        public static IntegrationDocumentPage GetCteDocuments(꽷.EmpresaIntegradaGarveLia company, AtendimentoRepositorio sessionManager, DateTime? date, long position)
        {
            string qry = BuildCteDocumentsQuery(date, position);
            System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
            return global::꽫.GarveLiaApi.Get<IntegrationDocumentPage>(company, qry, headers);
        }

        public static IntegrationDocumentPage GetNfseDocuments(꽷.EmpresaIntegradaGarveLia company, AtendimentoRepositorio sessionManager, DateTime? date, long position)
        {
            string qry = BuildNfseDocumentsQuery(date, position);
            System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
            return global::꽫.GarveLiaApi.Get<IntegrationDocumentPage>(company, qry, headers);
        }

        /// <summary>
        /// In the change methods, the query builder decides whether the date is sent. Headers are
        /// created on each call, so every request carries a new call id.
        /// </summary>
        public static IntegrationChanges GetInvoiceChanges(꽷.EmpresaIntegradaGarveLia company, AtendimentoRepositorio sessionManager, DateTime date)
        {
            string qry = BuildInvoiceChangesQuery(date);
            System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
            return global::꽫.GarveLiaApi.Get<IntegrationChanges>(company, qry, headers);
        }

        public static IntegrationChanges GetCteChanges(꽷.EmpresaIntegradaGarveLia company, AtendimentoRepositorio sessionManager, DateTime? date)
        {
            string qry = BuildCteChangesQuery(date);
            System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
            return global::꽫.GarveLiaApi.Get<IntegrationChanges>(company, qry, headers);
        }

        public static IntegrationChanges GetInactivatedChanges(꽷.EmpresaIntegradaGarveLia company, AtendimentoRepositorio sessionManager, DateTime? date)
        {
            string qry = BuildInactivatedChangesQuery(date);
            System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
            return global::꽫.GarveLiaApi.Get<IntegrationChanges>(company, qry, headers);
        }

        public static IntegrationChanges GetNfseChanges(꽷.EmpresaIntegradaGarveLia company, AtendimentoRepositorio sessionManager, DateTime? date)
        {
            string qry = BuildNfseChangesQuery(date);
            System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
            return global::꽫.GarveLiaApi.Get<IntegrationChanges>(company, qry, headers);
        }

        // ************* Nota fiscal

        public static bool SendDocument(꽷.EmpresaIntegradaGarveLia company, FormularioIntegracao document, AtendimentoRepositorio sessionManager, out Guid callId,
            out System.Net.HttpStatusCode statusCode)
        {
            Guid d = Guid.Empty;
            bool success = false;
            꽀.RespostaRestServico bodyResult = null;

            // This is the status the caller sees if the Post call throws before assigning the out
            // parameter; otherwise the status set by Post is passed through.
            statusCode = System.Net.HttpStatusCode.Continue;

            try
            {
                System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);

                // Posts document.꼻() to the address given by document.꼨(). An exception thrown
                // here is logged with its details and treated as a failure.
                success = global::꽫.GarveLiaApi.Post(document.꼨(), document.꼻(), out bodyResult, out statusCode, company, headers);
            }
            catch (Exception e)
            {
                GarveLiaMessages.LogSystemError(gv.꽍꽛(), e, null);
                success = false;
            }
            // Runs outside the try, so a call id is looked up even after a failure. When
            // bodyResult is null, GetCallId catches the resulting exception and returns
            // Guid.Empty.
            d = GetCallId(bodyResult);
            if (success)
            {
                GarveLiaMessages.LogSystemError(gv.꽍꽑(), null, d.ToString());
                // On success, the response body is parsed as a JSON object. A body that is not
                // valid JSON throws here, outside any catch in this method, so the exception
                // reaches the caller.
                Newtonsoft.Json.Linq.JObject result = Newtonsoft.Json.Linq.JObject.Parse(bodyResult.GetConteudo());
                // When the response holds the property named by gv.꽍꽂(), its text is passed to
                // document.꼻(string), so the same document object carries it after the call
                // returns.
                if ((result[gv.꽍꽂()] != null))
                {
                    document.꼻(((object)result[gv.꽍꽂()]).ToString());
                }
            }
            else
            {
                // The error text starts as gv.꽵() and is replaced by the response message plus the
                // response content only when a response exists. Building and logging it is
                // wrapped, so an exception there writes a fallback log entry instead of escaping.
                string erro = gv.꽵();
                try
                {
                    if ((bodyResult != null))
                    {
                        erro = gv.꽍꾄() + bodyResult.GetMensagem() + gv.꽍꼬() + bodyResult.GetConteudo();
                    }

                    GarveLiaMessages.LogSystemError(gv.꽍꽭() + erro, null, d.ToString());
                }
                catch
                {
                    GarveLiaMessages.LogSystemError(gv.꽍꽱(), null, d.ToString());
                }
            }

            // The out call id is Guid.Empty when no response header carried a readable call id.
            callId = d;

            return success;
        }

        /// <summary>
        /// Posts document.꼻() to the fixed address from gv.꽍꾖() rather than to document.꼨(). Unlike
        /// SendDocument, this method reads the call id inside the try and discards the status code.
        /// </summary>
        public static bool SendDocumentContent(꽷.EmpresaIntegradaGarveLia company, FormularioIntegracao document, AtendimentoRepositorio sessionManager, out Guid callId)
        {
            Guid d = Guid.Empty;
            bool success = false;
            System.Net.HttpStatusCode statusCode;
            꽀.RespostaRestServico bodyResult = null;

            try
            {
                System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
                success = global::꽫.GarveLiaApi.Post(gv.꽍꾖(), document.꼻(), out bodyResult, out statusCode, company, headers);

                d = GetCallId(bodyResult);

                if (success)
                {
                    GarveLiaMessages.LogSystemError(gv.꽍꾎(), null, d.ToString());
                }
                else
                {
                    string erro = gv.꽵();
                    try
                    {
                        if ((bodyResult != null))
                        {
                            erro = gv.꽍꾄() + bodyResult.GetMensagem() + gv.꽍꼬() + bodyResult.GetConteudo();
                        }

                        GarveLiaMessages.LogSystemError(gv.꽍꾌() + erro, null, d.ToString());
                    }
                    catch
                    {
                        GarveLiaMessages.LogSystemError(gv.꽍꼤(), null, d.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // If the exception came before GetCallId ran, d is still Guid.Empty, and that
                // value is both logged and returned.
                GarveLiaMessages.LogSystemError(gv.꽍꽙(), e, d.ToString());
                success = false;
            }


            callId = d;

            return success;
        }

        /// <summary>
        /// Issues a Delete to document.꼨() with document.꽒() as the second argument. The call id
        /// and logging follow the same pattern as SendDocumentContent, with their own log strings.
        /// </summary>
        public static bool UpdateDocument(꽷.EmpresaIntegradaGarveLia company, FormularioIntegracao document, AtendimentoRepositorio sessionManager, out Guid callId)
        {
            Guid d = Guid.Empty;
            bool success = false;
            System.Net.HttpStatusCode statusCode;
            꽀.RespostaRestServico bodyResult = null;

            try
            {
                System.Net.WebHeaderCollection headers = CreateHeaders(company, sessionManager);
                success = global::꽫.GarveLiaApi.Delete(document.꼨(), document.꽒(), out bodyResult, out statusCode, company, headers);

                d = GetCallId(bodyResult);

                if (success)
                {
                    GarveLiaMessages.LogSystemError(gv.꽍꾀(), null, d.ToString());
                }
                else
                {
                    string erro = gv.꽵();
                    try
                    {
                        if ((bodyResult != null))
                        {
                            erro = gv.꽍꾄() + bodyResult.GetMensagem() + gv.꽍꼬() + bodyResult.GetConteudo();
                        }

                        GarveLiaMessages.LogSystemError(gv.꽍꽺() + erro, null, d.ToString());
                    }
                    catch
                    {
                        GarveLiaMessages.LogSystemError(gv.꽍꼞(), null, d.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                GarveLiaMessages.LogSystemError(gv.꽍꼢(), e, d.ToString());
                success = false;
            }


            callId = d;

            return success;
        }

        /// <summary>
        /// Scans the response headers for the name gv.꽍꾏(), compared ignoring case; CreateHeaders
        /// uses the same name for the outgoing call id. The first match is parsed as a Guid. A
        /// missing header returns Guid.Empty silently, while a null response or an unparsable value
        /// is logged and also returns Guid.Empty.
        /// </summary>
        private static Guid GetCallId(꽀.RespostaRestServico response)
        {
            Guid r = Guid.Empty;

            try
            {
                foreach (var key in response.GetHeaders())
                {
                    if (key.Key.Equals(gv.꽍꾏(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        // new Guid throws FormatException for a malformed value. r is then still
                        // Guid.Empty when the catch lets the method return it.
                        r = new Guid(key.Value.ToString());
                        break;
                    }
                }
            }
            catch
            {
                GarveLiaMessages.LogSystemError(gv.꽍꽈(), null, null);
            }

            return r;
        }

        /// <summary>
        /// Both company overloads convert the value of 꼨() to long and delegate to the main
        /// overload.
        /// </summary>
        private static System.Net.WebHeaderCollection CreateHeaders(꽷.EmpresaIntegradaGarveLia company, AtendimentoRepositorio sessionManager, FormularioIntegracao document = null)
        {
            return CreateHeaders((long)company.꼨(), sessionManager, document);
        }

        private static System.Net.WebHeaderCollection CreateHeaders(꽷.EmpresaModeloGarveLia company, AtendimentoRepositorio sessionManager, FormularioIntegracao document = null)
        {
            return CreateHeaders((long)company.꼨(), sessionManager, document);
        }

        /// <summary>
        /// Builds a new header set for a single request. A new Guid is generated on every call to
        /// serve as the call id, so no two requests share one.
        /// </summary>
        private static System.Net.WebHeaderCollection CreateHeaders(long companyCode, AtendimentoRepositorio sessionManager, FormularioIntegracao document = null)
        {
            string callId = Guid.NewGuid().ToString();

            string chainId;
            // The chain id defaults to the call id. Only a document whose 꽫() is non-null extends
            // it to the integer values of Grupo() and Tabela() followed by the call id, joined by
            // the gv.꼻꼝() string; for example, group 3 and table 12 give "3", separator, "12",
            // separator, call id.
            if ((document != null))
            {
                if ((document.꽫() != null))
                {
                    chainId = (((int)document.꽫().Tabela().Grupo()).ToString() + gv.꼻꼝()
                                + ((int)document.꽫().Tabela().Tabela()).ToString() + gv.꼻꼝()
                                + callId);
                }
                else
                {
                    chainId = callId;
                }
            }
            else
            {
                chainId = callId;
            }

            System.Net.WebHeaderCollection headers = new System.Net.WebHeaderCollection();
            headers.Add(gv.꽍꾓(), chainId);
            headers.Add(gv.꽍꾏(), callId);

            // Fills the shared CompanyId lazily: the first call that finds it empty asks the
            // session. If the session also returns Guid.Empty, the lookup is repeated on the next
            // call.
            if (CompanyId == Guid.Empty)
            {
                CompanyId = sessionManager.ObterGuidParceiro();
            }

            // The company header carries the Guid when one is known and the numeric code
            // otherwise; for example, with no Guid and code 42, the header value is "42".
            if (CompanyId != Guid.Empty)
            {
                headers.Add(gv.꼴꽀(), CompanyId.ToString());
            }
            else
            {
                headers.Add(gv.꼴꽀(), companyCode.ToString());
            }
            return headers;
        }
    }
}
