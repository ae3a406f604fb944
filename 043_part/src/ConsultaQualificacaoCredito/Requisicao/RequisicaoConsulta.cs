/*
 * Builds and sends one HttpWebRequest from the properties set on a RequisicaoConsulta, then wraps
 * the reply in a Resultado. Callers set Endereco, Caminho, Metodo and optionally Corpo, headers
 * and encodings, then call Executar. Executar prepares the request, sends it and converts the
 * RequisicaoResposta into a RespostaHttp. Preparation needs a PostoTrabalho. Without one, or when
 * building the request throws, Executar returns an unsuccessful Resultado without sending. HTTP
 * error statuses come back as ordinary responses, while failures with no HTTP reply propagate as
 * WebException.
 */
using Comum;
using Internet;
using Nucleo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Constantes = atendimento.Platform.Constantes;
using Request = atendimento.Transmissao.Banking.Request;

namespace ConsultaQualificacaoCredito.Requisicao
{
	public class RequisicaoConsulta
	{
		public HttpWebRequest Requisicao { get; set; }

		public Request.Method Metodo { get; set; }

		public string Caminho { get; set; }

		public string Corpo { get; set; }

		public string Endereco { get; set; }

		public ConexoesTSPostos PostoTrabalho { get; set; }

		public string Identificador { get; set; }

		public DateTime DataRequisicao { get; set; }

		public WebHeaderCollection Cabecalhos { get; set; }

		public CookieContainer Cookies { get; set; }

		public string TipoConteudo { get; set; }

		public string Aceita { get; set; }

		public string AgenteUsuario { get; set; }

		public int TempoLimite { get; set; }

		public string CodificacaoEnvio { get; set; }

		public string CodificacaoResposta { get; set; }

		public RequisicaoConsulta(ConexoesTSPostos postoTrabalhoHelper)
		{
			this.PostoTrabalho = postoTrabalhoHelper;
			this.CodificacaoEnvio = Constantes.UTF8;
			this.CodificacaoResposta = Constantes.UTF8;
			this.Cookies = null;
			// HttpWebRequest.Timeout is in milliseconds, so the default is 120 seconds.
			this.TempoLimite = 120000;
			// Starting with an empty collection lets PrepararRequisicao read its Count without a
			// null check.
			this.Cabecalhos = new WebHeaderCollection();
		}

		public Resultado Executar()
		{
			Resultado result = new Resultado(false);
			if (this.PrepararRequisicao(this.Caminho, this.Corpo, this.Metodo))
			{
				RequisicaoResposta requisicaoResposta = this.EnviarRequisicao();
				// The status code is converted by parsing its name into an HttpStatusCode value.
				RespostaHttp content = new RespostaHttp((HttpStatusCode)Enum.Parse(typeof(HttpStatusCode), requisicaoResposta.StatusCode.ToString()), requisicaoResposta.Conteudo, requisicaoResposta.Mensagem, (Dictionary<string, object>)requisicaoResposta.Headers);
				Resultado resultado = new Resultado(true);
				resultado.DefinirConteudo(content);
				result = resultado;
			}
			return result;
		}

		private bool PrepararRequisicao(string caminho, string corpo, Request.Method metodo)
		{
			try
			{
				if (this.PostoTrabalho != null)
				{
					// The URL comes from a format constant filled with Endereco and Caminho. If
					// the result is not a valid URI, Create throws, and the catch turns that into
					// false.
					this.Requisicao = (HttpWebRequest)WebRequest.Create(string.Format(Constantes.QC_CREF_ENVIACONSULTACONTROL, this.Endereco, this.Caminho));
					this.Requisicao.Method = this.Metodo.ToString();
					if (this.Cookies != null)
					{
						this.Requisicao.CookieContainer = this.Cookies;
					}
					// Zero is the length for a request without a body. EnviarRequisicao overwrites
					// it with the byte count when it writes a body.
					this.Requisicao.ContentLength = 0L;
					if (!string.IsNullOrEmpty(this.TipoConteudo))
					{
						this.Requisicao.ContentType = this.TipoConteudo;
					}
					if (!string.IsNullOrEmpty(this.Aceita))
					{
						this.Requisicao.Accept = this.Aceita;
					}
					if (!string.IsNullOrEmpty(this.AgenteUsuario))
					{
						this.Requisicao.UserAgent = this.AgenteUsuario;
					}
					this.Requisicao.Timeout = this.TempoLimite;
					if (this.Cabecalhos.Count > 0)
					{
						this.Requisicao.Headers.Add(this.Cabecalhos);
					}
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		private RequisicaoResposta EnviarRequisicao()
		{
			RequisicaoResposta requisicaoResposta = new RequisicaoResposta();
			List<Request.Method> list = new List<Request.Method>();
			list.Add(Request.Method.POST);
			list.Add(Request.Method.PATCH);
			list.Add(Request.Method.PUT);
			// Only POST, PATCH and PUT with a non-empty body are sent. Any other combination
			// returns the default RequisicaoResposta without contacting the server.
			if (!string.IsNullOrEmpty(this.Corpo) && list.Contains(this.Metodo))
			{
				byte[] bytes = Encoding.GetEncoding(this.CodificacaoEnvio).GetBytes(this.Corpo);
				// ContentLength counts encoded bytes, not characters: in UTF-8, "ação" is 4
				// characters but 6 bytes. It must be set before GetRequestStream is called.
				this.Requisicao.ContentLength = (long)bytes.Length;
				using (Stream requestStream = this.Requisicao.GetRequestStream())
				{
					requestStream.Write(bytes, 0, bytes.Length);
					requestStream.Close();
				}
				// GetResponse throws WebException on 4xx and 5xx replies; ObterResposta returns
				// the response carried by that exception.
				using (HttpWebResponse httpWebResponse = this.ObterResposta())
				{
					string text = string.Empty;
					string message = string.Empty;
					using (Stream responseStream = httpWebResponse.GetResponseStream())
					{
						if (responseStream != null)
						{
							using (StreamReader streamReader = new StreamReader(responseStream, Encoding.GetEncoding(this.CodificacaoResposta)))
							{
								text = streamReader.ReadToEnd();
								streamReader.Close();
							}
						}
					}
					requisicaoResposta = new RequisicaoResposta(httpWebResponse.StatusCode, text, message, httpWebResponse.Headers);
				}
			}
			return requisicaoResposta;
		}

		private HttpWebResponse ObterResposta()
		{
			try
			{
				return (HttpWebResponse)this.Requisicao.GetResponse();
			}
			catch (WebException ex)
			{
				HttpWebResponse resposta = ex.Response as HttpWebResponse;
				if (resposta == null)
				{
					// When there is no HTTP response, as with a timeout or an unreachable host,
					// the exception propagates out through Executar.
					throw;
				}
				return resposta;
			}
		}
	}
}
