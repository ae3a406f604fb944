/*
 * Builds relative addresses for the integration service and fetches typed results through
 * SolbenorEnvironment.GetDataFromDominioIntegrationServices, with one public query method per
 * endpoint. The private Monta* helpers turn the caller's last consultation date, and for reviewed
 * data the last revision, into the query string, so callers must keep those values between calls
 * to ask only for newer data. The Garvelia region posts, completes and deletes records through
 * SolbenorEnvironment, logs each outcome with SolbenorLog.GravarLogTabela, and returns the
 * response's chain id header as an out Guid. EnviaDadosGarvelia stores the server's id on the
 * GarveLiaDadosAcao object, and ExcluiDadosGarveLia reads it back from that same object, so a
 * delete depends on that object having gone through a send first.
 */
using System;
using System.Collections.Generic;
using atendimento.Solbenor.Comunicacao.Models.Dis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using atendimento.Solbenor.Comunicacao.Models.Sgd;
using atendimento.Solbenor.Comunicacao.Models;
using System.Net;
using atendimento.Solbenor.Comunicacao.Session;

namespace atendimento.Solbenor.Comunicacao
{
    public static class SolbenorComunicacaoDis
    {


        /// <summary>
        /// Response header name that GetChainId matches ignoring case, so "X-Chain-Id" matches as
        /// well.
        /// </summary>
        private const string HEADER_CHAIN_ID = "x-chain-id";
        public static Guid iChainId;       
        #region Mensagens

        private static string MontaEnderecoDadosLiberadosProduto(DateTime? ultimaConsultaDadosLiberados, long ultimaRevisaoConsultada)
        {
            // The four reviewed-data builders differ only in this path and all share the same two
            // query parameters.
            string lEndereco = "/api/dominio/integration/v3/contabil-integration/products/reviewed-data";
            // Only the date part is sent, so the time of day is dropped. A null date is sent as
            // the date of DateTime.MinValue, which is default(DateTime), so the parameter is
            // always present. For revision 42 the query ends in "&lastReviewedVersion=42".
            lEndereco += string.Format("?lastReviewedDate={0:yyyy-MM-dd}&lastReviewedVersion={1}",
                ultimaConsultaDadosLiberados ?? default(DateTime), ultimaRevisaoConsultada);
            return lEndereco;
        }

        private static string MontaEnderecoDadosLiberadosPagamento(DateTime? ultimaConsultaDadosLiberados, long ultimaRevisaoConsultada)
        {
            string lEndereco = "/api/dominio/integration/v3/contabil-integration/payment/reviewed-data";
            lEndereco += string.Format("?lastReviewedDate={0:yyyy-MM-dd}&lastReviewedVersion={1}",
                ultimaConsultaDadosLiberados ?? default(DateTime), ultimaRevisaoConsultada);
            return lEndereco;
        }

        private static string MontaEnderecoDadosLiberadosProdutoPagamento(DateTime? ultimaConsultaDadosLiberados, long ultimaRevisaoConsultada)
        {
            string lEndereco = "/api/dominio/integration/v3/contabil-integration/products/payment/reviewed-data";
            lEndereco += string.Format("?lastReviewedDate={0:yyyy-MM-dd}&lastReviewedVersion={1}",
                ultimaConsultaDadosLiberados ?? default(DateTime), ultimaRevisaoConsultada);
            return lEndereco;
        }

        private static string MontaEnderecoDadosLiberados(DateTime? ultimaConsultaDadosLiberados, long ultimaRevisaoConsultada)
        {
            string lEndereco = "/api/dominio/integration/v3/contabil-integration/reviewed-data";
            lEndereco += string.Format("?lastReviewedDate={0:yyyy-MM-dd}&lastReviewedVersion={1}",
                ultimaConsultaDadosLiberados ?? default(DateTime), ultimaRevisaoConsultada);
            return lEndereco;
        }
       
