/*
 * Sends JSON REST requests to a service whose base URL and credentials depend on an environment
 * value read from the Windows registry, and caches a login token in static state. Post, Get, Put
 * and Delete go through SendWithRetry or PostRawWithRetry. Those call Send or SendRawPost, which
 * build the request with CreateRequest and turn the reply into a 꽀.ResultadoOperacao through
 * HandleResponse. CreateRequest logs in on demand when no token is held, and a 401 clears the
 * token so that the single retry logs in again. The URL, credentials and token are static, so all
 * instances share them and each constructor overwrites them.
 */
using System;
using System.Net;
using System.Text;
using atendimento.Enums;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace 꽷
{
	public class AtendimentoApiClient : 꽫.ClienteHttpBase
	{
		private static string baseUrl;

		/// <summary>
		/// Empty means the next authenticated CreateRequest must log in first; any 401 empties it.
		/// </summary>
		private static string AccessToken
		{
			get;
			set;
		}

		private static string ClientId
		{
			get;
			set;
		}

		private static string ClientSecret
		{
			get;
			set;
		}

		private static string AlternateClientId
		{
			get;
			set;
		}

		private static string AlternateClientSecret
		{
			get;
			set;
		}

		/// <summary>
		/// Picks which credential pair CreateRequest logs in with; only the flagged Post overload
		/// sets it.
		/// </summary>
		private static bool UseAlternateAuthentication
		{
			get;
			set;
		}

		private 꽀.LogGrupo Logger
		{
			get;
			set;
		}

		/// <summary>
		/// Each helper reads the registry on its own, so one construction reads the environment
		/// four times; only ClientId does not depend on it.
		/// </summary>
		public AtendimentoApiClient(꽀.LogGrupo logger)
		{
			baseUrl = BuildBaseUrl();
			ClientId = global::꼻.꼻꼟.꼨();
			ClientSecret = GetClientSecret();
			AlternateClientId = GetAlternateClientId();
			AlternateClientSecret = GetAlternateClientSecret();
			Logger = logger;
		}

		/// <summary>
		/// Walks four nested subkeys under HKEY_LOCAL_MACHINE and returns the value found there in
		/// lower case. A missing key or value, or any registry error, yields the a.gv.꽵() default
		/// instead.
		/// </summary>
		private static string ReadEnvironment()
		{
			string result = a.gv.꽵();
			try
			{
				RegistryKey localMachine = Registry.LocalMachine;
				RegistryKey registryKey = localMachine.OpenSubKey(a.gv.꽨());
				// If an earlier key is missing, OpenSubKey has returned null, so this call throws
				// and the outer catch returns the default.
				RegistryKey registryKey2 = registryKey.OpenSubKey(a.gv.꽅());
				RegistryKey registryKey3 = registryKey2.OpenSubKey(a.gv.꽧());
				RegistryKey registryKey4 = registryKey3.OpenSubKey(a.gv.꼴꼞());
				if (registryKey4 != null)
				{
					try
					{
						// A missing value makes GetValue return null, so ToString throws and the
						// inner catch supplies the default.
						result = registryKey4.GetValue(a.gv.꼰꽧()).ToString().ToLower();
						return result;
					}
					catch
					{
						result = a.gv.꽵();
						return result;
					}
				}
				return result;
			}
			catch
			{
				result = a.gv.꽵();
				return result;
			}
		}

		/// <summary>
		/// With no environment, or the one that equals a.gv.꼨꾋(), the template placeholder is
		/// replaced by a.gv.꽵(). Otherwise it is replaced by the environment followed by a fixed
		/// suffix: for an environment x, the placeholder becomes x plus that suffix.
		/// </summary>
		private static string BuildBaseUrl()
		{
			string result = a.gv.꽵();
			string environment = a.gv.꽵();
			environment = ReadEnvironment();
			if (string.IsNullOrEmpty(environment) || environment.Equals(a.gv.꼨꾋()))
			{
				result = a.gv.꼳꾎().Replace(a.gv.꼴꽺(), a.gv.꽵());
			}
			else
			{
				result = a.gv.꼳꾎().Replace(a.gv.꼴꽺(), environment + a.gv.꼻꽊());
			}
			return result;
		}

		/// <summary>
		/// Uses the same environment test as BuildBaseUrl to choose between two secrets; the two
		/// alternate getters below repeat it for the second pair.
		/// </summary>
		private static string GetClientSecret()
		{
			string result = a.gv.꽵();
			string environment = a.gv.꽵();
			environment = ReadEnvironment();
			if (string.IsNullOrEmpty(environment) || environment.Equals(a.gv.꼨꾋()))
			{
				result = global::꼻.꼻꼟.꽋();
			}
			else
			{
				result = global::꼻.꼻꼟.꽰();
			}
			return result;
		}

		private static string GetAlternateClientSecret()
		{
			string result = a.gv.꽵();
			string environment = a.gv.꽵();
			environment = ReadEnvironment();
			if (string.IsNullOrEmpty(environment) || environment.Equals(a.gv.꼨꾋()))
			{
				result = global::꼻.꼻꼟.꽇();
			}
			else
			{
				result = global::꼻.꼻꼟.꾈();
			}
			return result;
		}

		private static string GetAlternateClientId()
		{
			string result = a.gv.꽵();
			string environment = a.gv.꽵();
			environment = ReadEnvironment();
			if (string.IsNullOrEmpty(environment) || environment.Equals(a.gv.꼨꾋()))
			{
				result = global::꼻.꼻꼟.꽷();
			}
			else
			{
				result = global::꼻.꼻꼟.꽒();
			}
			return result;
		}

		/// <summary>
		/// Returns true at once when a token is cached. Otherwise it posts ClientId and
		/// ClientSecret and caches the returned token, returning false when the reply holds no
		/// login response.
		/// </summary>
		private bool Authenticate()
		{
			bool result = false;
			if (string.IsNullOrEmpty(AccessToken))
			{
				atendimento.AtendimentoSolbenor.Dranenex.Api.Body.DranenexLoginRequest credentials = new atendimento.AtendimentoSolbenor.Dranenex.Api.Body.DranenexLoginRequest();
				credentials.isClientID = ClientId;
				credentials.isClientSecret = ClientSecret;
				// The object cast selects the JSON-serializing overload, and authenticate false
				// keeps this login call out of CreateRequest's own login step.
				꽀.ResultadoOperacao response = Post<atendimento.AtendimentoSolbenor.Dranenex.Api.Body.DranenexLoginResponse>(a.gv.꼳꾌(), (object)credentials, null, false);
				if (response.Dados() is atendimento.AtendimentoSolbenor.Dranenex.Api.Body.DranenexLoginResponse)
				{
					AccessToken = ((atendimento.AtendimentoSolbenor.Dranenex.Api.Body.DranenexLoginResponse)response.Dados()).isToken;
					return true;
				}
				return result;
			}
			return true;
		}

		/// <summary>
		/// Logs in with the second credential pair on its own path and returns the whole result.
		/// That result is marked failed with a message when no token comes back, or is a built 200
		/// success when a token is already cached.
		/// </summary>
		private 꽀.ResultadoOperacao AuthenticateAlternate()
		{
			꽀.ResultadoOperacao response = new 꽀.ResultadoOperacao();
			if (string.IsNullOrEmpty(AccessToken))
			{
				atendimento.AtendimentoSolbenor.Dranenex.Api.Body.DranenexLoginRequest credentials = new atendimento.AtendimentoSolbenor.Dranenex.Api.Body.DranenexLoginRequest();
				credentials.isClientID = AlternateClientId;
				credentials.isClientSecret = AlternateClientSecret;
				response = Post<atendimento.AtendimentoSolbenor.Dranenex.Api.Body.DranenexLoginResponse>(a.gv.꼳꼤(), (object)credentials, null, false);
				if (response.Dados() is atendimento.AtendimentoSolbenor.Dranenex.Api.Body.DranenexLoginResponse)
				{
					AccessToken = ((atendimento.AtendimentoSolbenor.Dranenex.Api.Body.DranenexLoginResponse)response.Dados()).isToken;
				}
				else
				{
					response.DefinirSucesso(false);
					response.DefinirMensagem(a.gv.꽎꽀().Replace(a.gv.꽇꾒(), a.gv.꼳꽙()));
				}
				return response;
			}
			response.DefinirSucesso(true);
			response.DefinirCodigo((long)HttpStatusCode.OK);
			return response;
		}

		/// <summary>
		/// Every public method's url goes through here, so those arguments are paths appended to
		/// the shared baseUrl.
		/// </summary>
		private 꽀.RequisicaoRestServico CreateRequest(string path, 꽀.RequisicaoRestServico.EMethod method, bool authenticate = true)
		{
			return CreateRequest(baseUrl, path, method, authenticate);
		}

		/// <summary>
		/// With authenticate set, the token goes in as the raw Authorization header value; a failed
		/// login returns null, and callers then send nothing.
		/// </summary>
		private 꽀.RequisicaoRestServico CreateRequest(string url, string path, 꽀.RequisicaoRestServico.EMethod method, bool authenticate = true)
		{
			꽀.RequisicaoRestServico request = base.꽀(url, path, method);
			if (authenticate)
			{
				if (!UseAlternateAuthentication)
				{
					if (Authenticate())
					{
						request.AdicionarCabecalho(HttpRequestHeader.Authorization.ToString(), AccessToken);
					}
					else
					{
						request = null;
					}
				}
				else if (AuthenticateAlternate().Sucesso())
				{
					request.AdicionarCabecalho(HttpRequestHeader.Authorization.ToString(), AccessToken);
				}
				else
				{
					request = null;
				}
			}
			return request;
		}

		public 꽀.ResultadoOperacao Post<T>(string url, string body, 꽷.RequestHeaderList headers = null, bool authenticate = true) where T : class
		{
			return PostRawWithRetry<T>(url, body, headers, authenticate);
		}

		public 꽀.ResultadoOperacao Post<T>(string url, object body, 꽷.RequestHeaderList headers = null, bool authenticate = true) where T : class
		{
			return SendWithRetry<T>(global::꽀.RequisicaoRestServico.EMethod.POST, url, body, headers, authenticate);
		}

		/// <summary>
		/// Switches to the alternate login for this one call and then back to the default. A token
		/// that is already cached is reused, whichever pair produced it.
		/// </summary>
		public 꽀.ResultadoOperacao Post<T>(string url, object body, bool useAlternateAuthentication, 꽷.RequestHeaderList headers = null, bool authenticate = true) where T : class
		{
			UseAlternateAuthentication = useAlternateAuthentication;
			꽀.ResultadoOperacao result = SendWithRetry<T>(global::꽀.RequisicaoRestServico.EMethod.POST, url, body, headers, authenticate);
			UseAlternateAuthentication = false;
			return result;
		}

		public 꽀.ResultadoOperacao Get<T>(string url, object body, 꽷.RequestHeaderList headers = null, bool authenticate = true) where T : class
		{
			return SendWithRetry<T>(global::꽀.RequisicaoRestServico.EMethod.GET, url, body, headers, authenticate);
		}

		public 꽀.ResultadoOperacao Put<T>(string url, object body, 꽷.RequestHeaderList headers = null, bool authenticate = true) where T : class
		{
			return SendWithRetry<T>(global::꽀.RequisicaoRestServico.EMethod.PUT, url, body, headers, authenticate);
		}

		public 꽀.ResultadoOperacao Delete<T>(string url, object body, 꽷.RequestHeaderList headers = null, bool authenticate = true) where T : class
		{
			return SendWithRetry<T>(global::꽀.RequisicaoRestServico.EMethod.DELETE, url, body, headers, authenticate);
		}

		/// <summary>
		/// Retries once after a 401 with the token cleared, and on a second 401 it also replaces
		/// the message, which SendWithRetry does not.
		/// </summary>
		private 꽀.ResultadoOperacao PostRawWithRetry<T>(string url, string body, 꽷.RequestHeaderList headers = null, bool authenticate = true) where T : class
		{
			꽀.ResultadoOperacao response = new 꽀.ResultadoOperacao(false);
			response = SendRawPost<T>(url, body, headers, authenticate);
			if (response.Codigo() == 401)
			{
				AccessToken = a.gv.꽵();
				response = SendRawPost<T>(url, body, headers, authenticate);
				if (response.Codigo() == 401)
				{
					response.DefinirSucesso(false);
					response.DefinirMensagem(a.gv.꽎꽀().Replace(a.gv.꽇꾒(), (url != a.gv.꽎꼨()) ? a.gv.꼳꾀() : a.gv.꼳꽺()));
					Logger.GravarLog(a.gv.꼳꼞(), 1u, 0u, SolutionCodes.None);
				}
			}
			return response;
		}

		/// <summary>
		/// Sends the string body unchanged with UTF-8 and an Accept header but sets no content
		/// type, unlike Send. Exceptions become a failed result whose text depends on whether url
		/// is the a.gv.꽎꼨() path.
		/// </summary>
		private 꽀.ResultadoOperacao SendRawPost<T>(string url, string body, 꽷.RequestHeaderList headers = null, bool authenticate = true) where T : class
		{
			꽀.ResultadoOperacao response = new 꽀.ResultadoOperacao(false);
			Logger.GravarLog(a.gv.꽾꾉() + url, 1u, 0u, SolutionCodes.None);
			try
			{
				꽀.RequisicaoRestServico request = CreateRequest(url, global::꽀.RequisicaoRestServico.EMethod.POST, authenticate);
				if (request != null)
				{
					request.SetEncodingPost(Encoding.UTF8.BodyName);
					request.SetAccept(a.gv.꽋꽽());
					if (headers != null)
					{
						foreach (꽷.RequestHeader item in headers.GetItems())
						{
							request.AdicionarCabecalho(item.Name, item.Value);
						}
					}
					꽀.RespostaRestServico httpResponse = request.EnviarArquivo(body, a.gv.꽵(), a.gv.꽵(), a.gv.꽵(), a.gv.꾉꼥());
					response = HandleResponse<T>(httpResponse, url);
				}
			}
			catch (Exception ex)
			{
				response.DefinirSucesso(false);
				response.DefinirMensagem(a.gv.꼳꼢().Replace(a.gv.꽇꾒(), (url != a.gv.꽎꼨()) ? a.gv.꼳꾀() : a.gv.꼳꽺()));
				Logger.GravarLog(a.gv.꽾꾐() + url + a.gv.꽾꽪() + ex.Message, 1u, 0u, SolutionCodes.None);
			}
			return response;
		}

		/// <summary>
		/// Clearing AccessToken makes the retried CreateRequest log in again; a second 401 is only
		/// logged.
		/// </summary>
		private 꽀.ResultadoOperacao SendWithRetry<T>(꽀.RequisicaoRestServico.EMethod method, string url, object body, 꽷.RequestHeaderList headers = null, bool authenticate = true) where T : class
		{
			꽀.ResultadoOperacao response = Send<T>(method, url, body, headers, authenticate);
			if (response.Codigo() == 401)
			{
				AccessToken = a.gv.꽵();
				response = Send<T>(method, url, body, headers, authenticate);
				if (response.Codigo() == 401)
				{
					Logger.GravarLog(a.gv.꼳꼞(), 1u, 0u, SolutionCodes.None);
				}
			}
			return response;
		}

		/// <summary>
		/// Serializes body before building the request, so a serialization error also reaches the
		/// catch. The JSON is attached for every method, GET and DELETE included.
		/// </summary>
		private 꽀.ResultadoOperacao Send<T>(꽀.RequisicaoRestServico.EMethod method, string url, object body, 꽷.RequestHeaderList headers = null, bool authenticate = true) where T : class
		{
			꽀.ResultadoOperacao response = new 꽀.ResultadoOperacao(false);
			try
			{
				Logger.GravarLog(a.gv.꽾꾉() + url, 1u, 0u, SolutionCodes.None);
				string json = JsonConvert.SerializeObject(body);
				// Null means login failed; the preset unsuccessful result is returned without
				// sending anything.
				꽀.RequisicaoRestServico request = CreateRequest(url, method, authenticate);
				if (request != null)
				{
					if (headers != null)
					{
						foreach (꽷.RequestHeader item in headers.GetItems())
						{
							request.AdicionarCabecalho(item.Name, item.Value);
						}
					}
					request.SetPostData(json);
					request.SetEncodingPost(Encoding.UTF8.BodyName);
					request.SetContentType(a.gv.꽋꽽());
					request.SetAccept(a.gv.꽋꽽());
					꽀.RespostaRestServico httpResponse = request.Enviar(a.gv.꽵());
					response = HandleResponse<T>(httpResponse, url);
				}
			}
			catch (Exception ex)
			{
				response.DefinirSucesso(false);
				response.DefinirMensagem(a.gv.꼳꼢().Replace(a.gv.꽇꾒(), (url != a.gv.꽎꼨()) ? a.gv.꼳꾀() : a.gv.꼳꽺()));
				Logger.GravarLog(a.gv.꽾꾐() + url + a.gv.꽾꽪() + ex.Message, 1u, 0u, SolutionCodes.None);
			}
			return response;
		}

		/// <summary>
		/// Always records the status code. A 2xx reply yields the body deserialized as T. Other
		/// outcomes are either failed, which tries to read a service error body, or rejected, which
		/// keeps a prepared message.
		/// </summary>
		private 꽀.ResultadoOperacao HandleResponse<T>(꽀.RespostaRestServico httpResponse, string url) where T : class
		{
			꽀.ResultadoOperacao response = new 꽀.ResultadoOperacao(false);
			bool failed = false;
			bool rejected = false;
			string message = a.gv.꽵();
			string errorDetail = a.gv.꽵();
			response.DefinirCodigo((long)httpResponse.GetStatusCode());
			// Only for the a.gv.꽎꼨() path are 408, 409 and 500 rejections with status-specific
			// text, bypassing the switch below.
			if (url == a.gv.꽎꼨() && (httpResponse.GetStatusCode() == HttpStatusCode.RequestTimeout || httpResponse.GetStatusCode() == HttpStatusCode.Conflict || httpResponse.GetStatusCode() == HttpStatusCode.InternalServerError))
			{
				switch (httpResponse.GetStatusCode())
				{
				case HttpStatusCode.RequestTimeout:
					message = a.gv.꼳꾏();
					break;
				case HttpStatusCode.Conflict:
					message = a.gv.꼳꽈();
					break;
				case HttpStatusCode.InternalServerError:
					message = a.gv.꼳꾓();
					break;
				}
				rejected = true;
				message = a.gv.꼙꽀().Replace(a.gv.꽇꾒(), a.gv.꼳꽺()) + message;
			}
			else
			{
				switch (httpResponse.GetStatusCode())
				{
				case HttpStatusCode.OK:
				case HttpStatusCode.Created:
				case HttpStatusCode.Accepted:
				// A 204 also goes through DeserializeObject; a deserialization exception turns the
				// reply into a failure and keeps the detail in errorDetail.
				case HttpStatusCode.NoContent:
					try
					{
						response.DefinirDados((object)JsonConvert.DeserializeObject<T>(httpResponse.GetConteudo()));
						response.DefinirSucesso(true);
					}
					catch (Exception ex)
					{
						errorDetail = ex.Message;
						message = a.gv.꼙꽫() + ex.Message;
						failed = true;
					}
					break;
				case HttpStatusCode.Unauthorized:
					// The next CreateRequest logs in again even when the caller does not retry.
					AccessToken = a.gv.꽵();
					failed = true;
					message = a.gv.꼙꼻();
					break;
				case HttpStatusCode.PreconditionFailed:
					// A 412 is a rejection only when url ends with the a.gv.꼙꼨() suffix; otherwise
					// it is a plain failure.
					if (url.EndsWith(a.gv.꼙꼨()))
					{
						rejected = true;
						message = a.gv.꼙꽒().Replace(a.gv.꽇꾒(), (url == a.gv.꽎꼨()) ? a.gv.꼳꽺() : a.gv.꼳꾀());
					}
					else
					{
						failed = true;
					}
					break;
				default:
					failed = true;
					break;
				}
			}
			if (failed)
			{
				response.DefinirSucesso(false);
				// With a body, the parsed service error becomes the data and its Message ends the
				// result message. If the body does not parse, the parse error is reported only
				// when no message was set earlier, and the data becomes a.gv.꽵().
				if (!string.IsNullOrEmpty(httpResponse.GetConteudo()))
				{
					try
					{
						atendimento.AtendimentoSolbenor.Dranenex.Api.Body.DranenexResponseError error = JsonConvert.DeserializeObject<atendimento.AtendimentoSolbenor.Dranenex.Api.Body.DranenexResponseError>(httpResponse.GetConteudo());
						response.DefinirDados((object)error);
						message = a.gv.꼙꾈();
						response.DefinirMensagem(a.gv.꼙꽀().Replace(a.gv.꽇꾒(), (url == a.gv.꽎꼨()) ? a.gv.꼳꽺() : a.gv.꼳꾀()) + error.Message);
					}
					catch (Exception ex2)
					{
						response.DefinirSucesso(false);
						if (string.IsNullOrEmpty(message))
						{
							errorDetail = ex2.Message;
							message = a.gv.꼙꽷() + errorDetail;
							response.DefinirMensagem(a.gv.꼙꽀().Replace(a.gv.꽇꾒(), (url == a.gv.꽎꼨()) ? a.gv.꼳꽺() : a.gv.꼳꾀()) + errorDetail);
						}
						response.DefinirDados((object)a.gv.꽵());
					}
					Logger.GravarLog(message + a.gv.꽷꼲() + httpResponse.GetConteudo(), 1u, 0u, SolutionCodes.None);
				}
				else
				{
					// Without a body, the 2xx deserialization error is reported if there was one,
					// otherwise a default text.
					response.DefinirSucesso(false);
					if (string.IsNullOrEmpty(errorDetail))
					{
						message = a.gv.꼙꽇();
					}
					else
					{
						message = errorDetail;
					}
					Logger.GravarLog(message, 1u, 0u, SolutionCodes.None);
					response.DefinirMensagem(a.gv.꼙꽀().Replace(a.gv.꽇꾒(), (url == a.gv.꽎꼨()) ? a.gv.꼳꽺() : a.gv.꼳꾀()) + message);
				}
			}
			else if (rejected)
			{
				// A rejection keeps its prepared message exactly, without the error-body parsing
				// done for failures.
				response.DefinirSucesso(false);
				Logger.GravarLog(message, 1u, 0u, SolutionCodes.None);
				response.DefinirMensagem(message);
			}
			return response;
		}
	}
}
