/*
 * Holds the fixed values used to reach the integration services: environment names that build the
 * host, the long-token header name and scheme, relative endpoint paths, and the user agent.
 * SolbenorEnvironment and SolbenorHttpRequester read these to build URLs and requests. Every
 * member is a constant, an enum or a pure static method, so no state is kept.
 */
using atendimento.Solbenor.Exceptions;
using Microsoft.Win32;
using System;

namespace atendimento.Solbenor
{
    public static class SolbenorConstants
    {
        /// <summary>
        /// The member names are used as subdomain prefixes (for example "demo.solbenor.com.br"),
        /// except prod, which has no prefix. Renaming a member changes the host.
        /// </summary>
        public enum BlueMoonEnvironments
        {
            ci,
            demo,
            qed,
            prod
        }

        
        public const string ServerAddressSuffix = "solbenor.com.br";
        /// <summary>
        /// This and AuthorizationHeaderProperty form the header "Authorization: UDSLongToken
        /// &lt;token&gt;". SolbenorHttpRequester.NewRestRequest adds it only when a token is
        /// passed.
        /// </summary>
        public const string AuthorizationHeader = "Authorization";
        public const string AuthorizationHeaderProperty = "UDSLongToken";
        public const string EndpointSessions = "/api/security/v1/sessions";
        public const string EndpointDominioIntegrationStatusCheck = "/api/dominio/integration/v1/statuscheck";
        public const string EndpointDominioIntegrationSessionEscritorio = "/api/dominio/integration/v1/atendimento/firm/session";
        public const string EndpointDominioIntegrationSessionEmpresa = "/api/dominio/integration/v1/atendimento/client/session";
        public const string EndpointDominioIntegrationSessionEmpresaV2 = "/api/dominio/integration/v2/atendimento/client/session";
        public const string EndpointDominioIntegrationInvoices = "/api/dominio/integration/v1/contabil-integration/invoices";
        public const string EndpointDominioIntegrationReviewedData = "/api/dominio/integration/v3/contabil-integration/reviewed-data";
        public const string EndpointDominioIntegrationReviewedDataProducts = "/api/dominio/integration/v3/contabil-integration/products/reviewed-data";
        public const string EndpointDominioIntegrationReviewedDataPayments = "/api/dominio/integration/v3/contabil-integration/payment/reviewed-data";
        public const string EndpointDominioIntegrationReviewedDataProductPayments = "/api/dominio/integration/v3/contabil-integration/products/payment/reviewed-data";
        public const string EndpointDominioIntegrationCategories = "/api/dominio/integration/v1/contabil-integration/categories";
        public const string EndpointDominioIntegrationFinancialAccounts = "/api/dominio/integration/v1/contabil-integration/financial-accounts";
        public const string EndpointDominioIntegrationOperationNature = "/api/dominio/integration/v1/contabil-integration/operation-nature";
        /// <summary>
        /// This path and EndpointAccountantCostsCancellation already carry a query string, so any
        /// further parameter must be joined with '&amp;' rather than '?'.
        /// </summary>
        public const string EndpointDominioIntegrationNotifciation = "/api/dominio/integration/v1/contabil-integration/office-notifications?delete=false";
        public const string EndpointDominioIntegrationEletronicInvoices = "api/dominio/integration/v2/contabil-integration/products/electronic-invoices";
        public const string EndpointDominioIntegrationImportStatus = "api/dominio/integration/v2/contabil-integration/import/status";
        public const string EndpointDominioIntegrationSessionsStaff = "/api/dominio/integration/v1/sessions/staff";
        public const string EndpointDominioIntegrationSessions = "/api/dominio/integration/v1/sessions";
        public const string EndpointDominioIntegrationInactivatedInvoices = "/api/dominio/integration/v2/contabil-integration/products/inactivated-invoices";
        public const string EndpointAccountantCostsCancellation = "/api/accountant-cost/v1/cancellation?last=true";
        public const string EndpointBrInvoiceIntegrationCompanyStatus = "/api/br-invoice-integration/v1/companies/status";
        /// <summary>
        /// Begins with '/' so it can follow an endpoint path directly.
        /// </summary>
        public const string SuffixInactivateEndpointDominioIntegration = "/inactivate";
  
        public const string TAG_ENDPOINT_VERSION = "{endpointversion}";
        /// <summary>
        /// SolbenorHttpRequester.PostJsonData sets this as the User-Agent. The string and delete
        /// requests in that class do not set it.
        /// </summary>
        public const string USER_AGENT = "ContabilAgente/9.21";
        public const string BUSINESS_UNIT = "CONTABIL_FIRM_ID";

        /// <summary>
        /// Matching ignores case, so "Demo" and "DEMO" both give demo. An unknown name throws
        /// ArgumentException and a null value throws ArgumentNullException. Numeric strings parse
        /// by position, so "1" gives demo, and reordering the members changes that mapping.
        /// </summary>
        public static BlueMoonEnvironments ParseEnvironment(string value)
        {
            return (BlueMoonEnvironments)Enum.Parse(typeof(BlueMoonEnvironments), value, true);
        }
    }
}