        private static string MontaEnderecoNotasSaida(DateTime? ultimaConsultaNotasSaida)
        {
            string lEndereco = "api/dominio/integration/v2/contabil-integration/products/electronic-invoices";
            // With a null date the query string is left off entirely, unlike the reviewed-data
            // builders, which always send both parameters.
            if (ultimaConsultaNotasSaida != null)
            {
                // The timestamp keeps six fractional digits (microseconds) with a literal T
                // between date and time, so the precision of the stored last-update value reaches
                // the server.
                lEndereco += string.Format("?lastUpdateDate={0:yyyy-MM-ddTHH:mm:ss.ffffff}", ultimaConsultaNotasSaida);
            }

            return lEndereco;
        }

        private static string MontaEnderecoNotasInutilizadas(DateTime? ultimaConsultaNotasInutilizadas)
        {
            // Same rule as the outgoing-invoice builder: a null date sends no lastUpdateDate
            // parameter.
            string lEndereco = "/api/dominio/integration/v2/contabil-integration/products/inactivated-invoices";
            if (ultimaConsultaNotasInutilizadas != null)
            {
                lEndereco += string.Format("?lastUpdateDate={0:yyyy-MM-ddTHH:mm:ss.ffffff}", ultimaConsultaNotasInutilizadas);
            }

            return lEndereco;
        }

        private static string MontaEnderecoNotasServicos(DateTime ultimaConsultaNotasServico)
        {
            // The date here is not nullable, so lastUpdateDate is always sent, in the same
            // microsecond format as the other invoice queries.
            string lEndereco = "/api/dominio/integration/v1/contabil-integration/invoices";
            lEndereco += string.Format("?lastUpdateDate={0:yyyy-MM-ddTHH:mm:ss.ffffff}", ultimaConsultaNotasServico);
            return lEndereco;
        }

     



        /// <summary>
        /// Unlike every other query in this class, this one takes office credentials instead of
        /// company credentials.
        /// </summary>
        public static List<ContabilNotificationV1Dto> ConsultaNotificacoes(OnvioCredentialsEscritorio credenciais)
        {
            // The address is fixed and always carries delete=false, so every call sends the same
            // request regardless of earlier calls.
            string lEndereco = "/api/dominio/integration/v1/contabil-integration/office-notifications?delete=false";
            var result = SolbenorEnvironment.GetDataFromDominioIntegrationServices<List<ContabilNotificationV1Dto>>(credenciais, lEndereco);
            return result;
        }

        public static List<ContabilCategoryV1Dto> ConsultaCategorias(OnvioCredentialsEmpresa credenciais)
        {
            string lEndereco = "/api/dominio/integration/v1/contabil-integration/categories";
            var result = SolbenorEnvironment.GetDataFromDominioIntegrationServices<List<ContabilCategoryV1Dto>>(credenciais, lEndereco);
            return result;
        }

        public static List<ContabilFinancialAccountV1Dto> ConsultaContasFinanceiras(OnvioCredentialsEmpresa credenciais)
        {
            string lEndereco = "/api/dominio/integration/v1/contabil-integration/financial-accounts";
            var result = SolbenorEnvironment.GetDataFromDominioIntegrationServices<List<ContabilFinancialAccountV1Dto>>(credenciais, lEndereco);
            return result;
        }


        /// <summary>
        /// Whatever the shared helper returns for the address is passed straight through to the
        /// caller, with no checks here.
        /// </summary>
        public static ContabilIntegrationV3Dto ConsultaDadosLiberados(OnvioCredentialsEmpresa credenciais, DateTime? ultimaConsultaDadosLiberados, long ultimaRevisaoConsultada)
        {
            string lEndereco = MontaEnderecoDadosLiberados(ultimaConsultaDadosLiberados, ultimaRevisaoConsultada);
            var result = SolbenorEnvironment.GetDataFromDominioIntegrationServices<ContabilIntegrationV3Dto>(credenciais, lEndereco);
            return result;
        }

        public static ContabilIntegrationV3Dto ConsultaDadosLiberadosProduto(OnvioCredentialsEmpresa credenciais, DateTime? ultimaConsultaDadosLiberados, long ultimaRevisaoConsultada)
        {
            string lEndereco = MontaEnderecoDadosLiberadosProduto(ultimaConsultaDadosLiberados, ultimaRevisaoConsultada);
            var result = SolbenorEnvironment.GetDataFromDominioIntegrationServices<ContabilIntegrationV3Dto>(credenciais, lEndereco);
            return result;
        }


