/*
 * Sends HTTP requests and file uploads through native functions of InternetExports452.dll and
 * turns their JSON result into a RespostaRest. Callers build a ClienteRest with a URL, method and
 * body, add headers to the shared Cabecalhos collection, then call Executar, Enviar or
 * EnviarArquivo. Each call passes the current DadosProxy settings to the native side, flattens the
 * headers into one string, sends the request, and reads status, description, message and body from
 * the returned JSON. Failures are rethrown, as ExcecaoTLS first whenever VerificarTLS reports a
 * TLS 1.2 problem on the machine.
 */
using Excecoes;
using Microsoft.Win32;
using Newtonsoft.Json;
using Platform;
using Recursos;
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace InternetExports452
{
	public class ClienteRest
	{
		/// <summary>
		/// Passed as the timeout argument of every EnviarRequisicao call made by Executar.
		/// </summary>
		public const int TempoLimitePadrao = 120000;

		public const string SeparadorConsulta = "?";

		public const string SeparadorCaminho = "/";

		/// <summary>
		/// Read once and shared by every instance; MontarCabecalhos puts it between a header name
		/// and its value, and puts separadorCabecalhos after each pair.
		/// </summary>
		private static string separadorNomeValor = Textos.SeparadorNomeValor();

		private static string separadorCabecalhos = Textos.SeparadorCabecalhos();

		/// <summary>
		/// Executar and EnviarArquivo call this before every request, so changes to DadosProxy take
		/// effect on the next call.
		/// </summary>
		[DllImport("InternetExports452.dll", EntryPoint = "setDadosProxy")]
		public static extern void SetDadosProxy(bool lUsarProxy, string sEndereco, int iPorta, string sUsuario, string sSenha);

		/// <summary>
		/// Returns its result as a JSON string, from which status, description, message and body
		/// are read with GetValorJSON.
		/// </summary>
		[DllImport("InternetExports452.dll", EntryPoint = "enviarRequisicao")]
		public static extern string EnviarRequisicao(string sUrl, string sMetodo, string sCorpo, string sCabecalhos, string sCodificacao = "iso-8859-1", int iTempoLimite = 120000);

		[DllImport("InternetExports452.dll", EntryPoint = "getValorJSON")]
		public static extern string GetValorJSON(string sJson, string sChave);

		[DllImport("InternetExports452.dll", EntryPoint = "getValorJSONByPath")]
		public static extern string GetValorJSONByPath(string sJson, string sCaminho);

		[DllImport("InternetExports452.dll", EntryPoint = "uploadArquivoAddHeadersConteudoCampos")]
		public static extern string UploadArquivoAddHeadersConteudoCampos(string sUrl, string sArquivo, string sCabecalhos, bool lConteudo, string sNomeArquivo, string sTipoConteudo, string sCodificacao = "us-ascii");

		/// <summary>
		/// Used by EnviarArquivo; unlike the variant above, it also takes the HTTP method as a
		/// string.
		/// </summary>
		[DllImport("InternetExports452.dll", EntryPoint = "uploadArquivoAddHeadersConteudoCamposMetodo")]
		public static extern string UploadArquivoAddHeadersConteudoCamposMetodo(string sUrl, string sArquivo, string sCabecalhos, bool lConteudo, string sNomeArquivo, string sTipoConteudo, string sCodificacao = "us-ascii", string sMetodo = "POST");

		public string Url { get; set; }

		public ClienteRest.EMethod Metodo { get; set; }

		public string CabecalhoPadrao { get; set; }

		public string Corpo { get; set; }

		public string Codificacao { get; set; }

		/// <summary>
		/// Lives as long as the instance, so headers added by AdicionarCabecalho and those set by
		/// Executar stay in it and are sent again on later calls.
		/// </summary>
		public WebHeaderCollection Cabecalhos { get; set; }

		public string PrimeiroCabecalhoOpcional { get; set; }

		public string SegundoCabecalhoOpcional { get; set; }

		public string SeparadorEndpoint { get; set; }

		/// <summary>
		/// Takes the default header value, body, encoding and endpoint separator from Textos and
		/// starts an empty header collection; the other two constructors differ only in the method
		/// and the body.
		/// </summary>
		public ClienteRest(string sUrl)
		{
			this.Url = sUrl;
			this.Metodo = ClienteRest.EMethod.GET;
			this.CabecalhoPadrao = Textos.CabecalhoPadraoInicial();
			this.Corpo = Textos.ValorPadrao();
			this.Codificacao = Textos.CodificacaoPadrao();
			this.SeparadorEndpoint = Textos.SeparadorPadrao();
			this.Cabecalhos = new WebHeaderCollection();
		}

		public ClienteRest(string sUrl, ClienteRest.EMethod eMethod)
		{
			this.Url = sUrl;
			this.Metodo = eMethod;
			this.CabecalhoPadrao = Textos.CabecalhoPadraoInicial();
			this.Corpo = Textos.ValorPadrao();
			this.Codificacao = Textos.CodificacaoPadrao();
			this.SeparadorEndpoint = Textos.SeparadorPadrao();
			this.Cabecalhos = new WebHeaderCollection();
		}

		public ClienteRest(string sUrl, ClienteRest.EMethod eMethod, string sCorpo)
		{
			this.Url = sUrl;
			this.Metodo = eMethod;
			this.CabecalhoPadrao = Textos.CabecalhoPadraoInicial();
			this.Corpo = sCorpo;
			this.Codificacao = Textos.CodificacaoPadrao();
			this.SeparadorEndpoint = Textos.SeparadorPadrao();
			this.Cabecalhos = new WebHeaderCollection();
		}

		public void AdicionarCabecalho(string sName, string sValue)
		{
			// Add appends rather than replaces, so adding a name twice keeps both values, but
			// MontarCabecalhos sends only the first.
			this.Cabecalhos.Add(sName, sValue);
		}

		/// <summary>
		/// Keeps only the description of Executar's response, or an empty string when no response
		/// object comes back; exceptions from Executar pass through.
		/// </summary>
		public string Enviar(string sEndpoint = "")
		{
			string resposta = string.Empty;
			RespostaRest _resp = this.Executar(sEndpoint);
			if (_resp != null)
			{
				resposta = _resp.Descricao;
			}
			return resposta;
		}

		/// <summary>
		/// Walks the headers in collection order and emits name, separator, first value and header
		/// separator for each; a header A with values x and y yields A, separadorNomeValor, x,
		/// separadorCabecalhos, and y is dropped.
		/// </summary>
		public string MontarCabecalhos()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < this.Cabecalhos.Count; i++)
			{
				string sNome = this.Cabecalhos.GetKey(i);
				string[] valores = this.Cabecalhos.GetValues(sNome);
				if (valores.Length != 0)
				{
					sb.Append(sNome + separadorNomeValor + valores[0] + separadorCabecalhos);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// The status string is turned into HttpStatusCode by Enum.Parse, which accepts a number
		/// such as "404" as well as a member name.
		/// </summary>
		public RespostaRest Executar(string sEndpoint = "")
		{
			string respCode = Textos.ValorPadrao();
			string str = Textos.ValorPadrao();
			string sCabecalhos = Textos.ValorPadrao();
			bool lErros = false;
			string respDescricao = string.Empty;
			string respMessage = string.Empty;
			Dictionary<string, object> respBody = null;
			lErros = false;
			// Each call sets these headers on the same collection, replacing any earlier value
			// under the same name, so later changes to CabecalhoPadrao are sent on the next call.
			this.Cabecalhos.Set(Textos.NomeCabecalhoPadrao(), this.CabecalhoPadrao);
			if (!string.IsNullOrEmpty(this.PrimeiroCabecalhoOpcional))
			{
				this.Cabecalhos.Set(Textos.NomePrimeiroCabecalhoOpcional(), this.PrimeiroCabecalhoOpcional);
			}
			if (!string.IsNullOrEmpty(this.SegundoCabecalhoOpcional))
			{
				this.Cabecalhos.Set(Textos.NomeSegundoCabecalhoOpcional(), this.SegundoCabecalhoOpcional);
			}
			sCabecalhos = this.MontarCabecalhos();
			// A null or empty endpoint uses Url unchanged; otherwise the endpoint follows
			// SeparadorEndpoint, so with "/" a Url "base" and endpoint "pedidos" give
			// "base/pedidos".
			if (string.IsNullOrEmpty(sEndpoint))
			{
				str = this.Url;
			}
			else
			{
				str = this.Url + this.SeparadorEndpoint + sEndpoint;
			}
			try
			{
				SetDadosProxy(DadosProxy.UsarProxy, DadosProxy.Endereco, DadosProxy.Porta, DadosProxy.Usuario, DadosProxy.Senha);
				// The method is sent as the enum name; for example, EMethod.PATCH becomes "PATCH".
				string sResponse = EnviarRequisicao(str, this.Metodo.ToString(), this.Corpo, sCabecalhos, this.Codificacao, TempoLimitePadrao);
				respCode = GetValorJSON(sResponse, Textos.ChaveStatus());
				respDescricao = GetValorJSON(sResponse, Textos.ChaveDescricao());
				respMessage = GetValorJSON(sResponse, Textos.ChaveMensagem());
				respBody = JsonConvert.DeserializeObject<Dictionary<string, object>>(GetValorJSON(sResponse, Textos.ChaveCorpo()));
				// Throwing here lets the catch below see lErros set and rethrow a WebException
				// carrying the response's message.
				if (respCode == Textos.StatusErro())
				{
					lErros = true;
					throw new WebException(respMessage);
				}
			}
			catch (Exception ex)
			{
				string sTratarException = Textos.ValorPadrao();
				// The TLS check runs on every failure, whatever its cause, and takes precedence;
				// only then is the error split into WebException for an error status and a plain
				// Exception otherwise, and both keep only the message.
				if (this.VerificarTLS(out sTratarException))
				{
					throw new ExcecaoTLS(sTratarException);
				}
				if (lErros)
				{
					throw new WebException(ex.Message);
				}
				throw new Exception(ex.Message);
			}
			return new RespostaRest((HttpStatusCode)Enum.Parse(typeof(HttpStatusCode), respCode), respDescricao, respMessage, respBody);
		}

		/// <summary>
		/// Uses the same URL, header and proxy handling as Executar, but the method comes from
		/// sMetodo rather than Metodo, and the default header is not set here, so it is sent only
		/// if an earlier Executar call left it in Cabecalhos.
		/// </summary>
		public RespostaRest EnviarArquivo(string sArquivo, string sNomeArquivo = "", string sEndpoint = "", string sTipoConteudo = "", string sMetodo = "POST")
		{
			string respCode = Textos.ValorPadrao();
			string str = Textos.ValorPadrao();
			string sCabecalhos = Textos.ValorPadrao();
			string respDescricao = string.Empty;
			string respMessage = string.Empty;
			Dictionary<string, object> respData = null;
			if (!string.IsNullOrEmpty(this.PrimeiroCabecalhoOpcional))
			{
				this.Cabecalhos.Set(Textos.NomePrimeiroCabecalhoOpcional(), this.PrimeiroCabecalhoOpcional);
			}
			if (!string.IsNullOrEmpty(this.SegundoCabecalhoOpcional))
			{
				this.Cabecalhos.Set(Textos.NomeSegundoCabecalhoOpcional(), this.SegundoCabecalhoOpcional);
			}
			sCabecalhos = this.MontarCabecalhos();
			str = this.Url;
			if (string.IsNullOrEmpty(sEndpoint))
			{
				str = this.Url;
			}
			else
			{
				str = this.Url + this.SeparadorEndpoint + sEndpoint;
			}
			try
			{
				SetDadosProxy(DadosProxy.UsarProxy, DadosProxy.Endereco, DadosProxy.Porta, DadosProxy.Usuario, DadosProxy.Senha);
				string sResponse = UploadArquivoAddHeadersConteudoCamposMetodo(str, sArquivo, sCabecalhos, false, sNomeArquivo, sTipoConteudo, this.Codificacao, sMetodo);
				respCode = GetValorJSON(sResponse, Textos.ChaveStatus());
				respDescricao = GetValorJSON(sResponse, Textos.ChaveDescricao());
				respMessage = GetValorJSON(sResponse, Textos.ChaveMensagem());
				respData = JsonConvert.DeserializeObject<Dictionary<string, object>>(GetValorJSON(sResponse, Textos.ChaveCorpo()));
				// Without Executar's lErros flag, an error status here ends up as a plain
				// Exception after the TLS check.
				if (respCode == Textos.StatusErro())
				{
					throw new WebException(respMessage);
				}
			}
			catch (Exception ex)
			{
				string sTratarException = Textos.ValorPadrao();
				if (this.VerificarTLS(out sTratarException))
				{
					throw new ExcecaoTLS(sTratarException);
				}
				throw new Exception(ex.Message);
			}
			return new RespostaRest((HttpStatusCode)Enum.Parse(typeof(HttpStatusCode), respCode), respDescricao, respMessage, respData);
		}

		/// <summary>
		/// Returns true, with a message in sMensagemErro, when Windows lacks TLS 1.2, .NET lacks
		/// it, or ReinicioEfetuado reports no restart. When GlobalVar.fExecutandoComoApp is set, no
		/// check runs and false is returned with the default message.
		/// </summary>
		public bool VerificarTLS(out string sMensagemErro)
		{
			bool lRetorno = false;
			sMensagemErro = Textos.ValorPadrao();
			if (!GlobalVar.fExecutandoComoApp)
			{
				Windows windows = new Windows();
				if (windows.versaoWindowsPermiteTLS1_2())
				{
					if (!new NETPlatform().versaoNETPermiteTLS1_2())
					{
						sMensagemErro = Textos.MensagemNETSemTLS12();
						lRetorno = true;
					}
					else if (!this.ReinicioEfetuado(windows))
					{
						sMensagemErro = Textos.MensagemReinicioPendente();
						lRetorno = true;
					}
					else
					{
						lRetorno = false;
					}
				}
				else
				{
					lRetorno = true;
					sMensagemErro = Textos.MensagemWindowsSemTLS12();
				}
			}
			return lRetorno;
		}

		/// <summary>
		/// Returns true only when the last Windows start reported by oWindows is later than a date
		/// stored in the registry under LocalMachine. A missing key at any level, a missing value
		/// or an unparsable date all give false, because the chained OpenSubKey calls and the parse
		/// sit inside the catch-all try.
		/// </summary>
		public bool ReinicioEfetuado(Windows oWindows)
		{
			DateTime? RebootDateTimeRegistry = null;
			DateTime? LastInitalizationDateTimeRegistry = null;
			bool Retorno = false;
			try
			{
				using (RegistryKey objVersionParent = Registry.LocalMachine.OpenSubKey(Textos.RegistroChaveRaiz()).OpenSubKey(Textos.RegistroSubchave()).OpenSubKey(Textos.RegistroSubchaveFinal()))
				{
					if (objVersionParent != null && objVersionParent.GetValue(Textos.RegistroValorReinicio()) != null)
					{
						RebootDateTimeRegistry = new DateTime?(DateTime.Parse(objVersionParent.GetValue(Textos.RegistroValorReinicio()).ToString()));
					}
				}
			}
			catch
			{
				RebootDateTimeRegistry = null;
			}
			if (RebootDateTimeRegistry.HasValue)
			{
				// This parse lies outside the try, so a start time that DateTime.Parse cannot read
				// raises an exception to the caller.
				LastInitalizationDateTimeRegistry = new DateTime?(DateTime.Parse(oWindows.getLastInicializationWindows()));
				if (LastInitalizationDateTimeRegistry.HasValue)
				{
					// The comparison is strict: a recorded date of 10:00 and a start at 10:00 on
					// the same day give false.
					Retorno = LastInitalizationDateTimeRegistry.Value > RebootDateTimeRegistry.Value;
				}
				else
				{
					Retorno = false;
				}
			}
			else
			{
				Retorno = false;
			}
			return Retorno;
		}

		public enum EMethod
		{
			GET,
			POST,
			PUT,
			DELETE,
			PATCH
		}

		public static class Charset
		{
			public const string UsAscii = "us-ascii";
		}

		public static class TiposConteudo
		{
			public const string ApplicationXml = "application/xml";

			public const string TextXml = "text/xml";

			public const string Iso88591 = "iso-8859-1";

			public const string Utf8 = "utf-8";

			public const string TextPlain = "text/plain";

			public const string ApplicationPdf = "application/pdf";

			public const string ApplicationJson = "application/json";

			public const string FormUrlEncoded = "application/x-www-form-urlencoded";
		}

		public static class NomesCabecalho
		{
			public const string ContentType = "Content-Type";

			public const string Accept = "Accept";

			public const string UserAgent = "User-Agent";

			public const string ContentDisposition = "Content-Disposition";
		}
	}
}
