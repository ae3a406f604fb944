/*
 * Defines numbered error codes for device registration, context checks, login and session binding,
 * each carrying a Portuguese user-facing message in a Description attribute that can be read
 * through reflection.
 */
using System.ComponentModel;

namespace atendimento.Transmissao.BRDominioAuthentication.Models
{
	/// <summary>
	/// Every member has an explicit number from 0 to 18, so reordering members keeps their values;
	/// a new code needs an unused number.
	/// </summary>
	public enum EBRDominioAuthenticationErrorCode
	{
		/// <summary>
		/// Zero is the default for any unassigned variable of this enum, so an error that was never
		/// set reads as this code, and its message says a retry is underway.
		/// </summary>
		[Description("Não foi possível conectar com o servidor do Onvio. Efetuando Retentativa. Se o problema persistir entre em contato com o suporte.")]
		UNDEFINED = 0,

		[Description("Nenhum dispositivo inativo encontrado para a empresa")]
		NO_INACTIVE_DEVICE = 1,

		[Description("CompanyId não presente no contexto")]
		CONTEXT_COMPANY_MISSING = 2,

		[Description("ContactId não presente no contexto")]
		CONTEXT_CONTACT_MISSING = 3,

		[Description("Dispositivo não está ativo para a impressão digital")]
		DEVICE_NOT_ACTIVE = 4,

		[Description("Impressão digital inválida para a empresa do usuário")]
		FINGERPRINT_COMPANY_MISMATCH = 5,

		[Description("Dispositivo não encontrado. Por favor, registre seu dispositivo primeiro.")]
		DEVICE_NOT_FOUND = 6,

		[Description("Falha na autenticação com o Onvio. Usuário ou senha incorretos. Verifique as credenciais de acesso ao Onvio do usuário GERENTE.")]
		AUTHENTICATION_FAILED = 7,

		[Description("Resposta de autenticação inválida")]
		AUTH_RESPONSE_INVALID = 8,

		[Description("Resposta de vinculação de sessão inválida")]
		SESSION_BINDINGS_INVALID = 9,

		[Description("Falha ao obter vinculações de sessão: Timeout de conexão")]
		SESSION_BINDINGS_FAILED = 10,

		[Description("Falha na habilitação do Agente de Comunicação - Muitas tentativas falharam, aguarde antes de tentar novamente.")]
		RATE_LIMIT_EXCEEDED = 11,

		/// <summary>
		/// This code covers a null or empty SSID, while WINDOWS_SSID_INVALID_FORMAT covers a value
		/// that is present but malformed.
		/// </summary>
		[Description("Windows SSID não pode ser nulo ou vazio")]
		WINDOWS_SSID_REQUIRED = 12,

		[Description("Formato de Windows SSID inválido.")]
		WINDOWS_SSID_INVALID_FORMAT = 13,

		[Description("ID da empresa não corresponde à empresa do usuário autenticado")]
		COMPANY_ID_MISMATCH = 14,

		[Description("Falha ao registrar dispositivo, reinicie o Agente de Comunicação e caso o problema persistir entre em contato com o suporte.")]
		FINGERPRINT_GENERATION_FAILED = 15,

		[Description("Impressão digital inválida para o Windows SSID")]
		FINGERPRINT_SSID_MISMATCH = 16,

		[Description("Nenhum dispositivo encontrado para a empresa")]
		NO_DEVICE_FOR_COMPANY = 17,

		/// <summary>
		/// Unlike RATE_LIMIT_EXCEEDED, which asks the user to wait, this message says an unlock
		/// e-mail went to the GERENTE user.
		/// </summary>
		[Description("Muitas tentativas de login detectadas. Foi enviado um e-mail para o usuário GERENTE efetuar o desbloqueio.")]
		ACCOUNT_LOCKED = 18
	}
}