        public static ContabilIntegrationV3Dto ConsultaDadosLiberadosPagamento(OnvioCredentialsEmpresa credenciais, DateTime? ultimaConsultaDadosLiberados, long ultimaRevisaoConsultada)
        {
            string lEndereco = MontaEnderecoDadosLiberadosPagamento(ultimaConsultaDadosLiberados, ultimaRevisaoConsultada);
            var result = SolbenorEnvironment.GetDataFromDominioIntegrationServices<ContabilIntegrationV3Dto>(credenciais, lEndereco);
            return result;
        }

        public static ContabilIntegrationV3Dto ConsultaDadosLiberadosProdutoPagamento(OnvioCredentialsEmpresa credenciais, DateTime? ultimaConsultaDadosLiberados, long ultimaRevisaoConsultada)
        {
            string lEndereco = MontaEnderecoDadosLiberadosProdutoPagamento(ultimaConsultaDadosLiberados, ultimaRevisaoConsultada);
            var result = SolbenorEnvironment.GetDataFromDominioIntegrationServices<ContabilIntegrationV3Dto>(credenciais, lEndereco);
            return result;
        }

        public static ContabilIntegrationV1Dto ConsultaNotasServico(OnvioCredentialsEmpresa credenciais, DateTime ultimaConsultaNotasServico)
        {
            string lEndereco = MontaEnderecoNotasServicos(ultimaConsultaNotasServico);
            var result = SolbenorEnvironment.GetDataFromDominioIntegrationServices<ContabilIntegrationV1Dto>(credenciais, lEndereco);
            return result;
        }

        public static ContabilIntegrationV1Dto ConsultaNotasSaida(OnvioCredentialsEmpresa credenciais, DateTime? ultimaConsultaNotasSaida)
        {
            string lEndereco = MontaEnderecoNotasSaida(ultimaConsultaNotasSaida);
            var result = SolbenorEnvironment.GetDataFromDominioIntegrationServices<ContabilIntegrationV1Dto>(credenciais, lEndereco);
            return result;
        }

        public static ContabilIntegrationV1Dto ConsultaNotasInutilizadas(OnvioCredentialsEmpresa credenciais, DateTime? ultimaConsultaNotasInutilizadas)
        {
            string lEndereco = MontaEnderecoNotasInutilizadas(ultimaConsultaNotasInutilizadas);
            var result = SolbenorEnvironment.GetDataFromDominioIntegrationServices<ContabilIntegrationV1Dto>(credenciais, lEndereco);
            return result;
        }

        #endregion

        #region Garvelia

