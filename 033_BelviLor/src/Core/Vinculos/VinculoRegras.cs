/*
 * Decides which reference-plan entries each accounting account may be linked to, and ranks the
 * ones that may. ResolverGrupo maps an institution name onto one of five closed rule groups.
 * Elegivel and BloqueadoPorRegraDeReceitas filter each (account, plan) pair, and Pontuar scores
 * the pairs that remain. GerarCandidatos turns those scores into a capped list of candidates per
 * account with no overlapping plans. ResolverExemplosAsync runs a fixed table of example rules
 * over analytic accounts, optionally asking a model first to sort unmatched parent-account names
 * into a fixed family list, and splits the hits into direct links and ambiguous candidates. All
 * members are static; shared state is limited to readonly tables and the caller's diagnostic,
 * whose Descartes list every writer here stops filling at 50 entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace BelviLor.Core.Vinculos
{
    /// <summary>
    /// Regras de elegibilidade do vinculador automático do Domínio Control AI.
    /// Grupos fechados de instituição:
    ///
    ///   Grupo A — ANEEL (Até 2014 / A partir de 2015): conta analítica NÃO aceita
    ///     plano com permissaoLancamento = N; sintética aceita.
    ///   Grupo B — ANS, Banco Central (Geral/Câmbio/Corretora/etc.) e FCONT/SPED
    ///     Contábil até 2013: conta analítica aceita só plano analítico;
    ///     sintética aceita qualquer plano.
    ///   Grupo C — CVM (COFI): conta sintética é sempre rejeitada; analítica exige
    ///     permissaoRelacionamento = S (ausente também é rejeitado).
    ///   Grupo D — Imunes/Isentas, PJ Geral, Partidos, Previdência, PJ Financeira
    ///     (todos os anos): analítica aceita só plano analítico; conta com
    ///     naturezaConta de 1 a 4 só aceita plano com a mesma naturezaPlano.
    ///   Grupo E — Banco Central a partir de 2025: analítica aceita só plano
    ///     analítico; o grupo do plano (primeiro caractere da classificação)
    ///     define o grupoContaContabil e o credorDevedorConta aceitos; grupo de
    ///     plano 5 é sempre inválido.
    ///
    /// Instituição sem correspondência na lista fechada => sem bloqueio.
    ///
    /// Score mínimo de 35 pontos descarta candidatos fracos antes do limite de
    /// 25 por conta.
    /// </summary>
    public static class VinculoRegras
    {
        /// <summary>
        /// GerarCandidatos drops any pair scoring below this before overlap filtering and the
        /// per-account cap. Without bonuses the base score is at most 100, so a pair needs at least
        /// 35 in token Jaccard or trigram Dice to survive.
        /// </summary>
        public const double ScoreMinimo = 35d;

        /// <summary>
        /// Exposed as a constant; GerarCandidatos takes its own limitePorConta parameter, whose
        /// default is also 25.
        /// </summary>
        public const int MaxCandidatosPorConta = 25;

        /// <summary>
        /// The group sets compare case-insensitively but need the whole name. ResolverGrupo trims
        /// its input, so surrounding spaces are tolerated, but any other difference in wording or
        /// punctuation sends the institution to SemBloqueios.
        /// </summary>
        private static readonly HashSet<string> InstituicoesGrupoA = Conjunto(
            "ANEEL - Até 2014",
            "ANEEL - A partir de 2015");

        /// <summary>
        /// Group B: an analytic account may only take an analytic plan (see TipoCompativel).
        /// </summary>
        private static readonly HashSet<string> InstituicoesGrupoB = Conjunto(
            "ANS - Agência Nacional de Saúde Suplementar",
            "Banco Central - Administradora de Consórcios",
            "Banco Central - Bancos de Câmbio",
            "Banco Central - Geral",
            "Banco Central - Instituição de Pagamento",
            "Banco Central - Sociedade Corretora de Câmbio",
            "Banco Central - Sociedade Corretora de Títulos e Valores Mobiliários",
            "Banco Central - Distribuidora de Títulos e Valores Mobiliários",
            "FCONT/SPED Contábil - até 2013 - Banco Central (COSIF)",
            "FCONT/SPED Contábil - até 2013 - Receita Federal");

        /// <summary>
        /// Group C has a single member; its rules depend on the account type and the plan's
        /// PermissaoRelacionamento.
        /// </summary>
        private static readonly HashSet<string> InstituicoesGrupoC = Conjunto("CVM (COFI)");

        /// <summary>
        /// Group D adds the nature check of NaturezaCompativel on top of the type check.
        /// </summary>
        private static readonly HashSet<string> InstituicoesGrupoD = Conjunto(
            "SPED ECF/SPED Contábil - Entidades Fechadas da Previdência Complementar",
            "SPED ECF/SPED Contábil - PJ em Geral",
            "SPED ECF/SPED Contábil - Imunes e Isentas em Geral",
            "SPED ECF/SPED Contábil - Partidos Políticos - Até 2014",
            "SPED ECF/SPED Contábil - Partidos Políticos - A partir de 2015",
            "SPED ECF/SPED Contábil - Seguradoras ou Entidades Abertas de Previdência Complementar",
            "PJ Financeira - Até 2024",
            "PJ Financeira - Presumido - Até 2024",
            "PJ Financeira - A partir de 2025",
            "PJ Financeira - Presumido - A partir de 2025");

        /// <summary>
        /// Group E is the only group that consults MatrizGrupoE and the account's
        /// GrupoContaContabil and CredorDevedorConta.
        /// </summary>
        private static readonly HashSet<string> InstituicoesGrupoE = Conjunto(
            "Banco Central - A partir de 2025");

        // grupoContaContabil aceito + credorDevedorConta esperado, por grupo do
        // plano (primeiro caractere da classificação).
        private static readonly Dictionary<char, Tuple<string[], string>> MatrizGrupoE
            = new Dictionary<char, Tuple<string[], string>>
            {
                { '1', Tuple.Create(new[] { "A", "O" }, "D") },
                { '2', Tuple.Create(new[] { "A", "O" }, "D") },
                { '3', Tuple.Create(new[] { "C", "O" }, "D") },
                { '4', Tuple.Create(new[] { "P", "O" }, "C") },
                { '6', Tuple.Create(new[] { "L", "O" }, "C") },
                { '7', Tuple.Create(new[] { "R", "O" }, "C") },
                { '8', Tuple.Create(new[] { "R", "O" }, "D") },
                { '9', Tuple.Create(new[] { "C", "O" }, "C") },
            };

        /// <summary>
        /// Builds each institution set with case-insensitive ordinal comparison, so lookups ignore
        /// letter case without depending on the current culture.
        /// </summary>
        private static HashSet<string> Conjunto(params string[] valores)
        {
            return new HashSet<string>(valores, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the first group whose set contains the trimmed name. The five sets share no
        /// names, so the order of the checks does not change the result.
        /// </summary>
        public static GrupoInstituicao ResolverGrupo(string instituicao)
        {
            // A null institution becomes an empty string and falls through every set to
            // SemBloqueios.
            string nome = (instituicao ?? string.Empty).Trim();
            if (InstituicoesGrupoA.Contains(nome)) return GrupoInstituicao.A_Aneel;
            if (InstituicoesGrupoB.Contains(nome)) return GrupoInstituicao.B_TipoAnaliticoSintetico;
            if (InstituicoesGrupoC.Contains(nome)) return GrupoInstituicao.C_Cvm;
            if (InstituicoesGrupoD.Contains(nome)) return GrupoInstituicao.D_SpedPjFinanceira;
            if (InstituicoesGrupoE.Contains(nome)) return GrupoInstituicao.E_BancoCentral2025;
            // With SemBloqueios, Elegivel reaches its default branch, so every plan is eligible
            // and only the revenue rule and the score still filter.
            return GrupoInstituicao.SemBloqueios;
        }

        /// <summary>
        /// Only "A" counts, after trimming and in either case. Null, blank or any other code gives
        /// false, and such an account is treated as non-analytic everywhere.
        /// </summary>
        private static bool Analitica(string tipo)
        {
            return string.Equals((tipo ?? string.Empty).Trim(), "A", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Only "S" counts. A type that is neither "A" nor "S" is neither analytic nor synthetic,
        /// and group C then lets the account through with no check.
        /// </summary>
        private static bool Sintetica(string tipo)
        {
            return string.Equals((tipo ?? string.Empty).Trim(), "S", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// This is an implication: an analytic account needs an analytic plan, while a synthetic or
        /// unknown-typed account accepts any plan. Example: account "A" with plan "S" gives false,
        /// account "S" with plan "S" gives true, account "" with plan "S" gives true.
        /// </summary>
        private static bool TipoCompativel(ContaContabil conta, PlanoReferencial plano)
        {
            return !Analitica(conta.TipoConta) || Analitica(plano.TipoPlano);
        }

        /// <summary>
        /// Only account natures 1 to 4 constrain the plan. Example: account "2" with plan "2"
        /// passes, account "2" with plan "3" or a blank plan nature fails, and account "5" or ""
        /// passes with any plan.
        /// </summary>
        private static bool NaturezaCompativel(ContaContabil conta, PlanoReferencial plano)
        {
            int natContaDomain;
            // If the account nature does not parse as an integer, nothing can be compared, so the
            // pair is accepted.
            if (!TryNatureza(conta.NaturezaConta, out natContaDomain))
            {
                return true;
            }

            // Natures outside 1 to 4, including zero and negatives such as "-1", impose no
            // restriction.
            if (natContaDomain < 1 || natContaDomain > 4)
            {
                return true;
            }

            int natPlanoDomain;
            // Once the account nature is in 1 to 4, a plan nature that is missing or unparseable
            // rejects the pair rather than being presumed equal.
            return TryNatureza(plano.NaturezaPlano, out natPlanoDomain)
                   && natContaDomain == natPlanoDomain;
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Integer, so surrounding whitespace
        /// and a leading sign are accepted but decimals are not. A blank value short-circuits to
        /// false with natureza left at 0.
        /// </summary>
        private static bool TryNatureza(string valor, out int natureza)
        {
            natureza = 0;
            string limpo = (valor ?? string.Empty).Trim();
            return limpo.Length > 0
                   && int.TryParse(limpo, NumberStyles.Integer,
                       CultureInfo.InvariantCulture, out natureza);
        }

        /// <summary>
        /// Null, empty and whitespace-only values all count as absent.
        /// </summary>
        private static bool Ausente(string valor)
        {
            return string.IsNullOrWhiteSpace(valor);
        }

        /// <summary>
        /// Trims and ignores case on the value only, so " n" matches "N". The expected literal must
        /// already be trimmed, and a null value compares as an empty string.
        /// </summary>
        private static bool Igual(string valor, string esperado)
        {
            return string.Equals((valor ?? string.Empty).Trim(), esperado,
                StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Decide se a combinação (conta, plano) é admitida pelos guardrails da
        /// instituição. Quando bloqueia, preenche <paramref name="motivo"/>.
        /// </summary>
        public static bool Elegivel(GrupoInstituicao grupo, ContaContabil conta,
                                    PlanoReferencial plano, out string motivo)
        {
            // Starts as null so that a passing pair leaves no reason behind. GerarCandidatos only
            // records a reason when it is non-null.
            motivo = null;

            // Each case returns directly, so the checks inside a group run in the order written
            // and the first failure supplies the message.
            switch (grupo)
            {
                // Group A rejects only analytic accounts facing a plan with permissaoLancamento
                // "N". A blank permission, or any non-analytic account, passes.
                case GrupoInstituicao.A_Aneel:
                    if (Analitica(conta.TipoConta)
                        && Igual(plano.PermissaoLancamento, "N"))
                    {
                        motivo = "Grupo A: conta analítica não aceita plano com "
                                 + "permissaoLancamento = N";
                        return false;
                    }

                    return true;

                // Group B uses the bare type rule: account "A" with plan "S" is blocked, and any
                // other combination passes.
                case GrupoInstituicao.B_TipoAnaliticoSintetico:
                    if (!TipoCompativel(conta, plano))
                    {
                        motivo = "Grupo B: conta analítica aceita somente plano "
                                 + "analítico";
                        return false;
                    }

                    return true;

                // Group C checks the synthetic case first, so a synthetic account is rejected
                // whatever the plan says.
                case GrupoInstituicao.C_Cvm:
                    if (Sintetica(conta.TipoConta))
                    {
                        motivo = "Grupo C: conta sintética é sempre rejeitada";
                        return false;
                    }

                    // Only analytic accounts reach the permission checks. An account with an
                    // unrecognised type skips them and passes.
                    if (Analitica(conta.TipoConta))
                    {
                        // Absence is tested before equality so that a blank permission gets its
                        // own message instead of the generic "must be S".
                        if (Ausente(plano.PermissaoRelacionamento))
                        {
                            // Ausência rejeita: não se presume valor.
                            motivo = "Grupo C: permissaoRelacionamento ausente, "
                                     + "não se presume valor";
                            return false;
                        }

                        // Any present value other than "S" (case-insensitive, trimmed) fails, for
                        // example "N" or "X".
                        if (!Igual(plano.PermissaoRelacionamento, "S"))
                        {
                            motivo = "Grupo C: conta analítica exige "
                                     + "permissaoRelacionamento = S";
                            return false;
                        }
                    }

                    return true;

                // Group D checks type before nature. A pair failing both reports only the type
                // message.
                case GrupoInstituicao.D_SpedPjFinanceira:
                    if (!TipoCompativel(conta, plano))
                    {
                        motivo = "Grupo D: conta analítica aceita somente plano "
                                 + "analítico";
                        return false;
                    }

                    // See NaturezaCompativel: natures 1 to 4 on the account must equal the plan's
                    // nature.
                    if (!NaturezaCompativel(conta, plano))
                    {
                        motivo = "Grupo D: naturezaConta 1..4 exige igualdade "
                                 + "com naturezaPlano";
                        return false;
                    }

                    return true;

                // Group E applies the type rule first. Only type-compatible pairs are checked
                // against the matrix.
                case GrupoInstituicao.E_BancoCentral2025:
                    if (!TipoCompativel(conta, plano))
                    {
                        motivo = "Grupo E: conta analítica aceita somente plano "
                                 + "analítico";
                        return false;
                    }

                    // The matrix check assigns motivo itself, overwriting the null set at the top.
                    return ElegivelMatrizGrupoE(conta, plano, out motivo);

                // Covers SemBloqueios and any other enum value: no restriction at all.
                default:
                    return true;
            }
        }

        // Grupo do plano referencial -> grupoContaContabil aceito +
        // credorDevedorConta esperado. Ausente reprova (sem presunção).
        private static bool ElegivelMatrizGrupoE(ContaContabil conta,
                                                 PlanoReferencial plano, out string motivo)
        {
            // Checks run in a fixed order: plan classification, group 5, matrix membership, then
            // account group and debit/credit presence, then their values. The first failure wins.
            motivo = null;

            // The group of the plan is the first character of its trimmed classification. Example:
            // "2.01.03" gives group '2', which accepts GrupoContaContabil "A" or "O" with
            // CredorDevedorConta "D".
            string classPlano = (plano.Classificacao ?? string.Empty).Trim();
            // A blank classification has no first character, so it is rejected before indexing.
            if (classPlano.Length == 0)
            {
                motivo = "Grupo E: classificacao do plano vazia";
                return false;
            }

            char grupoPlano = classPlano[0];
            // Group 5 has no entry in the matrix either; this check only gives it a dedicated
            // message.
            if (grupoPlano == '5')
            {
                motivo = "Grupo E: grupo de plano 5 é sempre inválido";
                return false;
            }

            Tuple<string[], string> regra;
            // Any other first character missing from the matrix, such as '0' or a letter, is
            // rejected with its character in the message.
            if (!MatrizGrupoE.TryGetValue(grupoPlano, out regra))
            {
                motivo = "Grupo E: grupo de plano '" + grupoPlano + "' fora da matriz";
                return false;
            }

            // Both account fields are checked for absence before they are trimmed and compared, so
            // neither comparison meets a null.
            if (Ausente(conta.GrupoContaContabil))
            {
                motivo = "Grupo E: grupoContaContabil ausente reprova o vínculo";
                return false;
            }

            if (Ausente(conta.CredorDevedorConta))
            {
                motivo = "Grupo E: credorDevedorConta ausente reprova o vínculo";
                return false;
            }

            // The account group is trimmed and matched case-insensitively. Example: plan group '4'
            // accepts "p" or " O ", and then needs CredorDevedorConta "C".
            string grupoConta = conta.GrupoContaContabil.Trim();
            bool grupoAceito = regra.Item1.Any(aceito =>
                string.Equals(aceito, grupoConta, StringComparison.OrdinalIgnoreCase));
            // The message lists the accepted groups so the diagnostic shows what would have
            // passed.
            if (!grupoAceito)
            {
                motivo = "Grupo E: plano do grupo '" + grupoPlano + "' exige "
                         + "grupoContaContabil em [" + string.Join(", ", regra.Item1)
                         + "], recebido '" + grupoConta + "'";
                return false;
            }

            // Only one debit/credit code is accepted per plan group. Example: plan group '8'
            // accepts account group "R" only with "D", while '7' needs "C".
            if (!Igual(conta.CredorDevedorConta, regra.Item2))
            {
                motivo = "Grupo E: plano do grupo '" + grupoPlano + "' exige "
                         + "credorDevedorConta = " + regra.Item2 + ", recebido '"
                         + conta.CredorDevedorConta.Trim() + "'";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Nome normalizado da conta começa por "RECEITA" e descrição do plano
        /// contém "(-)" => bloqueado.
        /// </summary>
        public static bool BloqueadoPorRegraDeReceitas(ContaContabil conta, PlanoReferencial plano)
        {
            // The account name is normalized, so "Receitas de Vendas" becomes "RECEITAS DE VENDAS"
            // and matches the "RECEITA" prefix. Any name starting with those letters matches,
            // since no word boundary is required.
            string nomeNormalizado = Normalizar(conta.NomeConta);
            if (!nomeNormalizado.StartsWith("RECEITA", StringComparison.Ordinal))
            {
                return false;
            }

            // The plan description is searched raw, not normalized, because Normalizar turns "(",
            // "-" and ")" into spaces and "(-)" would disappear.
            return (plano.Descricao ?? string.Empty).IndexOf("(-)", StringComparison.Ordinal) >= 0;
        }

        // ---------------- Score -------------------

        public static double Pontuar(ContaContabil conta, PlanoReferencial plano)
        {
            // Score = max(token Jaccard × 100, trigram Dice), plus 1000 for identical normalized
            // names or 300 for substring containment, plus context bonuses. Example: "Caixa Geral"
            // vs "Caixa Matriz" gives tokens {CAIXA, GERAL} and {CAIXA, MATRIZ}, Jaccard 1/3 →
            // 33.3, and trigrams 6 and 7 with 3 shared, Dice 600/13 → 46.2. The total of 46.2
            // clears ScoreMinimo.
            string contaNorm = Normalizar(conta.NomeConta);
            string planoNorm = Normalizar(plano.Descricao);
            // The tokens skip stop words and one-letter words, so "CONTAS A PAGAR" yields {CONTAS,
            // PAGAR}.
            HashSet<string> contaTokens = Tokens(contaNorm);
            HashSet<string> planoTokens = Tokens(planoNorm);

            // Both sets use ordinal comparison, which is correct here because Normalizar already
            // produced uppercase ASCII.
            int intersecao = contaTokens.Intersect(planoTokens).Count();
            int uniao = contaTokens.Union(planoTokens).Count();

            // When both token sets are empty the union is 0, and the Jaccard term is forced to 0
            // to avoid dividing by zero.
            double pontuacao = Math.Max(
                uniao == 0 ? 0 : 100.0 * intersecao / uniao,
                DiceTrigramas(contaNorm, planoNorm));

            // Exact equality is tested on the normalized strings, so accents, case and punctuation
            // differences still count as equal. Two names that both normalize to empty also
            // compare equal here.
            if (contaNorm == planoNorm)
            {
                // 1000 puts an exact name match above any similarity-only score, whose maximum is
                // 100.
                pontuacao += 1000;
            }
            else if (Math.Min(contaTokens.Count, planoTokens.Count) >= 2
                     && (contaNorm.IndexOf(planoNorm, StringComparison.Ordinal) >= 0
                         || planoNorm.IndexOf(contaNorm, StringComparison.Ordinal) >= 0))
            {
                // Containment is a raw substring test, not token-aligned, and needs at least two
                // meaningful tokens on each side. Example: "SALARIOS A PAGAR" inside "SALARIOS A
                // PAGAR EMPREGADOS" earns 300.
                pontuacao += 300;
            }

            // Context bonuses stack on top of everything else, including the exact-match bonus.
            pontuacao += ReforcosDeContexto(contaNorm, planoNorm);
            return pontuacao;
        }

        /// <summary>
        /// Dice coefficient over trigram sets, scaled to 0–100: 200 × shared / (|a| + |b|).
        /// Identical non-empty sets give 100.
        /// </summary>
        public static double DiceTrigramas(string esquerda, string direita)
        {
            HashSet<string> a = Trigramas(esquerda);
            HashSet<string> b = Trigramas(direita);
            // If either side produces no trigrams, for example only stop words or one-letter
            // tokens, the result is 0.
            if (a.Count == 0 || b.Count == 0)
            {
                return 0;
            }

            // Counts members of a that also appear in b. Because both are sets, a trigram repeated
            // in the text counts once.
            int comuns = a.Count(t => b.Contains(t));
            return 200.0 * comuns / (a.Count + b.Count);
        }

        /// <summary>
        /// Expects normalized, uppercase input, because the stop words are uppercase and compared
        /// ordinally.
        /// </summary>
        private static HashSet<string> Trigramas(string valor)
        {
            HashSet<string> tri = new HashSet<string>(StringComparer.Ordinal);
            if (string.IsNullOrEmpty(valor))
            {
                return tri;
            }

            // Trigrams are taken per token, so no trigram spans a space between words.
            string[] tokens = valor.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string tok in tokens)
            {
                // One-letter tokens and stop words contribute nothing.
                if (tok.Length <= 1 || StopWords.Contains(tok))
                {
                    continue;
                }

                // Two-letter tokens such as "SP" enter whole, since they have no trigram.
                if (tok.Length < 3)
                {
                    tri.Add(tok);
                    continue;
                }

                // Sliding window of length 3: "CAIXA" yields CAI, AIX, IXA.
                for (int i = 0; i + 3 <= tok.Length; i++)
                {
                    tri.Add(tok.Substring(i, 3));
                }
            }

            return tri;
        }

        /// <summary>
        /// Fixed account/plan phrase pairs add large bonuses. Inputs are normalized, so the phrases
        /// are written without accents or punctuation; "SUPERAVIT DEFICIT" is what
        /// "Superávit/Déficit" becomes. A bonus of 1200 alone beats an exact name match with no
        /// bonus (100 + 1000).
        /// </summary>
        private static double ReforcosDeContexto(string conta, string plano)
        {
            double bonus = 0;

            // Each test is independent, so several bonuses can add up for one pair.
            if (Contem(conta, "ICMS") && Contem(plano, "TRIBUTOS ESTADUAIS"))
            {
                bonus += 1200;
            }

            if (Contem(conta, "BAIXA") && Contem(conta, "IMOBILIZADO")
                && Contem(plano, "CUSTO DOS BENS PATRIMONIAIS VENDIDOS"))
            {
                bonus += 1000;
            }

            // This test and the next can both fire. An account named "Apuração do Resultado do
            // Exercício" against the same plan gets 1200 + 1200 = 2400.
            if (Contem(conta, "APURACAO DO RESULTADO")
                && Contem(plano, "SUPERAVIT DEFICIT LIQUIDO DO EXERCICIO"))
            {
                bonus += 1200;
            }

            if (Contem(conta, "RESULTADO DO EXERCICIO")
                && Contem(plano, "SUPERAVIT DEFICIT LIQUIDO DO EXERCICIO"))
            {
                bonus += 1200;
            }

            // Only one of the two plan phrases is rewarded. If a description contained both, the
            // 1400 branch wins.
            if (Contem(conta, "CUSTOS DOS PRODUTOS E SERVICOS VENDIDOS"))
            {
                if (Contem(plano, "CUSTO DOS BENS E SERVICOS VENDIDOS"))
                {
                    bonus += 1400;
                }
                else if (Contem(plano, "CUSTO DA VENDA DOS PRODUTOS MERCADORIAS SERVICOS"))
                {
                    // The lower bonus for the alternative plan wording ranks it below the
                    // preferred one when both exist.
                    bonus += 1000;
                }
            }

            return bonus;
        }

        /// <summary>
        /// Ordinal and case-sensitive, so both arguments must already be normalized uppercase text.
        /// </summary>
        private static bool Contem(string texto, string trecho)
        {
            return texto.IndexOf(trecho, StringComparison.Ordinal) >= 0;
        }

        /// <summary>
        /// Two classifications overlap when they are equal or one is a dot-delimited ancestor of
        /// the other. Example: "1.01" overlaps "1.01.02" but not "1.010" or "1.02".
        /// </summary>
        public static bool ClassificacoesSobrepostas(string esquerda, string direita)
        {
            // Trailing dots are removed so that "1.01." and "1.01" compare as the same code.
            string a = (esquerda ?? string.Empty).Trim().TrimEnd('.');
            string b = (direita ?? string.Empty).Trim().TrimEnd('.');
            // An empty classification overlaps nothing, so plans without a classification never
            // block one another in Selecionar.
            if (a.Length == 0 || b.Length == 0)
            {
                return false;
            }

            // Appending "." to the shorter code keeps "1.1" from matching "1.10".
            return a.Equals(b, StringComparison.OrdinalIgnoreCase)
                   || a.StartsWith(b + ".", StringComparison.OrdinalIgnoreCase)
                   || b.StartsWith(a + ".", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Same filtering as Trigramas: words of length 1 and stop words are dropped. The input
        /// must be non-null, which Normalizar guarantees by returning an empty string.
        /// </summary>
        private static HashSet<string> Tokens(string valor)
        {
            return new HashSet<string>(
                valor.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(token => token.Length > 1 && !StopWords.Contains(token)),
                StringComparer.Ordinal);
        }

        /// <summary>
        /// Portuguese articles and prepositions, written uppercase and unaccented because they are
        /// compared after Normalizar.
        /// </summary>
        private static readonly HashSet<string> StopWords = new HashSet<string>(StringComparer.Ordinal)
        {
            "A", "AS", "COM", "DA", "DAS", "DE", "DO", "DOS", "E", "EM",
            "NA", "NAS", "NO", "NOS", "O", "OS", "PARA", "POR"
        };

        /// <summary>
        /// Only A–Z and 0–9 survive after uppercasing; any run of other characters collapses into
        /// one space.
        /// </summary>
        private static readonly Regex NaoAlfanumerico =
            new Regex("[^A-Z0-9]+", RegexOptions.Compiled);

        /// <summary>
        /// Example: "(-) Móveis, Utensílios" becomes "MOVEIS UTENSILIOS". The brackets and hyphen
        /// become spaces and are trimmed away, and the accents are stripped.
        /// </summary>
        public static string Normalizar(string valor)
        {
            // Null and empty input both give an empty string, never null, so callers can split or
            // compare it directly.
            if (string.IsNullOrEmpty(valor))
            {
                return string.Empty;
            }

            // Decomposition (FormD) splits accented letters into a base letter plus combining
            // marks, so "ç" becomes "c" followed by a cedilla mark.
            string normalizado = valor.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder(normalizado.Length);
            foreach (char ch in normalizado)
            {
                // Dropping non-spacing marks removes the accents and keeps the base letters.
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(ch);
                }
            }

            // Uppercasing happens before the regex, because the pattern only allows uppercase
            // letters and lowercase ones would turn into spaces.
            return NaoAlfanumerico.Replace(sb.ToString().ToUpperInvariant(), " ").Trim();
        }

        /// <summary>
        /// Lista de candidatos (conta, plano): cada conta cruzada com os planos
        /// referenciais que o seu grupo aceita, ranqueados pelo score, acima do
        /// score mínimo e sem classificações sobrepostas. Limite por conta;
        /// descartes anotados no diagnóstico.
        /// </summary>
        public static List<CandidatoVinculo> GerarCandidatos(
            GrupoInstituicao grupo,
            IList<ContaContabil> contas,
            IList<PlanoReferencial> planos,
            VinculacaoDiagnostico diagnostico,
            int limitePorConta = 25)
        {
            // The result is flat: each selected plan of each account becomes one entry, in account
            // order and then rank order.
            List<CandidatoVinculo> candidatos = new List<CandidatoVinculo>();
            // A null account or plan list yields an empty result and writes nothing to the
            // diagnostic.
            if (contas == null || planos == null)
            {
                return candidatos;
            }

            foreach (ContaContabil conta in contas)
            {
                // Holds the plans that passed both filters, with their score, for the current
                // account only.
                List<KeyValuePair<PlanoReferencial, double>> pontuados
                    = new List<KeyValuePair<PlanoReferencial, double>>();
                // Only the last blocking reason in plan order survives, and it is reported only if
                // the account ends up with no candidate.
                string ultimoBloqueio = null;

                foreach (PlanoReferencial plano in planos)
                {
                    string motivo;
                    // The group guardrails run before scoring, so blocked plans are never scored.
                    if (!Elegivel(grupo, conta, plano, out motivo))
                    {
                        if (motivo != null)
                        {
                            ultimoBloqueio = motivo;
                        }

                        continue;
                    }

                    // The revenue rule is applied after the group rules and overwrites
                    // ultimoBloqueio with its own message.
                    if (BloqueadoPorRegraDeReceitas(conta, plano))
                    {
                        ultimoBloqueio = "Regra de receitas: plano com (-) na descrição";
                        continue;
                    }

                    pontuados.Add(
                        new KeyValuePair<PlanoReferencial, double>(plano, Pontuar(conta, plano)));
                }

                // Sorted by score, highest first, then by CodigoPlano ascending, so ties are
                // broken the same way on every run.
                List<KeyValuePair<PlanoReferencial, double>> ordenados
                    = pontuados.OrderByDescending(e => e.Value)
                        .ThenBy(e => e.Key.CodigoPlano).ToList();

                // The minimum score is applied before Selecionar, so the overlap filter and the
                // cap only see plans at or above 35.
                List<PlanoReferencial> selecionados = Selecionar(
                    ordenados.Where(item => item.Value >= VinculoRegras.ScoreMinimo),
                    limitePorConta);

                // Records the best score even when it fell below the minimum; it reads 0.0 when no
                // plan was eligible. Together with the next block, an account with no candidate
                // adds two notes, as long as the list has room.
                if (selecionados.Count == 0 && diagnostico != null
                    && diagnostico.Descartes.Count < 50)
                {
                    diagnostico.Descartes.Add("conta " + conta.CodigoConta + " ("
                                              + conta.NomeConta + ") sem candidato acima de "
                                              + VinculoRegras.ScoreMinimo.ToString("0")
                                              + " — "
                                              + "melhor score foi "
                                              + (ordenados.Count > 0 ? ordenados[0].Value : 0d).ToString("0.0")
                                              + "; devolvida sem vínculo");
                }

                if (selecionados.Count == 0)
                {
                    // The second note explains whether eligibility or the revenue rule removed
                    // plans, or whether no plan was eligible at all.
                    if (diagnostico != null && diagnostico.Descartes.Count < 50)
                    {
                        diagnostico.Descartes.Add("conta " + conta.CodigoConta + " ("
                                                  + conta.NomeConta + ") sem candidato"
                                                  + (ultimoBloqueio != null
                                                      ? " — último bloqueio: " + ultimoBloqueio
                                                      : " — nenhum plano elegível"));
                    }

                    continue;
                }

                // Ordem is the 1-based rank within this account's selection, after overlap
                // filtering.
                for (int i = 0; i < selecionados.Count; i++)
                {
                    PlanoReferencial p = selecionados[i];
                    // The candidate copies the account and plan fields and also keeps references
                    // to both source objects.
                    candidatos.Add(new CandidatoVinculo
                    {
                        CodigoConta = conta.CodigoConta,
                        ClassificacaoConta = conta.Classificacao,
                        TipoConta = conta.TipoConta,
                        NomeConta = conta.NomeConta,
                        NaturezaConta = conta.NaturezaConta,
                        NomeContaPai = conta.NomeContaPai,
                        ClassificacaoContaPai = conta.ClassificacaoContaPai,
                        RamoConta = conta.RamoConta,
                        CodigoPlano = p.CodigoPlano,
                        ClassificacaoPlano = p.Classificacao,
                        Descricao = p.Descricao,
                        NaturezaPlano = p.NaturezaPlano,
                        TipoPlano = p.TipoPlano,
                        Ordem = i + 1,
                        Conta = conta,
                        Plano = p
                    });
                }
            }

            return candidatos;
        }

        /// <summary>
        /// Greedy walk in score order: a plan is skipped if its classification overlaps any plan
        /// already chosen. Example: "1.01" (90) is kept, "1.01.02" (80) is skipped, "1.02" (70) is
        /// kept. The higher-scoring member of a parent/child pair wins.
        /// </summary>
        private static List<PlanoReferencial> Selecionar(
            IEnumerable<KeyValuePair<PlanoReferencial, double>> ordenados, int limite)
        {
            List<PlanoReferencial> selecionados = new List<PlanoReferencial>();

            foreach (KeyValuePair<PlanoReferencial, double> item in ordenados)
            {
                // Each new plan is compared against every plan selected so far, so the cost grows
                // with the limit.
                if (selecionados.Any(p => VinculoRegras.ClassificacoesSobrepostas(
                        p.Classificacao, item.Key.Classificacao)))
                {
                    continue;
                }

                selecionados.Add(item.Key);
                // The count is checked after adding, so a limit of zero or less still returns the
                // first plan.
                if (selecionados.Count >= limite)
                {
                    break;
                }
            }

            return selecionados;
        }

        /// <summary>
        /// Resultado da varredura das regras de exemplo
        /// (<see cref="RegrasExemplo"/>): pares (conta → código de plano)
        /// resolvidos diretamente pelas regras.
        /// </summary>
        public sealed class ResultadoExemplos
        {
            /// <summary>
            /// Keyed by account code, each value holds plan codes in the order the rules produced
            /// them, without repeats. Accounts with no direct link get no entry.
            /// </summary>
            public Dictionary<long, List<long>> Vinculos { get; }
                = new Dictionary<long, List<long>>();

            /// <summary>
            /// Pares que não dá para cravar só com o nome da conta (mesma
            /// descrição de plano em mais de uma seção do plano referencial, ou
            /// plano do gatilho que já está entre os candidatos da conta). Esses
            /// pares NÃO entram em <see cref="Vinculos"/>: vão para o lote da IA,
            /// que tem a árvore de contas pai (NomeContaPai/RamoConta) para
            /// desempatar.
            /// </summary>
            public List<CandidatoVinculo> CandidatosAmbiguos { get; }
                = new List<CandidatoVinculo>();
        }

        /// <summary>
        /// Resolução de um plano alvo de regra: plano único com a descrição, ou
        /// lista de planos quando a descrição se repete em mais de uma seção.
        /// </summary>
        private sealed class ResolucaoPlanoAlvo
        {
            /// <summary>
            /// Set when the normalized description maps to exactly one plan.
            /// </summary>
            public PlanoReferencial Unico;
            /// <summary>
            /// Filled when the description maps to several plans. It stays empty for Unico and
            /// Vazio.
            /// </summary>
            public List<PlanoReferencial> Ambiguos
                = new List<PlanoReferencial>();

            /// <summary>
            /// Shared instance meaning "description not found": Unico is null and Ambiguos is
            /// empty. The shown code only reads it.
            /// </summary>
            public static readonly ResolucaoPlanoAlvo Vazio
                = new ResolucaoPlanoAlvo();

            public static ResolucaoPlanoAlvo ComUnico(PlanoReferencial plano)
                => new ResolucaoPlanoAlvo { Unico = plano };

            public static ResolucaoPlanoAlvo ComAmbiguos(List<PlanoReferencial> planos)
                => new ResolucaoPlanoAlvo { Ambiguos = planos };
        }

        /// <summary>
        /// One row of the example table. Rules with the same triggers are separated by Contexto and
        /// Sintetica.
        /// </summary>
        private sealed class RegraExemplo
        {
            /// <summary>
            /// Identifies the rule in diagnostic messages and keys both per-run caches, so every
            /// rule needs a distinct Numero.
            /// </summary>
            public int Numero;
            /// <summary>
            /// When true, the trigger is matched against the account's parent name instead of its
            /// own name.
            /// </summary>
            public bool Sintetica;
            /// <summary>
            /// Family a model may assign to a parent name. It only matters for synthetic rules, as
            /// a fallback when the trigger does not match.
            /// </summary>
            public string FamiliaIA;
            /// <summary>
            /// When true, the normalized name only needs to start with a trigger; otherwise it must
            /// equal one.
            /// </summary>
            public bool Prefixo;
            public string[] Gatilhos;
            /// <summary>
            /// Optional substrings that must appear in the account's normalized RamoConta. Empty or
            /// null means no restriction.
            /// </summary>
            public string[] Contexto;
            /// <summary>
            /// Reference-plan descriptions, matched after normalization against the plan's
            /// descriptions.
            /// </summary>
            public string[] PlanosAlvo;
        }

        /// <summary>
        /// Runs the example rules over analytic accounts in four stages: optional model
        /// classification of parent names, an index of plans by description, a lookup of funnel
        /// candidates per account, then a rule walk. A target found once becomes a direct link; a
        /// description repeated in the plan, or a trigger plan already in the funnel, becomes an
        /// ambiguous candidate. Eligibility and the revenue rule gate every plan it emits.
        /// </summary>
        public static async System.Threading.Tasks.Task<ResultadoExemplos> ResolverExemplosAsync(
            IList<ContaContabil> contas,
            IList<PlanoReferencial> planos,
            GrupoInstituicao grupo,
            VinculacaoDiagnostico diagnostico,
            IList<CandidatoVinculo> candidatosDoFunil = null,
            BelviLor.Providers.ObronixModelApiClient api = null,
            int tentativasClassificacaoIA = 2,
            System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Always returns an instance; callers do not need to check for null.
            ResultadoExemplos resultado = new ResultadoExemplos();
            // Null inputs skip the model call as well.
            if (contas == null || planos == null)
            {
                return resultado;
            }

            // Com IA disponível, classifica antes os nomes de conta pai que não
            // casam nenhum gatilho; sem IA, só as regras literais valem.
            Dictionary<string, string> classificacoesContaPai = api != null
                ? await ClassificarContasPaiSemMatchAsync(contas, api, diagnostico,
                    tentativasClassificacaoIA, cancellationToken).ConfigureAwait(false)
                : new Dictionary<string, string>(StringComparer.Ordinal);

            // Maps normalized description to every plan with that description. More than one plan
            // per key means the same wording appears in several sections of the reference plan.
            Dictionary<string, List<PlanoReferencial>> planosPorDescricao
                = new Dictionary<string, List<PlanoReferencial>>(StringComparer.Ordinal);
            foreach (PlanoReferencial plano in planos)
            {
                string chave = Normalizar(plano.Descricao);
                // Plans whose description normalizes to empty are left out of the index and can
                // never be a rule target.
                if (chave.Length == 0)
                {
                    continue;
                }

                List<PlanoReferencial> existentes;
                if (!planosPorDescricao.TryGetValue(chave, out existentes))
                {
                    planosPorDescricao[chave] = existentes = new List<PlanoReferencial>();
                }

                existentes.Add(plano);
            }

            // Planos que o funil de candidatos já aprovou para cada conta.
            Dictionary<long, HashSet<long>> planosPorContaDoFunil
                = new Dictionary<long, HashSet<long>>();
            // Without funnel candidates, every trigger fallback is treated as a direct link
            // further down.
            if (candidatosDoFunil != null)
            {
                foreach (CandidatoVinculo candidato in candidatosDoFunil)
                {
                    HashSet<long> conjunto;
                    if (!planosPorContaDoFunil.TryGetValue(candidato.CodigoConta, out conjunto))
                    {
                        planosPorContaDoFunil[candidato.CodigoConta] = conjunto = new HashSet<long>();
                    }

                    // Only plan codes are kept; the funnel's order and scores are not used here.
                    conjunto.Add(candidato.CodigoPlano);
                }
            }

            // Caches target resolution across accounts under "Numero|description", so a missing or
            // repeated description is looked up and reported once per rule.
            Dictionary<string, ResolucaoPlanoAlvo> resolucaoPorAlvo
                = new Dictionary<string, ResolucaoPlanoAlvo>(StringComparer.Ordinal);
            // Trigger-derived targets depend only on the rule and the plan index, so they are
            // computed once per rule number.
            Dictionary<int, List<PlanoReferencial>> gatilhosPorRegraCache
                = new Dictionary<int, List<PlanoReferencial>>();
            // Deduplicates diagnostic messages by rule and text across the whole run.
            HashSet<string> descartesRegistrados = new HashSet<string>(StringComparer.Ordinal);
            int totalSugestoes = 0;

            foreach (ContaContabil conta in contas)
            {
                // Only accounts whose type is "A" are processed. Synthetic and unknown-typed
                // accounts never get example links.
                if (!Analitica(conta.TipoConta))
                {
                    continue;
                }

                // Direct links, with a set to keep each plan once per account.
                List<long> planoPorConta = new List<long>();
                HashSet<long> planosJaOferecidos = new HashSet<long>();
                // Ambiguous plans, with their own set so that several rules offering the same plan
                // add it once.
                List<PlanoReferencial> ambiguosPorConta = new List<PlanoReferencial>();
                HashSet<long> planosAmbiguosJaColetados = new HashSet<long>();
                // Rules run in table order. A plan linked directly by an earlier rule is not added
                // as ambiguous later, because the ambiguous paths check planosJaOferecidos.
                foreach (RegraExemplo regra in RegrasExemplo)
                {
                    // Synthetic rules look at the parent name. An account without one skips those
                    // rules.
                    string campo = regra.Sintetica ? conta.NomeContaPai : conta.NomeConta;
                    if (string.IsNullOrWhiteSpace(campo))
                    {
                        continue;
                    }

                    // Matching uses normalized text, so accents, case and punctuation in the
                    // account name do not matter.
                    bool casaGatilho = CorrespondeGatilho(regra, campo);

                    // Regra sintética sem match por nome passa se a IA classificou
                    // esse nome de conta pai (normalizado) na família da regra.
                    bool casaClassificacaoIA = !casaGatilho && regra.Sintetica
                        && regra.FamiliaIA != null
                        && classificacoesContaPai.TryGetValue(Normalizar(campo), out string familiaIA)
                        && familiaIA == regra.FamiliaIA;

                    // A rule applies only when the trigger matched or the model's family matched.
                    if (!casaGatilho && !casaClassificacaoIA)
                    {
                        continue;
                    }

                    // The Contexto filter also applies to matches that came from the model's
                    // family. An account with a blank RamoConta fails every rule that has a
                    // Contexto.
                    if (regra.Contexto != null && regra.Contexto.Length > 0
                        && !CorrespondeContexto(regra, conta.RamoConta))
                    {
                        continue;
                    }

                    // Becomes true as soon as a target description exists in the plan, even if
                    // every plan it resolves to is later blocked by eligibility. In that case the
                    // trigger fallback below is skipped.
                    bool haAlvoNaRegra = false;
                    foreach (string descricaoAlvo in regra.PlanosAlvo)
                    {
                        // The key includes the rule number, so the same description under another
                        // rule is resolved again and may add its own diagnostic note.
                        string cacheKey = regra.Numero + "|" + descricaoAlvo;
                        ResolucaoPlanoAlvo resolucao;
                        if (!resolucaoPorAlvo.TryGetValue(cacheKey, out resolucao))
                        {
                            resolucao = ResolverPlanoAlvo(descricaoAlvo, planosPorDescricao,
                                regra.Numero, descartesRegistrados, diagnostico);
                            resolucaoPorAlvo[cacheKey] = resolucao;
                        }

                        // A unique target is gated by eligibility and the revenue rule, then added
                        // once.
                        if (resolucao.Unico != null)
                        {
                            haAlvoNaRegra = true;

                            PlanoReferencial plano = resolucao.Unico;
                            string motivo;
                            if (!Elegivel(grupo, conta, plano, out motivo))
                            {
                                // A blocked target only skips this description; the rule's other
                                // targets are still tried.
                                continue;
                            }

                            if (BloqueadoPorRegraDeReceitas(conta, plano))
                            {
                                continue;
                            }

                            if (planosJaOferecidos.Add(plano.CodigoPlano))
                            {
                                planoPorConta.Add(plano.CodigoPlano);
                            }

                            continue;
                        }

                        // Repeated descriptions also count as found, which rules out the trigger
                        // fallback for this rule.
                        if (resolucao.Ambiguos.Count > 0)
                        {
                            haAlvoNaRegra = true;
                        }

                        foreach (PlanoReferencial plano in resolucao.Ambiguos)
                        {
                            string motivo;
                            if (!Elegivel(grupo, conta, plano, out motivo))
                            {
                                continue;
                            }

                            if (BloqueadoPorRegraDeReceitas(conta, plano))
                            {
                                continue;
                            }

                            // A plan already linked directly for this account is not offered again
                            // as ambiguous.
                            if (planosJaOferecidos.Contains(plano.CodigoPlano))
                            {
                                continue;
                            }

                            if (planosAmbiguosJaColetados.Add(plano.CodigoPlano))
                            {
                                ambiguosPorConta.Add(plano);
                            }
                        }
                    }

                    // The fallback runs only when none of the rule's target descriptions exist in
                    // the plan index.
                    if (haAlvoNaRegra)
                    {
                        continue;
                    }

                    // Nenhum alvo da regra existe no plano referencial: usa como
                    // alvo os planos cuja descrição casa um gatilho da regra.
                    List<PlanoReferencial> gatilhosPorRegra
                        = ResolverGatilhosComoAlvo(regra, planosPorDescricao,
                            gatilhosPorRegraCache);

                    // Looks up the plans the funnel already proposed for this account, keyed by
                    // account code.
                    HashSet<long> planosFunilDaConta;
                    bool contaTemPlanosDoFunil = planosPorContaDoFunil
                        .TryGetValue(conta.CodigoConta, out planosFunilDaConta);
                    // One decision covers the whole trigger list. If any trigger plan is already a
                    // funnel candidate, all of them go to the ambiguous list; otherwise all of
                    // them become direct links.
                    bool gatilhosJaEstaoNoFunil = contaTemPlanosDoFunil
                        && gatilhosPorRegra.Any(p => planosFunilDaConta.Contains(p.CodigoPlano));

                    // Both branches apply the same eligibility and revenue checks before adding a
                    // plan.
                    foreach (PlanoReferencial plano in gatilhosPorRegra)
                    {
                        if (!gatilhosJaEstaoNoFunil)
                        {
                            // Gatilho fora dos candidatos da conta: entra como
                            // vínculo direto.
                            string motivo;
                            if (!Elegivel(grupo, conta, plano, out motivo))
                            {
                                continue;
                            }

                            if (BloqueadoPorRegraDeReceitas(conta, plano))
                            {
                                continue;
                            }

                            // Add returns false for a plan already linked, which keeps the list
                            // free of repeats.
                            if (planosJaOferecidos.Add(plano.CodigoPlano))
                            {
                                planoPorConta.Add(plano.CodigoPlano);
                            }

                            continue;
                        }

                        // Gatilho já está entre os candidatos da conta: vira
                        // candidato ambíguo para a IA decidir com a árvore de
                        // contas pai.
                        if (!Elegivel(grupo, conta, plano, out string motivoIgnorado))
                        {
                            // The blocking reason is discarded here; only GerarCandidatos reports
                            // reasons.
                            continue;
                        }

                        if (BloqueadoPorRegraDeReceitas(conta, plano))
                        {
                            continue;
                        }

                        // A plan already linked directly by an earlier rule or target is not
                        // duplicated as ambiguous.
                        if (planosJaOferecidos.Contains(plano.CodigoPlano))
                        {
                            continue;
                        }

                        if (planosAmbiguosJaColetados.Add(plano.CodigoPlano))
                        {
                            ambiguosPorConta.Add(plano);
                        }
                    }
                }

                // Only accounts with at least one direct link get an entry in Vinculos.
                if (planoPorConta.Count > 0)
                {
                    resultado.Vinculos[conta.CodigoConta] = planoPorConta;
                    totalSugestoes += planoPorConta.Count;
                }

                if (ambiguosPorConta.Count > 0)
                {
                    // Ordem here is the plan's position in the account's ambiguous list, in rule
                    // order, and not a score rank.
                    for (int i = 0; i < ambiguosPorConta.Count; i++)
                    {
                        PlanoReferencial p = ambiguosPorConta[i];
                        resultado.CandidatosAmbiguos.Add(new CandidatoVinculo
                        {
                            CodigoConta = conta.CodigoConta,
                            ClassificacaoConta = conta.Classificacao,
                            TipoConta = conta.TipoConta,
                            NomeConta = conta.NomeConta,
                            NaturezaConta = conta.NaturezaConta,
                            NomeContaPai = conta.NomeContaPai,
                            ClassificacaoContaPai = conta.ClassificacaoContaPai,
                            RamoConta = conta.RamoConta,
                            CodigoPlano = p.CodigoPlano,
                            ClassificacaoPlano = p.Classificacao,
                            Descricao = p.Descricao,
                            NaturezaPlano = p.NaturezaPlano,
                            TipoPlano = p.TipoPlano,
                            Ordem = i + 1,
                            Conta = conta,
                            Plano = p
                        });
                    }
                }
            }

            _ = totalSugestoes;
            // Holds the direct links and the ambiguous candidates; the ambiguous pairs are not in
            // Vinculos.
            return resultado;
        }

        /// <summary>
        /// Resolves one target description to nothing, a single plan, or several plans. The missing
        /// and repeated cases each add a diagnostic note.
        /// </summary>
        private static ResolucaoPlanoAlvo ResolverPlanoAlvo(
            string descricaoAlvo,
            Dictionary<string, List<PlanoReferencial>> planosPorDescricao,
            int numeroRegra,
            HashSet<string> descartesRegistrados,
            VinculacaoDiagnostico diagnostico)
        {
            // The target is normalized the same way as the index keys, so "Terrenos" matches a
            // plan described as "TERRENOS".
            string chave = Normalizar(descricaoAlvo);
            List<PlanoReferencial> candidatos;
            if (!planosPorDescricao.TryGetValue(chave, out candidatos))
            {
                // The message is deduplicated per rule, so one absent description adds one note
                // however many accounts hit the rule.
                RegistrarDescarte(descartesRegistrados, diagnostico, numeroRegra,
                    "exemplo #" + numeroRegra + ": plano '" + descricaoAlvo + "' "
                    + "não existe no plano referencial desta instituição");
                return ResolucaoPlanoAlvo.Vazio;
            }

            // Exactly one plan carries the description, so it can be linked without asking the
            // model.
            if (candidatos.Count == 1)
            {
                return ResolucaoPlanoAlvo.ComUnico(candidatos[0]);
            }

            // Every plan sharing the description is returned, and each still goes through the
            // eligibility and revenue checks for every account.
            RegistrarDescarte(descartesRegistrados, diagnostico, numeroRegra,
                "exemplo #" + numeroRegra + ": plano '" + descricaoAlvo + "' existe "
                + candidatos.Count + "x no plano referencial "
                + "(descrição repetida em seções diferentes) — ambíguo, "
                + "oferecido como candidato pro modelo decidir a seção");
            return ResolucaoPlanoAlvo.ComAmbiguos(candidatos);
        }

        /// <summary>
        /// Resolve os planos cuja descrição é igual a um gatilho da regra ou
        /// começa por "gatilho + espaço", usados como alvos da própria regra.
        /// Cacheado por regra (Numero) — os gatilhos não dependem da conta.
        /// </summary>
        private static List<PlanoReferencial> ResolverGatilhosComoAlvo(
            RegraExemplo regra,
            Dictionary<string, List<PlanoReferencial>> planosPorDescricao,
            Dictionary<int, List<PlanoReferencial>> cache)
        {
            // The result is cached by rule number and is independent of the account, as the
            // summary states.
            if (cache.TryGetValue(regra.Numero, out List<PlanoReferencial> resolvidos))
            {
                return resolvidos;
            }

            resolvidos = new List<PlanoReferencial>();
            // Keeps each plan once even when several triggers reach it.
            HashSet<long> jaColetados = new HashSet<long>();

            foreach (string gatilho in regra.Gatilhos)
            {
                string chaveGatilho = Normalizar(gatilho);
                // Triggers that normalize to empty are ignored, since they would otherwise match
                // every description.
                if (chaveGatilho.Length == 0)
                {
                    continue;
                }

                // The trailing space limits the prefix to whole words: trigger "CAIXA" reaches
                // "CAIXA FILIAIS" but not "CAIXAS". This applies whatever the rule's Prefixo flag
                // is.
                string comPrefixoEspaco = chaveGatilho + " ";
                // Scans every description key once per trigger, and only once per rule thanks to
                // the cache.
                foreach (KeyValuePair<string, List<PlanoReferencial>> entrada in planosPorDescricao)
                {
                    bool igualExato = entrada.Key == chaveGatilho;
                    bool prefixoPalavraInteira = !igualExato
                        && entrada.Key.StartsWith(comPrefixoEspaco, StringComparison.Ordinal);

                    if (!igualExato && !prefixoPalavraInteira)
                    {
                        continue;
                    }

                    foreach (PlanoReferencial plano in entrada.Value)
                    {
                        // Plans are gathered in trigger order, then in the order of the index; a
                        // plan code already taken is skipped.
                        if (jaColetados.Add(plano.CodigoPlano))
                        {
                            resolvidos.Add(plano);
                        }
                    }
                }
            }

            cache[regra.Numero] = resolvidos;
            return resolvidos;
        }

        /// <summary>
        /// Writes a message at most once per rule and text. The key is recorded even when the
        /// diagnostic is null or full, so a skipped note is not retried.
        /// </summary>
        private static void RegistrarDescarte(HashSet<string> descartesRegistrados,
            VinculacaoDiagnostico diagnostico, int numeroRegra, string mensagem)
        {
            string chave = numeroRegra + "|" + mensagem;
            if (!descartesRegistrados.Add(chave))
            {
                return;
            }

            // Shares the 50-entry cap used by every other writer to Descartes in this class.
            if (diagnostico != null && diagnostico.Descartes.Count < 50)
            {
                diagnostico.Descartes.Add(mensagem);
            }
        }

        /// <summary>
        /// Both the value and each trigger are normalized. Example: parent "Clientes - Nacionais"
        /// becomes "CLIENTES NACIONAIS", which starts with "CLIENTE" under a prefix rule but equals
        /// none of the triggers.
        /// </summary>
        private static bool CorrespondeGatilho(RegraExemplo regra, string valor)
        {
            string normalizado = Normalizar(valor);
            if (regra.Prefixo)
            {
                // This prefix test works on characters, not words, so "CLIENTELA" also starts with
                // "CLIENTE".
                return regra.Gatilhos.Any(g => normalizado.StartsWith(Normalizar(g), StringComparison.Ordinal));
            }

            // Without Prefixo, the whole normalized name must equal a trigger. "Caixa" matches
            // rule 1, but "Caixa loja 2" does not.
            return regra.Gatilhos.Any(g => normalizado == Normalizar(g));
        }

        /// <summary>
        /// True when the normalized RamoConta contains any normalized Contexto entry. "ATIVO NAO
        /// CIRCULANTE" does not contain "ATIVO CIRCULANTE", because "NAO" sits between the words;
        /// this keeps the short-term and long-term rules apart.
        /// </summary>
        private static bool CorrespondeContexto(RegraExemplo regra, string ramoConta)
        {
            // Without a RamoConta, a rule that has a Contexto can never apply.
            if (string.IsNullOrWhiteSpace(ramoConta))
            {
                return false;
            }

            string normalizado = Normalizar(ramoConta);
            return regra.Contexto.Any(c => normalizado.Contains(Normalizar(c)));
        }

        // Regras de exemplo: gatilho (nome da conta ou, em regra sintética, da
        // conta pai; igualdade normalizada ou prefixo) -> descrições de plano
        // referencial alvo, opcionalmente restritas ao ramo da conta (Contexto).
        private static readonly RegraExemplo[] RegrasExemplo = new[]
        {
            new RegraExemplo
            {
                // Numero values must stay unique because they key the caches in
                // ResolverExemplosAsync. Rules with identical triggers (4/10, 5/11, 19/26, 20/27,
                // 23/28) are told apart only by Contexto. Rules without Contexto apply anywhere:
                // an account named "Aluguel" under a current-liability branch matches both rule 25
                // and rule 44.
                Numero = 1,
                Gatilhos = new[] { "Caixa", "Caixa geral", "Caixa matriz" },
                PlanosAlvo = new[] { "Caixa Matriz" }
            },
            new RegraExemplo
            {
                Numero = 2,
                Gatilhos = new[] { "Caixa filial", "Caixa filiais" },
                PlanosAlvo = new[] { "Caixa Filiais" }
            },
            new RegraExemplo
            {
                Numero = 3,
                Sintetica = true,
                FamiliaIA = "Bancos",
                Gatilhos = new[] { "Banco", "Bancos", "Bancos conta movimento" },
                PlanosAlvo = new[] { "Bancos Conta Movimento - No País" }
            },
        new RegraExemplo
        {
            Numero = 4,
            Gatilhos = new[] { "Cliente", "Clientes", "Duplicata a receber", "Duplicatas a receber" },
            Contexto = new[] { "Ativo circulante", "Ativo realizável a curto prazo" },
            PlanosAlvo = new[]
            {
                "Duplicatas a Receber - Operações com Partes Não Relacionadas - no País",
                "Duplicatas a Receber - Operações com Partes Não Relacionadas - no Exterior",
                "Duplicatas a Receber - Operações com Partes Relacionadas - no País",
                "Duplicatas a Receber - Operações com Partes Relacionadas - no Exterior",
                "Devedores Diversos - País",
                "Devedores Diversos - Exterior"
            }
        },
        new RegraExemplo
        {
            Numero = 5, Sintetica = true,
            FamiliaIA = "Clientes",
            Prefixo = true,
            Gatilhos = new[] { "Cliente", "Clientes", "Duplicata a receber", "Duplicatas a receber" },
            Contexto = new[] { "Ativo circulante", "Ativo realizável a curto prazo" },
            PlanosAlvo = new[]
            {
                "Duplicatas a Receber - Operações com Partes Não Relacionadas - no País",
                "Duplicatas a Receber - Operações com Partes Não Relacionadas - no Exterior",
                "Duplicatas a Receber - Operações com Partes Relacionadas - no País",
                "Duplicatas a Receber - Operações com Partes Relacionadas - no Exterior",
                "Devedores Diversos - País",
                "Devedores Diversos - Exterior"
            }
        },
        new RegraExemplo
        {
            Numero = 6,
            Gatilhos = new[] { "Adiantamento a fornecedor", "Adiantamento a fornecedores" },
            PlanosAlvo = new[]
            {
                "Adiantamentos a Fornecedores - no País - Circulante",
                "Adiantamentos a Fornecedores - no Exterior - Circulante",
                "Adiantamentos a Funcionários - Circulante",
                "Adiantamentos a Terceiros - Circulante"
            }
        },
        new RegraExemplo
        {
            Numero = 7, Sintetica = true,
            FamiliaIA = "AdiantamentoEmpregado",
            Gatilhos = new[] { "Adiantamento a empregado", "Adiantamento a empregados", "Adiantamento a funcionário", "Adiantamento a funcionários" },
            PlanosAlvo = new[]
            {
                "Adiantamentos a Funcionários - Circulante"
            }
        },
        new RegraExemplo
        {
            Numero = 8,
            Gatilhos = new[] { "Mercadoria para revenda", "Mercadorias para revenda" },
            PlanosAlvo = new[] { "Mercadorias para Revenda" }
        },
        new RegraExemplo
        {
            Numero = 9,
            Gatilhos = new[] { "Produto acabado", "Produtos acabados" },
            PlanosAlvo = new[] { "Produtos Acabados" }
        },
        new RegraExemplo
        {
            Numero = 10,
            Gatilhos = new[] { "Cliente", "Clientes", "Duplicata a receber", "Duplicatas a receber" },
            Contexto = new[] { "Ativo não circulante", "Ativo realizável a longo prazo" },
            PlanosAlvo = new[]
            {
                "Clientes - Longo Prazo",
                "Duplicatas a Receber - Operações com Partes Não Relacionadas - no País - Longo Prazo",
                "Duplicatas a Receber - Operações com Partes Não Relacionadas - no Exterior - Longo Prazo",
                "Duplicatas a Receber - Operações com Partes Relacionadas - no País - Longo Prazo",
                "Duplicatas a Receber - Operações com Partes Relacionadas - no Exterior - Longo Prazo"
            }
        },
        new RegraExemplo
        {
            Numero = 11, Sintetica = true,
            FamiliaIA = "Clientes",
            Prefixo = true,
            Gatilhos = new[] { "Cliente", "Clientes", "Duplicata a receber", "Duplicatas a receber" },
            Contexto = new[] { "Ativo não circulante", "Ativo realizável a longo prazo" },
            PlanosAlvo = new[]
            {
                "Clientes - Longo Prazo",
                "Duplicatas a Receber - Operações com Partes Não Relacionadas - no País - Longo Prazo",
                "Duplicatas a Receber - Operações com Partes Não Relacionadas - no Exterior - Longo Prazo",
                "Duplicatas a Receber - Operações com Partes Relacionadas - no País - Longo Prazo",
                "Duplicatas a Receber - Operações com Partes Relacionadas - no Exterior - Longo Prazo"
            }
        },
        new RegraExemplo
        {
            Numero = 12,
            Gatilhos = new[] { "Terreno", "Terrenos" },
            PlanosAlvo = new[] { "Terrenos" }
        },
        new RegraExemplo
        {
            Numero = 13,
            Gatilhos = new[] { "Construção", "Construções", "Edifício", "Edifícios", "Construções e edifícios", "Edifícios e construções" },
            PlanosAlvo = new[] { "Edifícios e Construções" }
        },
        new RegraExemplo
        {
            Numero = 14,
            Gatilhos = new[] { "Móveis", "Móveis e utensílios", "Utensílios", "Instalações comerciais" },
            PlanosAlvo = new[] { "Móveis, Utensílios e Instalações Comerciais" }
        },
        new RegraExemplo
        {
            Numero = 15,
            Gatilhos = new[] { "Máquina", "Máquinas", "Equipamento", "Equipamentos", "Ferramenta", "Ferramentas",
                "Máquinas, equipamentos e ferramentas", "Máquinas e equipamentos",
                "Computadores e acessórios", "Computadores e equipamentos", "Computadores" },
            PlanosAlvo = new[] { "Máquinas, Equipamentos e Instalações Industriais" }
        },
        new RegraExemplo
        {
            Numero = 16,
            Gatilhos = new[] { "Veículo", "Veículos" },
            PlanosAlvo = new[] { "Veículos" }
        },
        new RegraExemplo
        {
            Numero = 17,
            Gatilhos = new[] { "Imobilizado em andamento", "Imob. em andamento", "Construções em andamento", "Construção em andamento" },
            PlanosAlvo = new[]
            {
                "Construções em Andamento - Imóvel Próprio",
                "Outras Imobilizações em Andamento"
            }
        },
        new RegraExemplo
        {
            Numero = 18, Sintetica = true,
            FamiliaIA = "Depreciacao",
            Prefixo = true,
            Gatilhos = new[] { "(-) Depreciação", "(-) Depreciações" },
            PlanosAlvo = new[] { "(-) Depreciação Acumulada - Imobilizado" }
        },
        new RegraExemplo
        {
            Numero = 19,
            Gatilhos = new[] { "Fornecedor", "Fornecedores", "Duplicata a pagar", "Duplicatas a pagar" },
            Contexto = new[] { "Passivo circulante", "Passivo exigível a curto prazo" },
            PlanosAlvo = new[]
            {
                "Fornecedores - Operações com Partes Não Relacionadas - No País - Circulante",
                "Fornecedores - Operações com Partes Não Relacionadas - No Exterior - Circulante",
                "Fornecedores - Operações com Partes Relacionadas - No País - Circulante",
                "Fornecedores - Operações com Partes Relacionadas - No Exterior - Circulante",
                "Credores Diversos - País",
                "Credores Diversos - Exterior"
            }
        },
        new RegraExemplo
        {
            Numero = 20, Sintetica = true,
            FamiliaIA = "Fornecedor",
            Prefixo = true,
            Gatilhos = new[] { "Fornecedor", "Fornecedores", "Duplicata a pagar", "Duplicatas a pagar" },
            Contexto = new[] { "Passivo circulante", "Passivo exigível a curto prazo" },
            PlanosAlvo = new[]
            {
                "Fornecedores - Operações com Partes Não Relacionadas - No País - Circulante",
                "Fornecedores - Operações com Partes Não Relacionadas - No Exterior - Circulante",
                "Fornecedores - Operações com Partes Relacionadas - No País - Circulante",
                "Fornecedores - Operações com Partes Relacionadas - No Exterior - Circulante",
                "Credores Diversos - País",
                "Credores Diversos - Exterior"
            }
        },
        new RegraExemplo
        {
            Numero = 21,
            Gatilhos = new[] { "Salário", "Salários", "Salário a pagar", "Salários a pagar",
                "Salários e ordenados a pagar", "Pró-labore a pagar", "Rescisão a pagar",
                "Rescisões a pagar", "Gratificação a pagar", "Gratificações a pagar" },
            PlanosAlvo = new[] { "Salários e Remunerações a Pagar" }
        },
        new RegraExemplo
        {
            Numero = 22,
            Gatilhos = new[] { "Provisões para férias", "Férias provisionadas", "Provisão de férias",
                "Provisões para 13º", "Provisões para 13º salário", "13º provisionados",
                "13º salário provisionados", "Provisão de 13º", "Provisão de 13º salário",
                "FGTS sobre provisões para 13º salário" },
            Contexto = new[] { "Passivo circulante", "Passivo exigível a curto prazo" },
            PlanosAlvo = new[] { "Provisões de Natureza Trabalhista - Circulante" }
        },
        new RegraExemplo
        {
            Numero = 23,
            Gatilhos = new[] { "Empréstimo", "Empréstimos", "Financiamento", "Financiamentos" },
            Contexto = new[] { "Passivo circulante", "Passivo exigível a curto prazo" },
            PlanosAlvo = new[]
            {
                "Empréstimos ou Financiamentos - no País - Circulante",
                "Empréstimos ou Financiamentos - no Exterior - Circulante"
            }
        },
        new RegraExemplo
        {
            Numero = 24,
            Gatilhos = new[] { "ISS a recolher", "ISS retido a recolher", "ISS a pagar", "ISS retido a pagar", "IPTU a recolher", "IPTU a pagar" },
            Contexto = new[] { "Passivo circulante", "Passivo exigível a curto prazo" },
            PlanosAlvo = new[] { "Tributos Municipais a Recolher - Circulante" }
        },
        new RegraExemplo
        {
            Numero = 25,
            Gatilhos = new[] { "Energia", "Energia elétrica", "Energia elétrica a pagar",
                "Água", "Água a pagar", "Telefone", "Telefones", "Telefone a pagar",
                "Telefones a pagar", "Internet", "Internet a pagar", "Aluguel", "Aluguéis",
                "Aluguel a pagar", "Aluguéis a pagar" },
            Contexto = new[] { "Passivo circulante", "Passivo exigível a curto prazo" },
            PlanosAlvo = new[] { "Outras Obrigações - Circulante" }
        },
        new RegraExemplo
        {
            Numero = 26,
            Gatilhos = new[] { "Fornecedor", "Fornecedores", "Duplicata a pagar", "Duplicatas a pagar" },
            Contexto = new[] { "Passivo não circulante", "Passivo exigível a longo prazo" },
            PlanosAlvo = new[]
            {
                "Fornecedores - No País - Longo Prazo",
                "Fornecedores - No Exterior - Longo Prazo"
            }
        },
        new RegraExemplo
        {
            Numero = 27, Sintetica = true,
            FamiliaIA = "Fornecedor",
            Prefixo = true,
            Gatilhos = new[] { "Fornecedor", "Fornecedores", "Duplicata a pagar", "Duplicatas a pagar" },
            Contexto = new[] { "Passivo não circulante", "Passivo exigível a longo prazo" },
            PlanosAlvo = new[]
            {
                "Fornecedores - No País - Longo Prazo",
                "Fornecedores - No Exterior - Longo Prazo"
            }
        },
        new RegraExemplo
        {
            Numero = 28,
            Gatilhos = new[] { "Empréstimo", "Empréstimos", "Financiamento", "Financiamentos" },
            Contexto = new[] { "Passivo não circulante", "Passivo exigível a longo prazo" },
            PlanosAlvo = new[]
            {
                "Empréstimos ou Financiamentos - no País - Longo Prazo",
                "Empréstimos ou Financiamentos - no Exterior - Longo Prazo"
            }
        },
        new RegraExemplo
        {
            Numero = 29,
            Gatilhos = new[] { "Capital social", "Capital subscrito", "Capital integralizado",
                "Capital social subscrito", "Capital social integralizado" },
            PlanosAlvo = new[]
            {
                "Capital Subscrito de Domiciliados e Residentes no Pais",
                "Capital Subscrito de Domiciliados e Residentes no Exterior"
            }
        },
        new RegraExemplo
        {
            Numero = 30,
            Gatilhos = new[] { "Capital social a integralizar", "Capital a integralizar" },
            PlanosAlvo = new[]
            {
                "Capital a Integralizar de Domiciliados e Residentes no País",
                "Capital a Integralizar de Domiciliados e Residentes no Exterior"
            }
        },
        new RegraExemplo
        {
            Numero = 31,
            Prefixo = true,
            Gatilhos = new[] { "Lucro", "Lucros" },
            PlanosAlvo = new[] { "Lucros Acumulados e/ou Saldo à Disposição da Assembléia" }
        },
        new RegraExemplo
        {
            Numero = 32,
            Prefixo = true,
            Gatilhos = new[] { "Prejuízo", "Prejuízos" },
            PlanosAlvo = new[] { "(-) Prejuízos Acumulados" }
        },
        new RegraExemplo
        {
            Numero = 33,
            Gatilhos = new[] { "Serviço prestado", "Serviços prestados",
                "Receita de serviço prestado", "Receita de serviços prestados" },
            PlanosAlvo = new[]
            {
                "Receita de Prestação de Serviços no Mercado Interno"
            }
        },
        new RegraExemplo
        {
            Numero = 34,
            Gatilhos = new[] { "Venda de produtos", "Vendas de produtos",
                "Receita de venda produtos" },
            PlanosAlvo = new[]
            {
                "Receita da Venda de Produtos de Fabricação Própria no Mercado Interno"
            }
        },
        new RegraExemplo
        {
            Numero = 35,
            Gatilhos = new[] { "Venda de mercadorias", "Vendas de mercadorias",
                "Receita de venda mercadorias", "Revenda de mercadorias",
                "Revendas de mercadorias", "Receita da revenda de mercadorias" },
            PlanosAlvo = new[]
            {
                "Receita da Revenda de Mercadorias no Mercado Interno"
            }
        },
        new RegraExemplo
        {
            Numero = 36,
            Prefixo = true,
            Gatilhos = new[] { "Vendas canceladas", "Devolução", "Devoluções" },
            PlanosAlvo = new[]
            {
                "(-) Vendas Canceladas e Devoluções de Vendas"
            }
        },
        new RegraExemplo
        {
            Numero = 37,
            Gatilhos = new[] { "(-) Simples Nacional", "Simples Nacional sobre vendas",
                "Simples Nacional sobre serviços" },
            PlanosAlvo = new[]
            {
                "(-) Demais Impostos e Contribuições Incidentes sobre Vendas e Serviços"
            }
        },
        new RegraExemplo
        {
            Numero = 38,
            Gatilhos = new[] { "CPV", "Custo do produto vendido",
                "Custos dos produtos vendidos" },
            PlanosAlvo = new[]
            {
                "(-) Custo dos Produtos de Fabricação Própria Vendidos"
            }
        },
        new RegraExemplo
        {
            Numero = 39,
            Gatilhos = new[] { "CMV", "CMR", "Custo das mercadorias vendidas",
                "Custos das mercadorias revendidas" },
            PlanosAlvo = new[]
            {
                "(-) Custo das Mercadorias Revendidas"
            }
        },
        new RegraExemplo
        {
            Numero = 40,
            Gatilhos = new[] { "CSP", "Custo do serviço prestado",
                "Custos dos serviços prestados" },
            PlanosAlvo = new[]
            {
                "(-) Custo dos Serviços Prestados"
            }
        },
        new RegraExemplo
        {
            Numero = 41,
            Gatilhos = new[] { "Salários e ordenados", "Despesas com salários",
                "Salários", "Folha de pagamento", "13º salário", "Despesa 13º",
                "Despesa de 13º", "13º", "Férias", "Despesa de férias",
                "Gratificação", "Gratificações", "Prêmio", "Prêmios",
                "Prêmio de gratificação", "Prêmios de gratificações" },
            PlanosAlvo = new[]
            {
                "(-) Ordenados, Salários, Gratificações e Outras Remunerações a Empregados"
            }
        },
        new RegraExemplo
        {
            Numero = 42,
            Gatilhos = new[] { "INSS", "Despesa com INSS", "Despesas com INSS",
                "Despesa de INSS", "Despesas de INSS" },
            PlanosAlvo = new[]
            {
                "(-) Encargos Sociais - Previdência Social"
            }
        },
        new RegraExemplo
        {
            Numero = 43,
            Gatilhos = new[] { "FGTS", "Despesa com FGTS", "Despesas com FGTS",
                "Despesa de FGTS", "Despesas de FGTS" },
            PlanosAlvo = new[]
            {
                "(-) Encargos Sociais - FGTS"
            }
        },
        new RegraExemplo
        {
            Numero = 44,
            Gatilhos = new[] { "Aluguel de imóveis", "Aluguéis de imóveis",
                "Aluguéis", "Aluguel", "Despesa de aluguel", "Despesa com aluguel",
                "Despesas de aluguel", "Despesas com aluguel" },
            PlanosAlvo = new[]
            {
                "(-) Aluguéis"
            }
        },
        new RegraExemplo
        {
            Numero = 45,
            Gatilhos = new[] { "Energia elétrica", "Despesa de energia",
                "Despesa com energia", "Despesas de energia", "Despesas com energia" },
            PlanosAlvo = new[]
            {
                "(-) Despesas com Energia Elétrica"
            }
        },
        new RegraExemplo
        {
            Numero = 46,
            Gatilhos = new[] { "Água e esgoto", "Água", "Despesa de água e esgoto",
                "Despesa com água e esgoto", "Despesa de água", "Despesa com água",
                "Despesas de água e esgoto", "Despesas com água e esgoto",
                "Despesas de água", "Despesas com água" },
            PlanosAlvo = new[]
            {
                "(-) Despesas com Água e Esgoto"
            }
        },
        new RegraExemplo
        {
            Numero = 47,
            Gatilhos = new[] { "Telefone", "Internet", "Telefone e internet",
                "Despesa de telefone e internet", "Despesa de internet",
                "Despesa de telefone", "Despesa com internet", "Despesa com telefone",
                "Despesas de telefone e internet", "Despesas de internet",
                "Despesas de telefone", "Despesas com internet", "Despesas com telefone" },
            PlanosAlvo = new[]
            {
                "(-) Despesas com Telefone e Internet"
            }
        },
        new RegraExemplo
        {
            Numero = 48,
            Gatilhos = new[] { "Serviço prestado por terceiros", "Serviços prestados por terceiros" },
            PlanosAlvo = new[]
            {
                "(-) Outros Serviços Prestados por Pessoa Física ou Jurídica"
            }
        },
        new RegraExemplo
        {
            Numero = 49,
            Gatilhos = new[] { "Despesa com vale alimentação funcionários",
                "Despesa com vale alimentação empregados",
                "Despesas com vale alimentação funcionários",
                "Despesas com vale alimentação empregados",
                "Vale alimentação funcionários", "Vale alimentação empregados" },
            PlanosAlvo = new[]
            {
                "(-) Alimentação do Trabalhador"
            }
        },
        new RegraExemplo
        {
            Numero = 50,
            Gatilhos = new[] { "Despesa de depreciação", "Despesa com depreciação",
                "Despesas de depreciação", "Despesas com depreciação",
                "Encargos com depreciação", "Depreciação" },
            PlanosAlvo = new[]
            {
                "(-) Encargos de Depreciação"
            }
        },
        new RegraExemplo
        {
            Numero = 51,
            Gatilhos = new[] { "Provisões para férias", "Provisões de férias",
                "Provisões para férias de empregados", "Provisões para férias de funcionários",
                "Provisões de férias de empregados", "Provisões de férias de funcionários",
                "Provisão de férias de funcionários", "Provisão de férias de empregados",
                "Provisão para férias de funcionários", "Provisão para férias de empregados",
                "Provisão de férias", "Provisão para férias" },
            PlanosAlvo = new[]
            {
                "(-) Provisões para Férias"
            }
        },
        new RegraExemplo
        {
            Numero = 52,
            Gatilhos = new[] { "Provisões para 13º", "Provisões para 13º salário",
                "Provisões de 13º", "Provisões de 13º salário",
                "Provisões para 13º de empregados", "Provisões para 13º salário de empregados",
                "Provisões para 13º de funcionários", "Provisões para 13º salário de funcionários",
                "Provisões de 13º de empregados", "Provisões de 13º salário de empregados",
                "Provisões de 13º de funcionários", "Provisões de 13º salário de funcionários",
                "Provisão de 13º de funcionários", "Provisão de 13º salário de funcionários",
                "Provisão de 13º de empregados", "Provisão de 13º salário de empregados",
                "Provisão para 13º de funcionários", "Provisão para 13º salário de funcionários",
                "Provisão para 13º de empregados", "Provisão para 13º salário de empregados",
                "Provisão de 13º", "Provisão de 13º salário", "Provisão para 13º salário" },
            PlanosAlvo = new[]
            {
                "(-) Provisões para 13º Salário de Empregados"
            }
        },
        new RegraExemplo
        {
            Numero = 53,
            Gatilhos = new[] { "Plano de saúde", "Planos de saúde", "Plano odontológico",
                "Planos odontológicos", "Despesa com plano de saúde",
                "Despesa de plano de saúde", "Despesas com plano de saúde",
                "Despesas de plano de saúde", "Despesa com plano odontológico",
                "Despesa de plano odontológico", "Despesas com plano odontológico",
                "Despesas de plano odontológico" },
            PlanosAlvo = new[]
            {
                "(-) Assistência Médica, Odontológica e Farmacêutica a Empregados"
            }
        }
    };

    // Famílias que as regras sintéticas usam (FamiliaIA). A lista vai no
    // prompt e é fixa no código: o modelo só recebe nomes de conta pai e
    // nunca atribui família fora desta lista.
        private static readonly string[] FamiliasIAConhecidas = new[]
        {
            "Bancos",
            "Clientes",
            "AdiantamentoEmpregado",
            "Depreciacao",
            "Fornecedor"
        };

    /// <summary>
    /// Sentinel answer meaning "no family". It is listed in the prompt and the schema enum, and
    /// LerClassificacaoContaPai drops it.
    /// </summary>
    private const string NenhumaFamiliaIA = "Nenhuma";

    /// <summary>
    /// The family names in this text are written by hand; the text is not built from
    /// FamiliasIAConhecidas. Changing a family means editing both places.
    /// </summary>
    private const string PromptClassificacaoContaPai = "Você recebe uma lista de nomes de conta PAI (sintética) de um plano de contas contábil brasileiro. Nenhum deles bateu literalmente em nenhuma das categorias abaixo — pode ser erro de digitação, abreviação ou variação de escrita do mesmo conceito. Diga, para cada nome, se ele REPRESENTA UM DESTES CONCEITOS DE NEGÓCIO, mesmo com erro de digitação ou abreviação:\n\n- Bancos: contas de bancos/movimentação bancária.\n- Clientes: contas de clientes/duplicatas a receber.\n- AdiantamentoEmpregado: adiantamentos a empregados/funcionários.\n- Depreciacao: depreciação acumulada.\n- Fornecedor: contas de fornecedores/duplicatas a pagar.\n\nSó atribua uma família quando o nome REALMENTE for uma variação/erro de digitação do mesmo conceito — não por semelhança superficial de letras. Se o nome não representar nenhum desses conceitos, ou a relação for incerta, responda familia=\"Nenhuma\". Nunca invente família fora da lista dada. Responda para TODOS os nomes recebidos, sem omitir nenhum.";

        /// <summary>
        /// Classifica em lote, numa chamada estruturada (schema forçado), os
        /// nomes de conta pai de contas analíticas que não casam nenhum gatilho
        /// de regra sintética, em uma das famílias fixas. A IA só recebe nomes
        /// de conta pai; os filtros a jusante (CorrespondeContexto e resolução
        /// literal de PlanosAlvo) continuam valendo. Falha da IA não interrompe
        /// o vinculador: a classificação fica vazia e o descarte é anotado no
        /// diagnóstico.
        /// </summary>
        internal static async System.Threading.Tasks.Task<Dictionary<string, string>>
            ClassificarContasPaiSemMatchAsync(
                IList<ContaContabil> contas,
                BelviLor.Providers.ObronixModelApiClient api,
                VinculacaoDiagnostico diagnostico,
                int tentativas,
                System.Threading.CancellationToken cancellationToken)
        {
            // Keys are normalized parent names and values are family names from the fixed list.
            // ResolverExemplosAsync looks up Normalizar(NomeContaPai) in it.
            Dictionary<string, string> resultado = new Dictionary<string, string>(StringComparer.Ordinal);
            // Without a client or accounts there is no call, and the caller falls back to the
            // literal rules only.
            if (contas == null || api == null)
            {
                return resultado;
            }

            // Each parent name is sent once, in the spelling of the first analytic account that
            // carries it; duplicates are detected by normalized form.
            List<string> pendentes = new List<string>();
            HashSet<string> jaVistos = new HashSet<string>(StringComparer.Ordinal);
            foreach (ContaContabil conta in contas)
            {
                if (!Analitica(conta.TipoConta))
                {
                    continue;
                }

                string pai = conta.NomeContaPai;
                if (string.IsNullOrWhiteSpace(pai))
                {
                    continue;
                }

                string chave = Normalizar(pai);
                if (chave.Length == 0 || !jaVistos.Add(chave))
                {
                    continue;
                }

                // Names that already match a synthetic rule's trigger need no model help. Only
                // synthetic rules are checked, and their Contexto is ignored at this stage.
                if (RegrasExemplo.Any(r => r.Sintetica && CorrespondeGatilho(r, pai)))
                {
                    continue;
                }

                pendentes.Add(pai);
            }

            // No pending names means no model call.
            if (pendentes.Count == 0)
            {
                return resultado;
            }

            // The system message holds the fixed instructions; the user message holds the family
            // list and the names.
            List<BelviLor.Providers.ModelApiMessage> mensagens
                = new List<BelviLor.Providers.ModelApiMessage>
                {
                    BelviLor.Providers.ModelApiMessage.System(PromptClassificacaoContaPai),
                    BelviLor.Providers.ModelApiMessage.User(MontarPerguntaClassificacao(pendentes))
                };

            // Retries up to the given number of attempts, and at least once even when it is zero
            // or negative. The loop stops at the first non-null response, so a null reply is
            // retried like an exception.
            Newtonsoft.Json.Linq.JObject resposta = null;
            Exception ultimaFalha = null;
            int tentativa = 1;
            while (tentativa <= Math.Max(1, tentativas) && resposta == null)
            {
                System.Diagnostics.Stopwatch relogio = System.Diagnostics.Stopwatch.StartNew();
                try
                {
                    resposta = await api.CompleteStructuredAsync(mensagens,
                        "classificacao_conta_pai", SchemaDeClassificacaoContaPai(),
                        cancellationToken).ConfigureAwait(false);
                    relogio.Stop();
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is passed to the caller and never retried.
                    throw;
                }
                catch (Exception exc)
                {
                    relogio.Stop();
                    // Only the last exception is kept; its message goes into the diagnostic note
                    // if every attempt fails.
                    ultimaFalha = exc;
                }

                tentativa++;
            }

            // On failure the method returns an empty map instead of throwing, so linking goes on
            // with the literal rules alone.
            if (resposta == null)
            {
                if (diagnostico != null && diagnostico.Descartes.Count < 50)
                {
                    diagnostico.Descartes.Add("classificação por IA de "
                        + pendentes.Count + " nome(s) de conta pai não pôde ser "
                        + "concluída (" + (ultimaFalha != null ? ultimaFalha.Message : "sem detalhe")
                        + ") — seguem sem família atribuída");
                }

                return resultado;
            }

            // The count returned by the reader is not used here.
            LerClassificacaoContaPai(resposta, resultado);
            return resultado;
        }

        /// <summary>
        /// The first line lists the families, including the sentinel. The names follow as a single
        /// JSON array, so commas or quotes inside a name stay unambiguous.
        /// </summary>
        private static string MontarPerguntaClassificacao(IList<string> nomes)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Famílias possíveis: " + string.Join(", ", FamiliasIAConhecidas) + ", " + NenhumaFamiliaIA);
            sb.AppendLine();
            sb.AppendLine("Nomes de conta pai a classificar:");
            // Compact JSON keeps the whole list on one line.
            sb.AppendLine(Newtonsoft.Json.JsonConvert.SerializeObject(nomes, Newtonsoft.Json.Formatting.None));
            return sb.ToString();
        }

        /// <summary>
        /// The schema requires one object with a "classificacoes" array whose items carry "nome"
        /// and "familia". The family is restricted to an enum built from the fixed list plus the
        /// sentinel.
        /// </summary>
        private static object SchemaDeClassificacaoContaPai()
        {
            // The enum is built from the same array used to validate answers, so the schema and
            // LerClassificacaoContaPai accept the same names.
            string[] familias = FamiliasIAConhecidas.Concat(new[] { NenhumaFamiliaIA }).ToArray();
            // "@enum" is needed because enum is a C# keyword; the property is still named "enum".
            return new
            {
                type = "object",
                additionalProperties = false,
                required = new[] { "classificacoes" },
                properties = new
                {
                    classificacoes = new
                    {
                        type = "array",
                        items = new
                        {
                            type = "object",
                            additionalProperties = false,
                            required = new[] { "nome", "familia" },
                            properties = new
                            {
                                nome = new { type = "string" },
                                familia = new { type = "string", @enum = familias }
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Copies usable answers into destino and returns how many were written. Names are keyed by
        /// their normalized form.
        /// </summary>
        private static int LerClassificacaoContaPai(Newtonsoft.Json.Linq.JObject resposta,
            Dictionary<string, string> destino)
        {
            // A missing or non-array "classificacoes" yields 0 and leaves destino untouched.
            Newtonsoft.Json.Linq.JArray classificacoes = resposta["classificacoes"] as Newtonsoft.Json.Linq.JArray;
            if (classificacoes == null)
            {
                return 0;
            }

            // Ordinal comparison: a family must match the list exactly, including case.
            HashSet<string> familiasValidas = new HashSet<string>(FamiliasIAConhecidas, StringComparer.Ordinal);
            int gravados = 0;
            foreach (Newtonsoft.Json.Linq.JToken item in classificacoes)
            {
                Newtonsoft.Json.Linq.JObject entrada = item as Newtonsoft.Json.Linq.JObject;
                if (entrada == null)
                {
                    continue;
                }

                // A missing property becomes null through the null-conditional operator and is
                // then skipped as blank.
                string nome = entrada["nome"]?.Value<string>();
                string familia = entrada["familia"]?.Value<string>();
                // Answers with a blank name or family, the sentinel, or a family outside the list
                // are ignored.
                if (string.IsNullOrWhiteSpace(nome) || string.IsNullOrWhiteSpace(familia)
                    || familia == NenhumaFamiliaIA || !familiasValidas.Contains(familia))
                {
                    continue;
                }

                // Normalizing makes the key match the one ResolverExemplosAsync builds from
                // NomeContaPai, even if the model changed case or accents.
                string chave = Normalizar(nome);
                if (chave.Length == 0)
                {
                    continue;
                }

                // If two answers normalize to the same name, the later one overwrites the earlier.
                destino[chave] = familia;
                gravados++;
            }

            return gravados;
        }
    }
}
