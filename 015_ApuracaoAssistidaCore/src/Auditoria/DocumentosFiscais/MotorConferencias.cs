/*
 * Checks one fiscal item's cClassTrib and IBS/CBS rates against the classifier's linked options
 * and the default rates. Conferir trims the inputs and removes duplicate linked options. It then
 * decides whether a link is required and sets the existence and compatibility flags. Next it picks
 * a reference cClassTrib, checks the informed rates against the launch's own option and computes
 * expected rates from the reference option. Messages and the per-option list are built last,
 * because both read flags and values already stored in the result. Every rate and value is rounded
 * to 2 places through CalcularAliquotaEfetiva and CalcularValorEsperado.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ApuracaoAssistida.Core.Shared;

namespace ApuracaoAssistida.Core.Auditoria.DocumentosFiscais
{
    /// <summary>
    /// Conferência de cClassTrib e alíquotas de IBS/CBS dos itens de NFE, NFCE e NFSE.
    /// Função pura — nenhum acesso a banco ou a arquivo.
    /// </summary>
    /// <remarks>
    /// Um lançamento só é "Conferido" quando: (1) o NCM/NBS consta no Classificador Tributário,
    /// (2) o cClassTrib do lançamento está entre as opções vinculadas a esse NCM/NBS e (3) as alíquotas
    /// do lançamento batem com as da opção correspondente. Modelos sem NCM/NBS não passam pelas
    /// verificações de vínculo; a conferência se reduz às alíquotas.
    /// </remarks>
    internal static class MotorConferencias
    {
        public const string SituacaoConferido = "Conferido";
        public const string SituacaoDivergente = "Divergente";
        /// <summary>cClassTrib exibido como referência quando o NCM/NBS não consta no Classificador.</summary>
        public const string CClassTribSemVinculo = "000001";

        /// <summary>
        /// Joins the per-tax differences of one option, as in "IBS R$ 33,57 · CBS R$ 1,20".
        /// </summary>
        private const string SeparadorDivergencia = " · ";

        /// <summary>Confere um item fiscal. Retorna a referência de cClassTrib, a opção esperada e as alíquotas.</summary>
        public static ResultadoConferencia Conferir(EntradaConferencia entrada)
        {
            ResultadoConferencia resultado = new ResultadoConferencia();

            // Null becomes empty and spaces are trimmed, so later ordinal comparisons and length
            // checks work on clean codes.
            string lancamento = Normalizar(entrada.CClassTribLancamento);
            string tipoFiscal = Normalizar(entrada.TipoFiscal);
            string codigoNcmNbs = Normalizar(entrada.CodigoNcmNbs);
            // A link is required only when the type and the code are both present and the model is
            // not one that SemNcmNbs excludes.
            bool exigeVinculo = tipoFiscal.Length > 0 && codigoNcmNbs.Length > 0 && !EspeciesDocumento.SemNcmNbs(entrada.CodigoModelo);

            // Drops nulls, empty codes and repeats while keeping the first occurrence, so
            // vinculados[0] is the first distinct option in the incoming order.
            IList<OpcaoClassificacao> vinculados = SemRepeticao(entrada.Vinculados);
            bool lancamentoEhOpcao = ContemCClassTrib(vinculados, lancamento);

            // (1) Inexistência do NCM/NBS no Classificador e (2) incompatibilidade só valem quando o vínculo é exigido.
            if (exigeVinculo)
            {
                // With a required link and no options, the item fails existence. For example, an
                // NCM with zero linked options is divergent whatever its rates are.
                resultado.DivergenteExistencia = vinculados.Count == 0;
                // An empty launch cClassTrib is never reported as incompatible; only a non-empty
                // code missing from the options is.
                resultado.DivergenteCompatibilidade = vinculados.Count > 0 && lancamento.Length > 0 && !lancamentoEhOpcao;
            }

            resultado.CClassTribReferencia = ObterReferencia(exigeVinculo, lancamento, vinculados, lancamentoEhOpcao);
            // When the tax applies, a null or negative informed rate or value becomes 0; when it
            // does not apply, it stays null.
            resultado.AliquotaInformadaIbs = entrada.TemIbs ? (decimal?)Normalizar(entrada.AliquotaIbsInformada) : null;
            resultado.AliquotaInformadaCbs = entrada.TemCbs ? (decimal?)Normalizar(entrada.AliquotaCbsInformada) : null;
            resultado.ValorInformadoIbs = entrada.TemIbs ? (decimal?)Normalizar(entrada.ValorIbs) : null;
            resultado.ValorInformadoCbs = entrada.TemCbs ? (decimal?)Normalizar(entrada.ValorCbs) : null;

            // The launch's option is searched first among the links, then in Classificacao, and is
            // null if neither has it.
            OpcaoClassificacao opcaoLancamento = lancamento.Length > 0 ? ObterOpcao(entrada, vinculados, lancamento) : null;
            // Rate divergence is measured against the launch's own cClassTrib, not against the
            // reference.
            resultado.DivergenteAliquotaIbs = ConferirAliquota(entrada.TemIbs, lancamento, entrada.AliquotaPadraoIbs, resultado.AliquotaInformadaIbs, opcaoLancamento, false);
            resultado.DivergenteAliquotaCbs = ConferirAliquota(entrada.TemCbs, lancamento, entrada.AliquotaPadraoCbs, resultado.AliquotaInformadaCbs, opcaoLancamento, true);

            // Expected rates use the reference instead, which may differ from the launch when the
            // launch is not among the links.
            OpcaoClassificacao opcaoReferencia = resultado.CClassTribReferencia.Length > 0
                ? ObterOpcao(entrada, vinculados, resultado.CClassTribReferencia) : null;
            resultado.AliquotaEsperadaIbs = CalcularEsperada(entrada.TemIbs, resultado.CClassTribReferencia, entrada.AliquotaPadraoIbs, opcaoReferencia, false);
            resultado.AliquotaEsperadaCbs = CalcularEsperada(entrada.TemCbs, resultado.CClassTribReferencia, entrada.AliquotaPadraoCbs, opcaoReferencia, true);

            // Must run after all flags are set, because messages are chosen from them.
            MontarMensagens(resultado, tipoFiscal, codigoNcmNbs, lancamento);
            // Runs last because each option is compared with the informed rates and values stored
            // above.
            MontarOpcoes(resultado, entrada, vinculados, lancamento);
            return resultado;
        }

        /// <summary>Alíquota efetiva = alíquota padrão - (alíquota padrão x percentual de redução / 100), em 2 casas.</summary>
        public static decimal CalcularAliquotaEfetiva(decimal aliquotaPadrao, decimal reducao)
        {
            // The reduction is capped at 100, so a non-negative default rate never becomes
            // negative. For example, default 17.7 with a 60% reduction gives 17.7 × 40 / 100 =
            // 7.08.
            decimal percentual = Math.Min(reducao, 100m);
            return FormatacaoUtil.Arredondar2(aliquotaPadrao * (100m - percentual) / 100m);
        }

        /// <summary>Valor a recolher = base x alíquota efetiva / 100, em 2 casas decimais.</summary>
        public static decimal CalcularValorEsperado(decimal baseCalculo, decimal aliquota)
        {
            // Base 1000 at rate 7.08 gives 1000 × 7.08 / 100 = 70.80.
            return FormatacaoUtil.Arredondar2(baseCalculo * aliquota / 100m);
        }

        /// <summary>Diferença formatada em R$ pt-BR, sempre positiva.</summary>
        public static string FormatarMoeda(decimal valor)
        {
            // The sign is dropped and pt-BR grouping is used, so -1234.5 becomes "R$ 1.234,50".
            return "R$ " + Math.Abs(valor).ToString("N2", new CultureInfo("pt-BR"));
        }

        /// <summary>
        /// When no link is required, the launch code is returned, possibly empty. When links are
        /// required but none exist, the fixed placeholder is returned. A launch missing from the
        /// list gives the first linked option; otherwise the launch itself.
        /// </summary>
        private static string ObterReferencia(bool temCodigo, string lancamento, IList<OpcaoClassificacao> vinculados, bool lancamentoNaLista)
        {
            if (!temCodigo)
            {
                return lancamento;
            }
            if (vinculados.Count == 0)
            {
                return CClassTribSemVinculo;
            }
            if (!lancamentoNaLista)
            {
                return vinculados[0].CClassTrib;
            }
            return lancamento;
        }

        private static OpcaoClassificacao ObterOpcao(EntradaConferencia entrada, IList<OpcaoClassificacao> vinculados, string cClassTrib)
        {
            // Linked options are checked before the classifier, so their reductions take
            // precedence for the same cClassTrib.
            foreach (OpcaoClassificacao candidata in vinculados)
            {
                if (String.Equals(candidata.CClassTrib, cClassTrib, StringComparison.Ordinal))
                {
                    return candidata;
                }
            }
            OpcaoClassificacao noClassificador;
            if (entrada.Classificacao != null && entrada.Classificacao.TryGetValue(cClassTrib, out noClassificador))
            {
                return noClassificador;
            }
            return null;
        }

        private static bool ConferirAliquota(bool temImposto, string lancamento, decimal? aliquotaPadrao, decimal? informada,
            OpcaoClassificacao reducaoLancamento, bool cbs)
        {
            // Reports no divergence when the tax is absent, the launch has no cClassTrib, or
            // either rate is missing.
            if (!temImposto || lancamento.Length == 0 || !aliquotaPadrao.HasValue || !informada.HasValue)
            {
                return false;
            }
            decimal esperada;
            // With no option found for the launch, any non-zero informed rate is accepted. Only an
            // informed 0 is compared with the full default, so default 0.9 with informed 0
            // diverges, while informed 0.5 does not.
            if (reducaoLancamento == null)
            {
                if (informada.Value != 0m)
                {
                    return false;
                }
                esperada = CalcularAliquotaEfetiva(aliquotaPadrao.Value, 0m);
            }
            else
            {
                esperada = CalcularAliquotaEfetiva(aliquotaPadrao.Value, cbs ? reducaoLancamento.ReducaoCbs : reducaoLancamento.ReducaoIbs);
            }
            // Exact decimal comparison: the expected rate is rounded to 2 places but the informed
            // one is not, so 0.095 against 0.10 diverges.
            return informada.Value != esperada;
        }

        private static decimal? CalcularEsperada(bool temImposto, string referencia, decimal? aliquotaPadrao, OpcaoClassificacao reducaoReferencia, bool cbs)
        {
            // Gives null when the tax is absent, there is no reference code, or no default rate
            // exists.
            if (!temImposto || referencia.Length == 0 || !aliquotaPadrao.HasValue)
            {
                return null;
            }
            // A missing option means no reduction, so the full default rate is expected.
            decimal reducao = reducaoReferencia == null ? 0m : (cbs ? reducaoReferencia.ReducaoCbs : reducaoReferencia.ReducaoIbs);
            return CalcularAliquotaEfetiva(aliquotaPadrao.Value, reducao);
        }

        private static void MontarMensagens(ResultadoConferencia resultado, string tipoFiscal, string codigoNcmNbs, string lancamento)
        {
            // The code is formatted once for both the existence and the compatibility messages.
            string nomeDocumento = FormatacaoUtil.FormatarNcmNbs(tipoFiscal, codigoNcmNbs);
            if (resultado.DivergenteExistencia)
            {
                resultado.Mensagens.Add("O " + tipoFiscal + " " + nomeDocumento + " não possui cClassTrib no Classificador Tributário de Produtos e Operações.");
            }
            if (resultado.DivergenteCompatibilidade)
            {
                resultado.Mensagens.Add("O cClassTrib " + lancamento + " não é permitido para o " + tipoFiscal + " " + nomeDocumento + ".");
            }
            // When both taxes diverge, one combined message replaces the two separate ones.
            if (resultado.DivergenteAliquotaIbs && resultado.DivergenteAliquotaCbs)
            {
                resultado.Mensagens.Add("As alíquotas de IBS e CBS divergem das permitidas para o cClassTrib " + lancamento + ".");
            }
            else if (resultado.DivergenteAliquotaIbs)
            {
                resultado.Mensagens.Add("A alíquota de IBS diverge da permitida para o cClassTrib " + lancamento + ".");
            }
            else if (resultado.DivergenteAliquotaCbs)
            {
                resultado.Mensagens.Add("A alíquota de CBS diverge da permitida para o cClassTrib " + lancamento + ".");
            }
        }

        private static void MontarOpcoes(ResultadoConferencia resultado, EntradaConferencia entrada, IList<OpcaoClassificacao> vinculados, string lancamento)
        {
            // Works on a copy so the fallback added below does not change vinculados.
            List<OpcaoClassificacao> candidatas = new List<OpcaoClassificacao>(vinculados);
            if (candidatas.Count == 0)
            {
                // With no linked options there is still one candidate: the reference found in
                // Classificacao, or a zero-reduction option built from the reference code. That
                // code may be empty when no link is required and the launch has none.
                OpcaoClassificacao referencia = ObterOpcao(entrada, vinculados, resultado.CClassTribReferencia);
                candidatas.Add(referencia ?? new OpcaoClassificacao(resultado.CClassTribReferencia, 0m, 0m));
            }

            for (int i = 0; i < candidatas.Count; i++)
            {
                // Marks where the reference sits. Deduplication leaves at most one linked match,
                // and the fallback candidate always matches the reference.
                if (String.Equals(candidatas[i].CClassTrib, resultado.CClassTribReferencia, StringComparison.Ordinal))
                {
                    resultado.IndiceInicial = i;
                }
                resultado.Opcoes.Add(ConferirOpcao(resultado, entrada, candidatas[i], lancamento));
            }
        }

        private static OpcaoConferida ConferirOpcao(ResultadoConferencia resultado, EntradaConferencia entrada, OpcaoClassificacao candidata, string lancamento)
        {
            OpcaoConferida opcao = new OpcaoConferida();
            opcao.CClassTrib = candidata.CClassTrib;
            opcao.DoLancamento = lancamento.Length > 0 && String.Equals(candidata.CClassTrib, lancamento, StringComparison.Ordinal);
            opcao.DiferenteCClassTrib = !String.Equals(candidata.CClassTrib, lancamento, StringComparison.Ordinal);

            // An empty cClassTrib gets no rates, so no values or rate differences are computed for
            // it.
            if (candidata.CClassTrib.Length > 0)
            {
                opcao.AliquotaIbs = CalcularEsperada(entrada.TemIbs, candidata.CClassTrib, entrada.AliquotaPadraoIbs, candidata, false);
                opcao.AliquotaCbs = CalcularEsperada(entrada.TemCbs, candidata.CClassTrib, entrada.AliquotaPadraoCbs, candidata, true);
            }
            if (opcao.AliquotaIbs.HasValue)
            {
                // The base is normalized, so a null or negative base yields a value of 0.00.
                opcao.ValorIbs = CalcularValorEsperado(Normalizar(entrada.BaseIbs), opcao.AliquotaIbs.Value);
            }
            if (opcao.AliquotaCbs.HasValue)
            {
                opcao.ValorCbs = CalcularValorEsperado(Normalizar(entrada.BaseCbs), opcao.AliquotaCbs.Value);
            }
            // A rate difference is flagged only when both the option's rate and the informed rate
            // exist.
            opcao.DiferenteAliquotaIbs = opcao.AliquotaIbs.HasValue && resultado.AliquotaInformadaIbs.HasValue && opcao.AliquotaIbs.Value != resultado.AliquotaInformadaIbs.Value;
            opcao.DiferenteAliquotaCbs = opcao.AliquotaCbs.HasValue && resultado.AliquotaInformadaCbs.HasValue && opcao.AliquotaCbs.Value != resultado.AliquotaInformadaCbs.Value;
            opcao.Divergencia = MontarDivergencia(resultado, opcao);
            return opcao;
        }

        /// <summary>Uma frase por imposto com diferença entre o valor informado e o calculado. Ex.: "IBS R$ 33,57".</summary>
        private static string MontarDivergencia(ResultadoConferencia resultado, OpcaoConferida opcao)
        {
            List<string> partes = new List<string>();
            AnexarDivergencia(partes, "IBS", resultado.ValorInformadoIbs, opcao.ValorIbs);
            AnexarDivergencia(partes, "CBS", resultado.ValorInformadoCbs, opcao.ValorCbs);
            // With no difference of a cent or more for either tax, a fixed phrase is returned
            // instead of an empty string.
            return partes.Count == 0 ? "sem diferença de valor" : String.Join(SeparadorDivergencia, partes.ToArray());
        }

        private static void AnexarDivergencia(List<string> partes, string imposto, decimal? informado, decimal? esperado)
        {
            // Both values must exist; when the tax is absent, both are null and nothing is added.
            if (!informado.HasValue || !esperado.HasValue)
            {
                return;
            }
            decimal diferenca = informado.Value - esperado.Value;
            // Differences under one cent are ignored. Informed 104.37 against expected 70.80 adds
            // "IBS R$ 33,57".
            if (Math.Abs(diferenca) >= 0.01m)
            {
                partes.Add(imposto + " " + FormatarMoeda(diferenca));
            }
        }

        private static string Normalizar(string texto)
        {
            return texto == null ? String.Empty : texto.Trim();
        }

        private static decimal Normalizar(decimal? valor)
        {
            // Null, zero and negative values all become 0.
            return valor.HasValue && valor.Value > 0m ? valor.Value : 0m;
        }

        private static IList<OpcaoClassificacao> SemRepeticao(IList<OpcaoClassificacao> vinculados)
        {
            List<OpcaoClassificacao> opcoes = new List<OpcaoClassificacao>();
            // A null list is treated as having no options.
            if (vinculados == null)
            {
                return opcoes;
            }
            foreach (OpcaoClassificacao candidata in vinculados)
            {
                if (candidata != null && candidata.CClassTrib.Length > 0 && !ContemCClassTrib(opcoes, candidata.CClassTrib))
                {
                    opcoes.Add(candidata);
                }
            }
            return opcoes;
        }

        private static bool ContemCClassTrib(IList<OpcaoClassificacao> lista, string cClassTrib)
        {
            // An empty code is never reported as present, so an empty launch never counts as one
            // of the options.
            if (cClassTrib.Length == 0)
            {
                return false;
            }
            foreach (OpcaoClassificacao candidata in lista)
            {
                if (String.Equals(candidata.CClassTrib, cClassTrib, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