        /// <summary>
        /// The result tells whether the POST succeeded. aChainId is Guid.Empty when the response
        /// has no chain id header or no response came back. aResponseStatusCode is Continue when
        /// the POST threw before it set the status. On success, the "id" from the response body is
        /// stored on aDadosAcaoGarveLia with setGUIDGarveLia, for a later ExcluiDadosGarveLia.
        /// </summary>
        public static bool EnviaDadosGarvelia(OnvioCredentialsEmpresa credenciais, GarveLiaDadosAcao aDadosAcaoGarveLia,  out Guid aChainId, out HttpStatusCode aResponseStatusCode)
        {
            // Starts as Guid.Empty so the out value stays empty when no chain id can be read.
            Guid lIDRequisicao = Guid.Empty;
            bool lSucesso = false;
            RequisicaoRESTFulResposta lRetorno = null;
            aResponseStatusCode = HttpStatusCode.Continue;

            try
            {

                // Both the target endpoint and the JSON body come from aDadosAcaoGarveLia, so this
                // method works for any action that object describes.
                lSucesso = SolbenorEnvironment.PostJsonDataString(aDadosAcaoGarveLia.getEndPoint(), aDadosAcaoGarveLia.getJson(), out lRetorno, out aResponseStatusCode, credenciais);
            }
            catch (Exception ex)
            {
                // No chain id exists yet at this point, so null is logged in its place.
                SolbenorLog.GravarLogTabela("Erro enviado dados das empresas para o GarveLia.", ex, null);
                lSucesso = false;
            }

            // Runs outside the try. When the POST threw, lRetorno is still null; GetChainId
            // catches the resulting exception, logs its own message and returns Guid.Empty.
            lIDRequisicao = GetChainId(lRetorno);

            if (lSucesso)
            {
                SolbenorLog.GravarLogTabela("EnviaDadosGarvelia: Requisição realizada com sucesso.", null, lIDRequisicao.ToString());
                JObject ret = new JObject();
                // This parse sits outside any try, so a success response whose Conteudo is not
                // valid JSON throws out of this method.
                ret = JObject.Parse(lRetorno.Conteudo);

                // When the body has no "id", setGUIDGarveLia is not called and the object keeps
                // whatever value it held before.
                if (ret["id"] != null)
                {
                    aDadosAcaoGarveLia.setGUIDGarveLia(ret["id"].ToString());
                }
                    
                
            }
            else{
                string lErro = "";
                try
                {
                    // lRetorno is null when the POST threw before returning, so the logged message
                    // then carries no Mensagem or Conteudo.
                    if (lRetorno != null)
                    {
                        lErro = "Mensagem: " + lRetorno.Mensagem + " Conteudo:" + lRetorno.Conteudo;
                    }
                    SolbenorLog.GravarLogTabela("EnviaDadosGarvelia Erro enviado dados das empresas para o GarveLia. " + lErro, null, lIDRequisicao.ToString());
                }
                catch
                {
                    // Reached if building the message or the first log call throws; this second
                    // call writes a fixed text without the response details.
                    SolbenorLog.GravarLogTabela("EnviaDadosGarvelia Erro enviado dados das empresas para o GarveLia. Não foi possivel obter o conteudo da requisição", null, lIDRequisicao.ToString());
                }

            }

            aChainId = lIDRequisicao;
            return lSucesso;
        }


        /// <summary>
        /// Posts the same JSON as a send, but to the fixed import/status address instead of
        /// aDadosAcaoGarveLia.getEndPoint(). The returned status code is not exposed to the caller.
        /// </summary>
        public static bool ConcluirEnvioGarveLia(OnvioCredentialsEmpresa credenciais, GarveLiaDadosAcao aDadosAcaoGarveLia, out Guid aChainId)
        {

            Guid lIDRequisicao = Guid.Empty;
            bool lSucesso = false;
            RequisicaoRESTFulResposta lRetorno = null;

            try
            {
                HttpStatusCode ResponseStatusCode;
                lSucesso = SolbenorEnvironment.PostJsonDataString("api/dominio/integration/v2/contabil-integration/import/status", aDadosAcaoGarveLia.getJson(), out lRetorno, out ResponseStatusCode, credenciais);

                // Unlike EnviaDadosGarvelia, the chain id is read inside the try, so it stays
                // Guid.Empty if the POST itself throws.
                lIDRequisicao = GetChainId(lRetorno);

                if (lSucesso)
                {
                    SolbenorLog.GravarLogTabela("ConcluirEnvioGarveLia: Requisição realizada com sucesso.", null, lIDRequisicao.ToString());
                }
                else
                {
                    string lErro = "";
                    try
                    {
                        if (lRetorno != null)
                        {
                            // Same fallback as the send: a null lRetorno leaves lErro empty and
                            // the log gets only the prefix.
                            lErro = "Mensagem: " + lRetorno.Mensagem + " Conteudo:" + lRetorno.Conteudo;
                        }
                        SolbenorLog.GravarLogTabela("ConcluirEnvioGarveLia: Erro enviado dados das empresas para o GarveLia. " + lErro, null, lIDRequisicao.ToString());
                    }
                    catch
                    {
                        SolbenorLog.GravarLogTabela("ConcluirEnvioGarveLia Erro enviado dados das empresas para o GarveLia. Não foi possivel obter o conteudo da requisição", null, lIDRequisicao.ToString());
                    }

                }
                   
              
            }
            catch (Exception ex)
            {
                // lIDRequisicao may still be Guid.Empty here when the exception came from the
                // POST, before the chain id was read.
                SolbenorLog.GravarLogTabela("ConcluirEnvioGarveLia: Erro enviado dados das empresas para o GarveLia.", ex, lIDRequisicao.ToString());
                lSucesso = false;
            }

            // The chain id is returned whether the call succeeded or not, so failed requests can
            // also be traced.
            aChainId = lIDRequisicao;
            return lSucesso;

        }




