/*
 * Collects the string constants for the certificate-manager API paths, the partner column names,
 * the technical data keys and the configuration parameter names. It also maps certain document
 * type strings to a code.
 */
namespace ClienteLocalIa.Deteccao
{
  internal static class CertificateManagerConstantes
  {
    // --- 1. CONFIGURAÇÕES GLOBAIS ---
    public const string BasePath = "api/certificate-manager";
    /// <summary>
    /// SubmitPath repeats BasePath as literal text instead of building on it, so editing one leaves
    /// the other unchanged.
    /// </summary>
    public const string SubmitPath = "api/certificate-manager/v1/certificates/submit/";

    // --- 2. CADASTRO DE PARCEIROS ---
    public const string ColunaCodigoCliente = "ascf_codigo_cliente"; 
    public const string ColunaNomeCliente = "ascf_nome_cliente";   
    public const string ColunaIdentificadorEmpresa = "ascf_identificador_empresa"; 
    public const string ColunaEmailResponsavel = "ascf_email_responsavel";      
    public const string ColunaCodigoUsuario = "ascf_codigo_usuario";         
    public const string ColunaNomeUsuario = "ascf_nome_usuario";           

    // --- 3. DADOS TÉCNICOS ---
    public const string AgenteComunicacao = "agente_comunicacao";             
    public const string EndpointCertificadosHttp = "endpoint_certificados_digitais_http"; 
    public const string EnvioCertificados = "envio_certificados_digitais";            

    // --- 4. PARÂMETROS DE CONFIGURAÇÃO ---
    public const string ParametroApiBaseUrl = "certificate_manager_api_base_url";
    public const string ParametroStatusUdsLongToken = "certificate_manager_status_udslongtoken";
    public const string ParametroOriginUserId = "certificate_manager_origin_user_id";
    public const string ParametroOriginUserName = "certificate_manager_origin_user_name";
    public const string ParametroOriginUserEmail = "certificate_manager_origin_user_email";
    public const string ParametroAssociationIdEmpresaFallback = "certificate_manager_association_id_empresa_fallback"; 
    public const string ParametroAssociationIdContadorFallback = "certificate_manager_association_id_contador_fallback"; 

    // Constantes de Segurança e Uso
    public const string OrigemDesktop = "DOMINIO_DESKTOP";

    public static string DeterminarTipoDocumento(string tipo)
    {
      // Null or empty input returns null without lowering the case.
      if (string.IsNullOrEmpty(tipo)) return null;

      // ToLowerInvariant makes the match ignore case in the same way under any culture. Every case
      // label is lowercase, so "EFD_REINF_INTERMEDIARIO_CONSOLIDADO" matches.
      var chave = tipo.ToLowerInvariant();

      switch (chave)
      {
        // --- FISCAL RETORNA XL ---
        case "efd_reinf_r-4020_pagamentos pj a pf":
        case "efd_reinf_r-2030_pj economia mista":
        case "efd_reinf_r-2040_pj economia mista":
        case "efd_reinf_r-4020_pj economia mista":
        case "efd_reinf_intermediario_consolidado":
            return "XL";

        // Any unlisted type returns null, the same as empty input, so callers cannot tell the two
        // apart.
        default:
            return null;
      }
    }
  }
}
