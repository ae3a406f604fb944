/*
 * Decides whether an NFS-e JSON body needs reshaping, and builds the reshaped body.
 * PrecisaModificacao parses the text and answers true when one selected token starts with a given
 * prefix, or when a second token equals a given value. Ajustar parses the same kind of text and
 * copies a chosen set of properties into a new tree: a top-level object, one nested object, an
 * input object, and the adjusted info object with its address, product and service sub-objects.
 * Deduction and reduction values are then merged into that info object. Both methods read through
 * ObterValor, which treats a missing key and an explicit JSON null alike, so such fields are
 * simply left out. The class keeps no state between calls.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace ServicoAtendimento
{
	/// <summary>
	/// Responsável por verificar em giom018 (Body JSON) se o arquivo precisa passar por modificações antes do envio e por montar o JSON modificado.
	/// </summary>
	public class AjustadorJsonNfse
	{
		#region MÉTODOS PÚBLICOS

		/// <summary>
		/// Verifica se o arquivo de giom018 precisa passar pela modificação.
		/// </summary>
		/// <param name="json">JSON de Giom018</param>
		public bool PrecisaModificacao(string json)
		{
			// Any failure while parsing or selecting is rethrown as a plain Exception. Its message
			// is a fixed prefix plus the original message only; the original exception is not
			// attached as the inner exception.
			try
			{
				// Null text, malformed JSON or a root that is not an object throws here and lands
				// in the catch below.
				var objeto = JObject.Parse(json);
				// SelectToken takes a path and returns null when nothing matches, so an absent
				// token just skips this check.
				var identificacao = objeto.SelectToken(a.gv.꾑꽐());

				// This check wins first: a matching prefix returns true without looking at the
				// second token. ToString gives the raw text for a string token but indented JSON
				// for an object or array.
				if (identificacao is not null && identificacao.ToString().StartsWith(a.gv.꾑꼾()))
					return true;

				// Otherwise the result is true only when the second token exists and its text
				// equals the value exactly. Ajustar compares the emitter type against the same
				// value to decide on the date shift.
				var tipo = objeto.SelectToken(a.gv.꾑꼩());
				return tipo is not null && tipo.ToString() == a.gv.꽆꽰();
			}
			catch (Exception ex)
			{
				throw new Exception(a.gv.꾑꼘() + ex.Message);
			}
		}

		/// <summary>
		/// Builds the reshaped JSON. There is no try/catch, so parse errors reach the caller
		/// unwrapped. The nested object is always present in the output. If the input lacks it, or
		/// it is not an object, the result holds only the copied top-level fields plus that key
		/// mapped to {}.
		/// </summary>
		public string Ajustar(string json)
		{
			JObject _ = JObject.Parse(json);

			JObject head = new JObject();

			// Newtonsoft clones a token that already has a parent when it is added to another
			// container. These copies therefore leave the parsed input tree untouched.
			JToken headIdOperacao = ObterValor(_, a.gv.꾑꼣());
			if (headIdOperacao is not null)
				head[a.gv.꾑꼣()] = headIdOperacao;

			JToken headRecemitente = ObterValor(_, a.gv.꾑꼮());
			if (headRecemitente is not null)
				head[a.gv.꾑꼮()] = headRecemitente;

			JToken headCodApresentacao = ObterValor(_, a.gv.꼦꼜());
			if (headCodApresentacao is not null)
				head[a.gv.꼦꼜()] = headCodApresentacao;

			JObject inNfse = new JObject();
			// The "as JObject" cast yields null both for a missing key and for a non-object value
			// such as an array or a string.
			JObject eParam = _[a.gv.꼦꼽()] as JObject;
			if (eParam is not null)
			{
				JToken headSerie = ObterValor(eParam, a.gv.꼦꼿());
				if (headSerie is not null) inNfse[a.gv.꼦꼿()] = headSerie;

				JToken headTipoTributacao = ObterValor(eParam, a.gv.꼻꽒());
				if (headTipoTributacao is not null) inNfse[a.gv.꼻꽒()] = headTipoTributacao;

				JToken headNumDps = ObterValor(eParam, a.gv.꼻꾈());
				if (headNumDps is not null) inNfse[a.gv.꼻꾈()] = headNumDps;

				JToken headInscrMunicipal = ObterValor(eParam, a.gv.꽦꼞());
				if (headInscrMunicipal is not null) inNfse[a.gv.꽦꼞()] = headInscrMunicipal;

				// When the value equals the compared constant, it is replaced by another constant.
				// Otherwise its text is written as a string, so a numeric 15 becomes "15".
				JToken headNumRps = ObterValor(eParam, a.gv.꼦꼡());
				if (headNumRps is not null)
				{
					string numRps = headNumRps.ToString();
					if (numRps == a.gv.꼦꼯())
						inNfse[a.gv.꼦꼡()] = a.gv.꽏꽞();
					else
						inNfse[a.gv.꼦꼡()] = numRps;
				}

				// Always written with a fixed value whenever the nested object exists, whatever
				// the input holds. It uses the same key as the first top-level field.
				inNfse[a.gv.꾑꼣()] = a.gv.꾑꾗();

				JObject input = new JObject();

				JObject dps = eParam[a.gv.꼦꽔()] as JObject;
				if (dps is not null)
				{
					// Read as text up front for the date decision below. When the value is absent
					// it becomes an empty string.
					string cTipoEmit = ObterValor(dps, a.gv.꼦꼷())?.ToString() ?? string.Empty;

					JToken infDpsId = ObterValor(dps, a.gv.꼦꽨());
					if (infDpsId is not null)
						input[a.gv.꼦꽨()] = infDpsId;

					JToken tipoEmit = ObterValor(dps, a.gv.꼦꼷());
					if (tipoEmit is not null)
						input[a.gv.꼦꼷()] = tipoEmit;

					JObject infNfse = dps.SelectToken(a.gv.꾑꽯()) as JObject;
					if (infNfse is not null)
					{
						// This field is read under one key and written under a different one.
						// Several later copies rename keys the same way, so source and target keys
						// must be changed together.
						JToken dpsVersao = ObterValor(infNfse, a.gv.꾑꽻());
						if (dpsVersao is not null)
							input[a.gv.꾑꽥()] = dpsVersao;

						JObject infNfseAjustada = new JObject();

						JToken infDpsDhEmi = ObterValor(infNfse, a.gv.꽍꽂());
						if (infDpsDhEmi is not null)
							infNfseAjustada[a.gv.꽏꼯()] = infDpsDhEmi;

						JToken dateTimeCompetencia = ObterValor(infNfse, a.gv.꼦꽧());
						if (dateTimeCompetencia is not null)
						{
							// Only for the matching emitter type is the competence date moved back
							// three hours. For example, a value at 02:00 becomes 23:00 of the
							// previous day.
							if (cTipoEmit == a.gv.꽆꽰())
							{
								// JObject.Parse turns ISO-like date strings into Date tokens by
								// default. Those tokens take this branch, and other text is parsed
								// below.
								if (dateTimeCompetencia.Type == JTokenType.Date)
								{
									infNfseAjustada[a.gv.꼦꽧()] = dateTimeCompetencia.Value<DateTime>().AddHours(-3);
								}
								else
								{
									DateTime dateCompetencia;
									// A null provider means the current culture. RoundtripKind
									// keeps a trailing Z as Utc, converts an offset to Local, and
									// leaves a plain time Unspecified. When parsing fails, the
									// original token is copied unchanged.
									if (DateTime.TryParse(
										dateTimeCompetencia.ToString(),
										null,
										System.Globalization.DateTimeStyles.RoundtripKind,
										out dateCompetencia))
									{
										infNfseAjustada[a.gv.꼦꽧()] = dateCompetencia.AddHours(-3);
									}
									else
									{
										infNfseAjustada[a.gv.꼦꽧()] = dateTimeCompetencia;
									}
								}
							}
							else
							{
								infNfseAjustada[a.gv.꼦꽧()] = dateTimeCompetencia;
							}
						}

						JToken prest = ObterValor(infNfse, a.gv.꾑꼮());
						if (prest is not null) infNfseAjustada[a.gv.꾑꽸()] = prest;

						JToken toma = ObterValor(infNfse, a.gv.꾑꼚());
						if (toma is not null) infNfseAjustada[a.gv.꾑꼚()] = toma;

						JToken omCodigo = ObterValor(infNfse, a.gv.꾑꽹());
						if (omCodigo is not null) infNfseAjustada[a.gv.꾑꽹()] = omCodigo;

						JToken natOperacao = ObterValor(infNfse, a.gv.꼻꽫());
						if (natOperacao is not null) infNfseAjustada[a.gv.꼻꽫()] = natOperacao;

						JToken regEspTributacao = ObterValor(infNfse, a.gv.꾑꽜());
						if (regEspTributacao is not null) infNfseAjustada[a.gv.꾑꽜()] = regEspTributacao;

						JToken optanteSimplesNacional = ObterValor(infNfse, a.gv.꾑꽾());
						if (optanteSimplesNacional is not null) infNfseAjustada[a.gv.꾑꽾()] = optanteSimplesNacional;

						JToken incentivoFiscal = ObterValor(infNfse, a.gv.꾑꾍());
						if (incentivoFiscal is not null) infNfseAjustada[a.gv.꾑꾍()] = incentivoFiscal;

						JToken status = ObterValor(infNfse, a.gv.꾑꼳());
						if (status is not null) infNfseAjustada[a.gv.꾑꼳()] = status;

						JToken pedido = ObterValor(infNfse, a.gv.꾑꼙());
						if (pedido is not null) infNfseAjustada[a.gv.꾑꼙()] = pedido;

						JToken nfseNfse = ObterValor(infNfse, a.gv.꾑꽡());
						if (nfseNfse is not null) infNfseAjustada[a.gv.꾑꽡()] = nfseNfse;

						JToken nfseNatOp = ObterValor(infNfse, a.gv.꾑꽽());
						if (nfseNatOp is not null) infNfseAjustada[a.gv.꾑꽽()] = nfseNatOp;

						JToken nfseCodMun = ObterValor(infNfse, a.gv.꾑꽘());
						if (nfseCodMun is not null) infNfseAjustada[a.gv.꾑꽘()] = nfseCodMun;

						JToken nfseVlrMercadoria = ObterValor(infNfse, a.gv.꾑꼝());
						if (nfseVlrMercadoria is not null) infNfseAjustada[a.gv.꾑꼝()] = nfseVlrMercadoria;

						JToken nfseCodSituacao = ObterValor(infNfse, a.gv.꾑꽶());
						if (nfseCodSituacao is not null) infNfseAjustada[a.gv.꾑꽶()] = nfseCodSituacao;

						JToken nfseVlrTotal = ObterValor(infNfse, a.gv.꾑꽊());
						if (nfseVlrTotal is not null) infNfseAjustada[a.gv.꾑꽊()] = nfseVlrTotal;

						JToken nfseObs = ObterValor(infNfse, a.gv.꾑꽲());
						if (nfseObs is not null) infNfseAjustada[a.gv.꾑꽲()] = nfseObs;

						JToken nfseCodSituacao2 = ObterValor(infNfse, a.gv.꾑꾇());
						if (nfseCodSituacao2 is not null) infNfseAjustada[a.gv.꾑꾇()] = nfseCodSituacao2;

						JToken nfseVlrISS = ObterValor(infNfse, a.gv.꾑꽴());
						if (nfseVlrISS is not null) infNfseAjustada[a.gv.꾑꽴()] = nfseVlrISS;

						JToken nfseVlrISSRetido = ObterValor(infNfse, a.gv.꾑꾕());
						if (nfseVlrISSRetido is not null) infNfseAjustada[a.gv.꾑꾕()] = nfseVlrISSRetido;

						JToken nfseNomeCliente = ObterValor(infNfse, a.gv.꾑꽬());
						if (nfseNomeCliente is not null) infNfseAjustada[a.gv.꾑꽬()] = nfseNomeCliente;

						JToken nfseCPF = ObterValor(infNfse, a.gv.꾑꽕());
						if (nfseCPF is not null) infNfseAjustada[a.gv.꾑꽕()] = nfseCPF;

						JToken nfseVlrTotaRetidoISS = ObterValor(infNfse, a.gv.꼻꽮());
						if (nfseVlrTotaRetidoISS is not null) infNfseAjustada[a.gv.꼻꽮()] = nfseVlrTotaRetidoISS;

						// Each address is rebuilt from a fixed list of keys only. If none of them
						// has a value, the sub-object is omitted entirely.
						JObject enderecoClienteForm = infNfse[a.gv.꾑꼶()] as JObject;
						if (enderecoClienteForm is not null)
						{
							JObject endClienteForm = new JObject();

							JToken logradouro = ObterValor(enderecoClienteForm, a.gv.꼻꽇());
							if (logradouro is not null) endClienteForm[a.gv.꼻꽇()] = logradouro;

							JToken numero = ObterValor(enderecoClienteForm, a.gv.꼻꽫());
							if (numero is not null) endClienteForm[a.gv.꼻꽫()] = numero;

							JToken bairro = ObterValor(enderecoClienteForm, a.gv.꾑꼟());
							if (bairro is not null) endClienteForm[a.gv.꾑꼟()] = bairro;

							JToken cep = ObterValor(enderecoClienteForm, a.gv.꾑꾒());
							if (cep is not null) endClienteForm[a.gv.꾑꾒()] = cep;

							JToken complemento = ObterValor(enderecoClienteForm, a.gv.꾑꽞());
							if (complemento is not null) endClienteForm[a.gv.꾑꽞()] = complemento;

							JToken municipio = ObterValor(enderecoClienteForm, a.gv.꾑꼧());
							if (municipio is not null) endClienteForm[a.gv.꾑꼧()] = municipio;

							JToken uf = ObterValor(enderecoClienteForm, a.gv.꾑꽝());
							if (uf is not null) endClienteForm[a.gv.꾑꽝()] = uf;

							JToken pais = ObterValor(enderecoClienteForm, a.gv.꾑꼜());
							if (pais is not null) endClienteForm[a.gv.꾑꼜()] = pais;

							if (endClienteForm.Count > 0)
								infNfseAjustada[a.gv.꾑꼶()] = endClienteForm;
						}

						// This follows the same rebuild-and-omit-when-empty rule as the client
						// address above.
						JObject enderecoEstableForm = infNfse[a.gv.꾑꽠()] as JObject;
						if (enderecoEstableForm is not null)
						{
							JObject endEstableForm = new JObject();

							JToken logradouro = ObterValor(enderecoEstableForm, a.gv.꼻꽇());
							if (logradouro is not null) endEstableForm[a.gv.꼻꽇()] = logradouro;

							JToken numero = ObterValor(enderecoEstableForm, a.gv.꼻꽫());
							if (numero is not null) endEstableForm[a.gv.꼻꽫()] = numero;

							JToken bairro = ObterValor(enderecoEstableForm, a.gv.꾑꼟());
							if (bairro is not null) endEstableForm[a.gv.꾑꼟()] = bairro;

							JToken cep = ObterValor(enderecoEstableForm, a.gv.꾑꾒());
							if (cep is not null) endEstableForm[a.gv.꾑꾒()] = cep;

							JToken complemento = ObterValor(enderecoEstableForm, a.gv.꾑꽞());
							if (complemento is not null) endEstableForm[a.gv.꾑꽞()] = complemento;

							JToken municipio = ObterValor(enderecoEstableForm, a.gv.꾑꼧());
							if (municipio is not null) endEstableForm[a.gv.꾑꼧()] = municipio;

							JToken uf = ObterValor(enderecoEstableForm, a.gv.꾑꽝());
							if (uf is not null) endEstableForm[a.gv.꾑꽝()] = uf;

							JToken pais = ObterValor(enderecoEstableForm, a.gv.꾑꼜());
							if (pais is not null) endEstableForm[a.gv.꾑꼜()] = pais;

							if (endEstableForm.Count > 0)
								infNfseAjustada[a.gv.꾑꽠()] = endEstableForm;
						}

						JObject produtoForm = infNfse[a.gv.꾑꼽()] as JObject;
						if (produtoForm is not null)
						{
							JObject prodForm = new JObject();

							JToken codigoNCM = ObterValor(produtoForm, a.gv.꼻꽇());
							if (codigoNCM is not null) prodForm[a.gv.꼻꽇()] = codigoNCM;

							JToken informacaoAdicional = ObterValor(produtoForm, a.gv.꼻꽫());
							if (informacaoAdicional is not null) prodForm[a.gv.꼻꽫()] = informacaoAdicional;

							if (prodForm.Count > 0)
								infNfseAjustada[a.gv.꾑꼽()] = prodForm;
						}

						JObject servicoForm = infNfse[a.gv.꾑꼡()] as JObject;
						if (servicoForm is not null)
						{
							JObject serForm = new JObject();

							JToken valor = ObterValor(servicoForm, a.gv.꾑꼯());
							if (valor is not null) serForm[a.gv.꾑꼯()] = valor;

							JToken discriminacao = ObterValor(servicoForm, a.gv.꾑꼿());
							if (discriminacao is not null) serForm[a.gv.꾑꼿()] = discriminacao;

							// The tax sub-object follows the same rule. The service object is kept
							// if it has either of its own values or a non-empty tax object.
							JObject tributosForm = servicoForm[a.gv.꾑꽔()] as JObject;
							if (tributosForm is not null)
							{
								JObject tribForm = new JObject();

								JToken aliquotaISS = ObterValor(tributosForm, a.gv.꾑꼳());
								if (aliquotaISS is not null) tribForm[a.gv.꾑꼳()] = aliquotaISS;

								JToken codigoCNAE = ObterValor(tributosForm, a.gv.꾑꼙());
								if (codigoCNAE is not null) tribForm[a.gv.꾑꼙()] = codigoCNAE;

								JToken itemListaServico = ObterValor(tributosForm, a.gv.꾑꽡());
								if (itemListaServico is not null) tribForm[a.gv.꾑꽡()] = itemListaServico;

								if (tribForm.Count > 0)
									serForm[a.gv.꾑꽔()] = tribForm;
							}

							if (serForm.Count > 0)
								infNfseAjustada[a.gv.꾑꼡()] = serForm;
						}

						// Unlike the sub-objects, the adjusted info object is attached even when
						// it is empty. The same instance is attached without being cloned, so the
						// deduction writes below go into it.
						input[a.gv.꾑꽉()] = infNfseAjustada;
					}

					JObject deducao = dps.SelectToken(a.gv.꾑꼷()) as JObject;
					// Deduction values are merged into the adjusted info object under renamed
					// keys. They are dropped when the info block was missing, because there is
					// nothing to merge into.
					if (deducao is not null && input[a.gv.꾑꽉()] is not null)
					{
						JToken deducaoValor = ObterValor(deducao, a.gv.꽍꽂());
						if (deducaoValor is not null) input[a.gv.꾑꽉()]![a.gv.꾑꼼()] = deducaoValor;

						JToken deducaoTipo = ObterValor(deducao, a.gv.꼦꽓());
						if (deducaoTipo is not null) input[a.gv.꾑꽉()]![a.gv.꾑꼧()] = deducaoTipo;

						JToken deducaoInformacao = ObterValor(deducao, a.gv.꾑꽚());
						if (deducaoInformacao is not null) input[a.gv.꾑꽉()]![a.gv.꾑꼪()] = deducaoInformacao;

						JToken deducaoPorcentual = ObterValor(deducao, a.gv.꾑꼮());
						if (deducaoPorcentual is not null) input[a.gv.꾑꽉()]![a.gv.꾑꽓()] = deducaoPorcentual;

						JToken deducaoDocumento = ObterValor(deducao, a.gv.꾑꼟());
						if (deducaoDocumento is not null) input[a.gv.꾑꽉()]![a.gv.꾑꽨()] = deducaoDocumento;
					}

					// Reduction values are merged the same way, keeping their source keys.
					JObject reducao = dps.SelectToken(a.gv.꾑꽅()) as JObject;
					if (reducao is not null && input[a.gv.꾑꽉()] is not null)
					{
						JToken deducaoValor = ObterValor(reducao, a.gv.꾑꽧());
						if (deducaoValor is not null) input[a.gv.꾑꽉()]![a.gv.꾑꽧()] = deducaoValor;

						JToken deducaoPorcentual = ObterValor(reducao, a.gv.꼦꽚());
						if (deducaoPorcentual is not null) input[a.gv.꾑꽉()]![a.gv.꼦꽚()] = deducaoPorcentual;
					}
				}

				// The input object is attached even when the document object was missing, in which
				// case it is {}.
				inNfse[a.gv.꾑꽉()] = input;
			}

			head[a.gv.꼦꼽()] = inNfse;

			// The output is compact JSON. DateTime values written above come out as ISO 8601 text.
			return head.ToString(Newtonsoft.Json.Formatting.None);
		}

		#endregion

		#region MÉTODOS PRIVADOS

		/// <summary>
		/// Returns null for a null object, a missing key or an explicit JSON null, so callers treat
		/// all three cases alike. Key lookup is case-sensitive. Empty strings, zeros and any other
		/// values are returned unchanged.
		/// </summary>
		private JToken? ObterValor(JObject? objeto, string chave)
		{
			if (objeto is null || !objeto.ContainsKey(chave)) return null;

			JToken? rt = objeto[chave];
			if (rt is null || rt.Type == JTokenType.Null)
				return null;

			return rt;
		}

		#endregion
	}
}