        /// <summary>
        /// Deletes using the value that setGUIDGarveLia stored during EnviaDadosGarvelia. Without
        /// a prior successful send, that value is whatever aDadosAcaoGarveLia holds.
        /// </summary>
        public static bool ExcluiDadosGarveLia(OnvioCredentialsEmpresa credenciais, GarveLiaDadosAcao aDadosAcaoGarveLia, out Guid aChainId)
        {

            Guid lIDRequisicao = Guid.Empty;
            bool lSucesso = false;
            RequisicaoRESTFulResposta lRetorno = null;

            try
            {
                HttpStatusCode ResponseStatusCode;
                
                // The DELETE goes to the same endpoint that the send used, with the id stored by
                // setGUIDGarveLia as its data.
                lSucesso = SolbenorEnvironment.DeleteJsonDataString(aDadosAcaoGarveLia.getEndPoint(), aDadosAcaoGarveLia.getGUIDGarveLia(), out lRetorno, out ResponseStatusCode, credenciais);

                // Read inside the try, as in ConcluirEnvioGarveLia, so an exception from the
                // DELETE leaves the out value empty.
                lIDRequisicao = GetChainId(lRetorno);

                if (lSucesso)
                {
                    SolbenorLog.GravarLogTabela("ExcluiDadosGarveLia: Requisição realizada com sucesso.", null, lIDRequisicao.ToString());
                }
                else
                {
                    string lErro = "";
                    try
                    {
                        if (lRetorno != null)
                        {
                            lErro = "Mensagem: " + lRetorno.Mensagem + " Conteudo:" + lRetorno.Conteudo;
                        }
                        SolbenorLog.GravarLogTabela("ExcluiDadosGarveLia: Erro enviado dados das empresas para o GarveLia. " + lErro, null, lIDRequisicao.ToString());
                    }
                    catch
                    {
                        SolbenorLog.GravarLogTabela("ExcluiDadosGarveLia: Erro enviado dados das empresas para o GarveLia. Não foi possivel obter o conteudo da requisição", null, lIDRequisicao.ToString());
                    }

                }
                 


            }
            catch (Exception ex)
            {
                // This log text says "excluindo", unlike the "enviado" text in the failure branch
                // above.
                SolbenorLog.GravarLogTabela("ExcluiDadosGarveLia: Erro excluindo dados das empresas para o GarveLia.", ex, lIDRequisicao.ToString());
                lSucesso = false;
            }

            // The out value is set on every path, as C# requires before the method returns.
            aChainId = lIDRequisicao;
            return lSucesso;

        }

        #endregion



        /// <summary>
        /// Returns the Guid from the first header whose key equals HEADER_CHAIN_ID. It returns
        /// Guid.Empty when the header is missing and after any exception. It never throws to the
        /// caller.
        /// </summary>
        private static Guid GetChainId(RequisicaoRESTFulResposta aResposta)
        {
            
             Guid lChainID = Guid.Empty;
             try
             {

                // A null aResposta makes this foreach throw; the catch below turns that into a log
                // line and Guid.Empty.
                foreach (var head in aResposta.Headers)
                {
                    if (head.Key.Equals(HEADER_CHAIN_ID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // new Guid throws FormatException when the header text is not a Guid,
                        // which also ends in the catch with Guid.Empty returned.
                        lChainID = new Guid(head.Value.ToString());
                        break;
                    }
         }
             }
             catch
             { 
                  // The exception is not passed to the log, so this entry does not record the
                  // cause.
                  SolbenorLog.GravarLogTabela("GetChainId Não foi possivel obter o chainId", null, null);
             }
            return lChainID;

        }


    }
}
