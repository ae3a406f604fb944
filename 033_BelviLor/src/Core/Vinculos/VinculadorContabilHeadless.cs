/*
 * Links accounting accounts to referential plans. It reads two TOON files, builds the allowed
 * (account, plan) candidates with VinculoRegras, and first resolves what it can from examples. It
 * then sends the remaining accounts in size-bounded batches to a structured-output model endpoint,
 * and returns the surviving links as JSON sorted by account. Each batch response is parsed,
 * revalidated against the candidates sent and the eligibility rules, widened with plans of
 * identical description, and then audited by a second model call. A single VinculacaoDiagnostico
 * is created per call and written along the way, and UltimoDiagnostico exposes it to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using BelviLor.Core.Utils;
using BelviLor.Providers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelviLor.Core.Vinculos
{
    // =============================================================================
    //  Vinculação contábil (Plano Referencial) headless.
    //
    //  Recebe dois arquivos TOON (contas e planos referenciais), aplica a skill
    //  vinculo-contabil e devolve um JSON com o vínculo escolhido para cada conta.
    //
    //  O trabalho é feito nesta ordem:
    //    1. o grupo da instituição é resolvido a partir de instituicaoResponsavel;
    //    2. as regras decidem — por código — quais planos cada conta PODE receber;
    //    3. o modelo desempata semanticamente entre os candidatos que sobraram;
    //    4. cada resposta é validada: o plano precisa ter vindo da camada 2
    //       e passar nas regras determinísticas de novo;
    //    5. para cada par já decidido, um segundo olhar cético aponta se o vínculo
    //       faz sentido contábil de verdade; pares reprovados são descartados. Se esse
    //       olhar falhar ou não responder sobre um par, o par é descartado por segurança.
    // =============================================================================
    public sealed class VinculadorContabilHeadless : IDisposable
    {
        // A skill vinculo-contabil é um recurso embutido do assembly (EmbeddedResource).
        // Confira no .csproj que o arquivo está com Build Action "Embedded resource" e que o
        // nome lógico abaixo bate com o caminho do arquivo renomeado por ponto.
        private const string SkillResourceName =
            "BelviLor.Resources.Vinculo.vinculo-contabil.SKILL.md";

        private const string SkillName = "vinculo-contabil";

        // Prompt da segunda chamada ao modelo: recebe pares (conta, plano) já decididos e pede só uma checagem de sentido. Executado uma vez por lote.
        private const string PromptAuditoria =
            "Você é um auditor contábil cético. Vai revisar pares (conta contábil → "
            + "plano referencial) que JÁ FORAM ESCOLHIDOS por outro processo — sua "
            + "única tarefa é dizer se cada par FAZ SENTIDO CONTÁBIL de verdade, dado "
            + "o nome da conta, seu pai imediato na hierarquia (nomeContaPai) e seu "
            + "ramo completo (ramoConta), comparados com a descrição do plano.\n\n"
            + "Rejeite (valido=false) qualquer par que só compartilhe letras/sílabas "
            + "parecidas por coincidência ortográfica, sem relação real de "
            + "significado — por exemplo, uma conta de uma indústria cujo nome contém "
            + "\"composto\" não tem nada a ver com um plano de \"Imposto de Renda\", "
            + "mesmo as palavras se parecendo. "
            + "Rejeite também quando o ramo da conta (ex.: \"Clientes\", \"Fornecedores\") é claramente "
            + "incompatível com o assunto do plano (ex.: um plano de tributo/imposto "
            + "para uma conta que é claramente o nome de um cliente ou fornecedor "
            + "pessoa física/jurídica, sem nenhuma relação com tributos).\n\n"
            + "Aprove (valido=true) só quando a relação for plausível de verdade: o "
            + "nome da conta, o nome do pai ou o ramo batem com o que o plano descreve.\n\n"
            + "Responda para TODOS os pares recebidos, sem omitir nenhum, na fonte pares.";

        // Bloco do TOON de contas que traz as contas sintéticas (pais), usadas só para montar o ramo.
        private const string BlocoContasPai = "contasPai";

        /// <summary>
        /// Model client shared by the batch calls, the audit calls and the example resolution;
        /// either injected or created by the constructor.
        /// </summary>
        private readonly ObronixModelApiClient _api;
        /// <summary>
        /// True only when the constructor created the client itself, so Dispose releases it; an
        /// injected client stays owned by the caller.
        /// </summary>
        private readonly bool _apiPropria;
        private bool _disposed;

        // Máximo de contas por lote enviado ao modelo.
        public int ContasPorLote { get; set; } = 40;

        // Quantas vezes ao todo um lote (e a auditoria dele) é enviado ao modelo antes de desistir.
        public int TentativasPorLote { get; set; } = 2;

        // Teto em bytes de cada requisição; o lote é fechado antes de ultrapassá-lo (a skill entra na conta).
        public int MaxBytesPorRequisicao { get; set; } = 87040;

        /// <summary>
        /// Passing null makes this instance create and own its client; passing a client leaves its
        /// lifetime to the caller.
        /// </summary>
        public VinculadorContabilHeadless(ObronixModelApiClient api = null)
        {
            _apiPropria = api == null;
            _api = api ?? new ObronixModelApiClient();
        }

        /// <summary>Lido depois de cada chamada: mostra se houve lotes, descartes ou pares totalmente sem candidato defensável.</summary>
        public VinculacaoDiagnostico UltimoDiagnostico { get; private set; }

        // Avisa quem acompanha o progresso sobre a etapa em andamento.
        public event System.EventHandler<string> EtapaAlterada;

        /// <summary>
        /// Reports the current step to subscribers; a blank step text or no subscriber makes it a
        /// no-op.
        /// </summary>
        private void NotificarEtapa(string etapa)
        {
            // Copying the delegate to a local keeps a subscriber that unsubscribes between the
            // null check and the call from causing a null invocation.
            var handler = EtapaAlterada;
            if (handler == null || string.IsNullOrWhiteSpace(etapa)) return;
            try
            {
                handler(this, etapa);
            }
            catch (Exception)
            {
                // Nunca derrubar a vinculação por causa de quem assiste o progresso.
            }
        }

        /// <summary>
        /// Vincula as contas aos planos referenciais a partir dos caminhos dos dois TOONs
        /// e devolve o resultado em JSON.
        /// </summary>
        public async Task<string> VincularAsync(string contasToon,
                                                string planosToon,
                                                CancellationToken cancellationToken = default)
        {
            // Both paths are trimmed, made absolute and checked for existence before any parsing,
            // so a missing file fails with FileNotFoundException naming the full path.
            var contasPath = ArquivoObrigatorio(contasToon, "contas");
            var planosPath = ArquivoObrigatorio(planosToon, "planos referenciais");

            // The diagnostic is published before parsing, so a caller that catches an exception
            // later in this method still sees the counts gathered up to that point.
            var diag = new VinculacaoDiagnostico();
            UltimoDiagnostico = diag;

            var contasTables = ToonParser.ParseFile(contasPath);
            var planosTables = ToonParser.ParseFile(planosPath);

            // A instituição vem explícita no campo instituicaoResponsavel (contas primeiro, planos como reserva).
            var instituicao = LerInstituicaoResponsavel(contasTables) ?? LerInstituicaoResponsavel(planosTables);
            // Without an institution the group for the rule matrix cannot be resolved, so the run
            // stops here instead of producing unfiltered links.
            if (string.IsNullOrWhiteSpace(instituicao))
                throw new InvalidDataException(
                    "O TOON de contas não informou instituicaoResponsavel — sem ela não é possível aplicar os bloqueios técnicos da instituição.");

            // Both readers drop rows whose code is missing or not an integer and keep only the
            // first row for each repeated code.
            var contas = LerContas(contasTables);
            var planos = LerPlanos(planosTables);

            // contasPai dá a cada conta o nome do pai e o ramo completo, usados na auditoria.
            var contasPai = LerContasPai(contasTables);
            // Runs before candidate generation, so each account already carries its immediate
            // parent name and branch when candidates are built from it; the audit prompt later
            // reads NomeContaPai and RamoConta from the candidates.
            AssociarContasPai(contas, contasPai);

            diag.InstituicaoResponsavel = instituicao;
            diag.Contas = contas.Count;
            diag.Planos = planos.Count;

            // The empty checks come after the counts are stored in the diagnostic, so a caller
            // sees Contas = 0 or Planos = 0 next to the exception.
            if (contas.Count == 0)
                throw new InvalidDataException("Nenhuma conta contábil foi encontrada no TOON de contas.");
            if (planos.Count == 0)
                throw new InvalidDataException("Nenhum plano referencial foi encontrado no TOON de planos.");

            // The group chosen from the institution drives both candidate generation and the later
            // per-plan revalidation in ValidarLote, so both stages apply the same rules.
            var grupo = VinculoRegras.ResolverGrupo(instituicao);
            diag.Grupo = grupo.ToString();

            // As regras decidem o que CADA conta pode receber antes do modelo.
            var tempoCandidatos = Stopwatch.StartNew();
            var candidatos = VinculoRegras.GerarCandidatos(grupo, contas, planos, diag, 25);

            // Resolution from examples can both settle accounts outright (Vinculos) and propose
            // extra ambiguous candidates that still need the model.
            var resolucaoExemplos = await VinculoRegras.ResolverExemplosAsync(
                contas, planos, grupo, diag, candidatos, _api, TentativasPorLote, cancellationToken)
                .ConfigureAwait(false);
            var vinculosPorExemplo = resolucaoExemplos.Vinculos;

            // Candidatos ambíguos vindos dos exemplos entram na lista, sem repetir par já presente.
            if (resolucaoExemplos.CandidatosAmbiguos.Count > 0)
            {
                // Index of plan codes already offered per account, so an ambiguous candidate that
                // repeats an existing (account, plan) pair is not sent twice.
                var escolhidosPorConta = candidatos
                    .GroupBy(c => c.CodigoConta)
                    .ToDictionary(g => g.Key,
                                  g => new HashSet<long>(g.Select(c => c.CodigoPlano)));
                var acrescentados = new List<CandidatoVinculo>(candidatos);
                var reforcos = 0;
                foreach (var candidato in resolucaoExemplos.CandidatosAmbiguos)
                {
                    // An ambiguous candidate for an account that had no rule candidate gets a
                    // fresh set, so that account becomes eligible for a batch.
                    if (!escolhidosPorConta.TryGetValue(candidato.CodigoConta, out var codigos))
                        escolhidosPorConta[candidato.CodigoConta] = codigos = new HashSet<long>();
                    // HashSet.Add returns false for a repeated plan, which is how duplicates are
                    // skipped; for example, with account 10 already holding plans {3, 5}, an
                    // ambiguous (10, 5) is dropped and (10, 7) is appended.
                    if (codigos.Add(candidato.CodigoPlano))
                    {
                        acrescentados.Add(candidato);
                        reforcos++;
                    }
                }
                candidatos = acrescentados;
            }
            tempoCandidatos.Stop();

            diag.Candidatos = candidatos.Count;
            diag.ContasComCandidato = candidatos.Select(c => c.CodigoConta).Distinct().Count();
            diag.VinculosPorExemplo = vinculosPorExemplo.Count;

            // Links settled by examples go straight to the output list and skip the batch
            // validation and audit below.
            var vinculos = vinculosPorExemplo.Select(kv =>
                new VinculoContabil { Conta = kv.Key, PlanosReferenciais = kv.Value }).ToList();

            // Contas que já tinham vínculo por exemplo NÃO entram em novo lote.
            var contasJaRetornadas = new HashSet<long>(vinculosPorExemplo.Keys);
            // Removes every candidate of an account already linked by example, so such an account
            // never reaches a batch and cannot be linked twice.
            var contasRestantes = candidatos.Where(c =>
                !vinculosPorExemplo.ContainsKey(c.CodigoConta)).ToList();

            // When examples settled everything, the skill resource is never loaded and no model
            // call is made.
            if (contasRestantes.Count == 0)
            {
                diag.VinculosRetornados = vinculos.Count;
                return SerializarResultado(new ResultadoVinculacao { Vinculos = vinculos });
            }

            // The skill text is read once per call and becomes the system message of every batch.
            var skill = CarregarSkill();
            var candidatosPorConta = contasRestantes
                .GroupBy(c => c.CodigoConta)
                .ToDictionary(g => g.Key, g => g.ToList());
            // Filtering the parsed account list, instead of the dictionary, keeps batch order
            // equal to the order of accounts in the TOON file.
            var contasComCandidato = contas.Where(c => candidatosPorConta.ContainsKey(c.CodigoConta)).ToList();

            // A configured value of zero or less would leave batches without a count limit, so the
            // limit is clamped to at least one account.
            var tamanho = Math.Max(1, ContasPorLote);

            // Mostrado ao desistir: a causa da última falha de lote.
            Exception ultimaFalha = null;

            // Batches are built up front so the progress text can show the total and the range of
            // accounts in each batch.
            var lotes = MontarLotes(contasComCandidato, candidatosPorConta, tamanho, skill, diag);
            var processadas = 0;
            foreach (var contasDoLote in lotes)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Every account in a batch has an entry in candidatosPorConta, because
                // contasComCandidato was filtered by that same dictionary.
                var candidatosDoLote = contasDoLote
                    .SelectMany(c => candidatosPorConta[c.CodigoConta]).ToList();
                diag.Lotes++;
                // With 95 accounts in batches of 40, the second batch reports "41–80 de 95"
                // because processadas is 40 when that message is built.
                NotificarEtapa(lotes.Count > 1
                    ? $"Analisando contas {processadas + 1}–{processadas + contasDoLote.Count} de {contasComCandidato.Count}"
                    : "Analisando os vínculos");
                processadas += contasDoLote.Count;
                // The message list is built once per batch and reused unchanged across retries.
                var mensagens = new List<ModelApiMessage>
                {
                    ModelApiMessage.System(skill),
                    ModelApiMessage.User(MontarPergunta(instituicao, candidatosDoLote))
                };

                List<VinculoContabil> doLote = null;
                // Retries stop as soon as doLote is non-null, that is, as soon as a response has
                // been parsed; a parse or call failure leaves it null and triggers another
                // attempt.
                for (var tentativa = 1; tentativa <= TentativasPorLote && doLote == null; tentativa++)
                {
                    var relogio = Stopwatch.StartNew();
                    try
                    {
                        var resposta = await _api
                            .CompleteStructuredAsync(mensagens, "vinculos", SchemaDeSaida(), cancellationToken)
                            .ConfigureAwait(false);
                        relogio.Stop();

                        // Parsing failures throw InvalidDataException (or a conversion error for a
                        // non-integer plan), which the catch below treats as a failed attempt.
                        doLote = LerVinculos(resposta);

                        // Validation removes links in place and marks accepted accounts in
                        // contasJaRetornadas, which is shared across all batches so a later batch
                        // cannot return the same account again.
                        ValidarLote(doLote, candidatosDoLote, contasJaRetornadas, grupo, diag);

                        // Segundo passo: revisa os pares já validados e descarta os sem sentido contábil.
                        await AuditarSemanticamenteAsync(
                            doLote, candidatosDoLote, instituicao, diag, cancellationToken)
                            .ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation is rethrown before the general catch so it ends the whole
                        // run instead of counting as a failed attempt.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        relogio.Stop();
                        // Only the last attempt records the failure, so a batch that succeeds on
                        // retry leaves no trace in LotesComFalha or Descartes.
                        if (tentativa == TentativasPorLote)
                        {
                            diag.LotesComFalha++;
                            ultimaFalha = ex;
                            // O lote não contribui e o run segue, com a causa à vista no diagnóstico.
                            diag.Descartes.Add($"lote {diag.Lotes} ({contasDoLote.Count} contas, a partir da conta {contasDoLote[0].CodigoConta}) "
                                + $"não pôde ser processado: {ex.Message}");
                        }
                    }
                }

                // A batch whose every attempt failed contributes nothing, and the loop continues
                // with the next batch.
                if (doLote != null) vinculos.AddRange(doLote);
            }

            diag.VinculosRetornados = vinculos.Count;
            // The run throws only when batches were sent, every one of them failed, and examples
            // produced nothing; any partial result is returned as JSON instead.
            if (diag.Lotes > 0 && diag.LotesComFalha == diag.Lotes && vinculosPorExemplo.Count == 0)
            {
                var causa = DetalharFalha(ultimaFalha);
                throw new InvalidDataException(
                    $"Nenhum dos {diag.Lotes} lotes pôde ser processado. Causa: {causa}");
            }
            // A partial failure is reported through the progress event, while the JSON still
            // carries whatever links survived.
            if (diag.LotesComFalha > 0)
                NotificarEtapa($"Concluído com {diag.LotesComFalha} lote(s) sem resposta — algumas contas ficaram sem vínculo");
            return SerializarResultado(new ResultadoVinculacao { Vinculos = vinculos });
        }

        /// <summary>
        /// Greedily packs accounts, in input order, into batches limited both by count (maxContas)
        /// and by an estimated byte budget per request.
        /// </summary>
        private List<List<ContaContabil>> MontarLotes(IList<ContaContabil> contas,
                                                      IDictionary<long, List<CandidatoVinculo>> candidatosPorConta,
                                                      int maxContas,
                                                      string skill,
                                                      VinculacaoDiagnostico diag)
        {
            // A skill e uma folga fixa descontam do teto por requisição.
            var overhead = Encoding.UTF8.GetByteCount(skill ?? string.Empty) + 4096;
            // The budget is the request ceiling minus the skill size and 4096 bytes of slack,
            // floored at 8192; with the default 87040 and a 20000-byte skill it is 62944, while a
            // skill above 74752 bytes falls to the 8192 floor.
            var orcamento = Math.Max(8192, MaxBytesPorRequisicao - overhead);

            var lotes = new List<List<ContaContabil>>();
            var lote = new List<ContaContabil>();
            long bytesDoLote = 0;

            foreach (var conta in contas)
            {
                // An account's weight is its candidate list serialized the same way MontarPergunta
                // serializes the candidates source, so the estimate follows what is actually sent.
                var bytesConta = (long)Encoding.UTF8.GetByteCount(
                    JsonConvert.SerializeObject(candidatosPorConta[conta.CodigoConta], Formatting.None));

                // Uma conta é indivisível: se sozinha estoura o orçamento, vai num lote próprio e o fato fica no diagnóstico.
                var estourouOrcamento = lote.Count > 0 && bytesDoLote + bytesConta > orcamento;
                // A batch that already holds the maximum number of accounts is closed before this
                // account is added.
                var estourouContador = lote.Count >= maxContas;
                // Closing on the byte budget only happens when the batch is not empty, so an
                // oversized account still lands in a batch instead of being lost.
                if (estourouOrcamento || estourouContador)
                {
                    lotes.Add(lote);
                    lote = new List<ContaContabil>();
                    bytesDoLote = 0;
                }

                // An account larger than the whole budget is still sent alone; only a diagnostic
                // note records it, and it may exceed the request ceiling.
                if (lote.Count == 0 && bytesConta > orcamento)
                    Descartar(diag,
                        $"conta {conta.CodigoConta} ({conta.NomeConta}) sozinha ocupa "
                        + $"{bytesConta / 1024.0:0} KB, acima do orçamento de {orcamento / 1024.0:0} KB do lote");

                lote.Add(conta);
                bytesDoLote += bytesConta;
            }

            // The last partial batch is flushed here; empty input yields an empty list.
            if (lote.Count > 0) lotes.Add(lote);
            return lotes;
        }

        /// <summary>
        /// A última causa de falha, com a exceção base e, quando vier da API do modelo, o status HTTP e o início do corpo.
        /// </summary>
        private static string DetalharFalha(Exception ex)
        {
            // A null exception can reach here only if the final-failure branch never ran, and the
            // message says so rather than failing.
            if (ex == null) return "causa não registrada";
            var detalhes = new List<string> { $"{ex.GetBaseException().GetType().Name}: {ex.GetBaseException().Message}" };
            // The model exception is looked for both on the outer exception and on the innermost
            // one, so wrapped API errors still show their HTTP status and body.
            var motor = ex as ModelApiException ?? ex.GetBaseException() as ModelApiException;
            if (motor != null)
            {
                if (motor.Status.HasValue) detalhes.Add($"HTTP {(int)motor.Status.Value} {motor.Status.Value}");
                // The response body is cut to 300 characters plus an ellipsis, keeping the
                // diagnostic message bounded; the parts are joined with " | ".
                if (!string.IsNullOrWhiteSpace(motor.Body))
                    detalhes.Add("corpo: " + (motor.Body.Length > 300 ? motor.Body.Substring(0, 300) + "…" : motor.Body));
            }
            return string.Join(" | ", detalhes);
        }

        /// <summary>
        /// Separa, pelo conteúdo, os TOONs de contas (com codigoConta) do TOON de planos (com codigoPlano).
        /// Se não der para identificar, o primeiro arquivo é tomado como contas e o segundo como planos.
        /// </summary>
        public static bool TryIdentificarLotes(IList<string> caminhos,
                                               out string planosToon,
                                               out List<string> contasToons)
        {
            // The out parameters are set first so every false return leaves them null and an empty
            // list.
            planosToon = null;
            contasToons = new List<string>();

            // Fewer than two usable .toon files means there is no pair to form, so the method
            // fails before parsing anything.
            var toons = FiltrarToonsUtilizaveis(caminhos);
            if (toons.Count < 2) return false;

            foreach (var caminho in toons)
            {
                List<ToonParser.ToonTable> tabelas;
                try
                {
                    // A file that fails to parse is skipped and does not make the whole
                    // identification fail.
                    tabelas = ToonParser.ParseFile(caminho);
                }
                catch (Exception)
                {
                    continue; // TOON malformado: ignorar e seguir os demais
                }

                // A file with a codigoConta column counts as accounts even if it also has
                // codigoPlano; only the first plans-only file is kept, later ones are ignored.
                if (TemColuna(tabelas, "codigoConta"))
                    contasToons.Add(caminho);
                else if (planosToon == null && TemColuna(tabelas, "codigoPlano"))
                    planosToon = caminho;
            }

            // When content does not reveal both roles, it falls back to order: the first usable
            // file is accounts and the second is plans, discarding any partial identification.
            if (planosToon == null || contasToons.Count == 0)
            {
                contasToons = new List<string> { toons[0] };
                planosToon = toons[1];
            }

            var planos = planosToon;
            // The final check rejects a pair where the plans path equals an accounts path ignoring
            // case, which the order fallback produces when the same file is listed twice.
            return planos != null
                && contasToons.Count > 0
                && !contasToons.Any(c => string.Equals(c, planos, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Caminhos de um TOON de contas e um de planos, para chamar VincularAsync direto. Identifica pelo conteúdo, não pelo nome do arquivo.
        /// </summary>
        public static bool TryIdentificarArquivos(IList<string> caminhos,
                                                  out string contasToon,
                                                  out string planosToon)
        {
            contasToon = null;
            // Only the first accounts file is returned; any further accounts files found by
            // TryIdentificarLotes are dropped here.
            if (!TryIdentificarLotes(caminhos, out planosToon, out var listaContas)) return false;
            contasToon = listaContas[0];
            return true;
        }

        /// <summary>
        /// Só o que é de fato fonte: arquivos .toon existentes no disco.
        /// </summary>
        private static List<string> FiltrarToonsUtilizaveis(IList<string> caminhos)
        {
            // A null list yields an empty result, which makes TryIdentificarLotes return false.
            var legiveis = new List<string>();
            if (caminhos == null) return legiveis;

            foreach (var caminho in caminhos)
            {
                if (string.IsNullOrWhiteSpace(caminho)) continue;
                // Paths are trimmed before the extension and existence checks, and the trimmed
                // form is what is returned.
                var limpo = caminho.Trim();
                if (!limpo.EndsWith(".toon", StringComparison.OrdinalIgnoreCase)) continue;
                if (!File.Exists(limpo)) continue;
                legiveis.Add(limpo);
            }

            return legiveis;
        }

        /// <summary>
        /// True as soon as any non-null row of any block has the column, whatever its value.
        /// </summary>
        private static bool TemColuna(IEnumerable<ToonParser.ToonTable> tabelas, string coluna)
        {
            foreach (var tabela in tabelas)
            {
                var linhas = tabela?.Rows;
                if (linhas == null) continue;
                foreach (var linha in linhas)
                    if (linha != null && linha.ContainsKey(coluna)) return true;
            }
            return false;
        }

        /// <summary>
        /// Primeiro valor não vazio de instituicaoResponsavel encontrado nos blocos.
        /// </summary>
        private static string LerInstituicaoResponsavel(IEnumerable<ToonParser.ToonTable> tabelas)
        {
            foreach (var tabela in tabelas)
            {
                var linhas = tabela?.Rows;
                if (linhas == null) continue;
                foreach (var linha in linhas)
                {
                    // Rows without the field or with a blank value are skipped, so the first
                    // non-blank value in block order wins.
                    if (linha == null || !linha.TryGetValue("instituicaoResponsavel", out var valor)) continue;
                    var texto = Texto(valor);
                    if (!string.IsNullOrWhiteSpace(texto)) return texto;
                }
            }
            return null;
        }

        private static List<ContaContabil> LerContas(IEnumerable<ToonParser.ToonTable> tabelas)
        {
            var contas = new List<ContaContabil>();
            // Tracks codes already read, so a code repeated in later rows or blocks keeps the
            // first row's data.
            var vistos = new HashSet<long>();

            foreach (var tabela in tabelas)
            {
                if (tabela?.Rows == null) continue;
                // contasPai NÃO É CONTA A VINCULAR — serve só para montar o ramo da conta.
                if (string.Equals(tabela.Name, BlocoContasPai, StringComparison.OrdinalIgnoreCase)) continue;

                foreach (var linha in tabela.Rows)
                {
                    // Rows without codigoConta, with a non-integer code or with a repeated code
                    // are silently skipped.
                    if (linha == null || !linha.ContainsKey("codigoConta")
                        || !TryLong(linha["codigoConta"], out var codigo)
                        || !vistos.Add(codigo)) continue;

                    contas.Add(new ContaContabil
                    {
                        CodigoConta = codigo,
                        Classificacao = Campo(linha, "classificacao"),
                        TipoConta = Campo(linha, "tipoConta"),
                        NomeConta = Campo(linha, "nomeConta"),
                        NaturezaConta = Campo(linha, "naturezaConta"),
                        GrupoContaContabil = Campo(linha, "grupoContaContabil"),
                        CredorDevedorConta = Campo(linha, "credorDevedorConta")
                    });
                }
            }

            return contas;
        }

        // Lê só o bloco contasPai: classificação e nome de cada conta pai.
        private static List<ContaContabil> LerContasPai(IEnumerable<ToonParser.ToonTable> tabelas)
        {
            // Returns parent rows only; they carry no account code and are never linked.
            var pais = new List<ContaContabil>();
            foreach (var tabela in tabelas)
            {
                if (tabela?.Rows == null) continue;
                if (!string.Equals(tabela.Name, BlocoContasPai, StringComparison.OrdinalIgnoreCase)) continue;

                foreach (var linha in tabela.Rows)
                {
                    if (linha == null) continue;
                    var classificacao = Campo(linha, "classificacao");
                    var nome = Campo(linha, "nomeConta");
                    // A parent without classification or name cannot take part in prefix matching
                    // or in the branch text, so it is dropped.
                    if (string.IsNullOrWhiteSpace(classificacao) || string.IsNullOrWhiteSpace(nome)) continue;
                    pais.Add(new ContaContabil { Classificacao = classificacao, NomeConta = nome });
                }
            }
            return pais;
        }

        // Para cada conta, os pais são os que prefixam sua classificação; o mais longo é o pai imediato.
        private static void AssociarContasPai(IList<ContaContabil> contas, IList<ContaContabil> pais)
        {
            // Without parents every account keeps its parent and branch fields unset, and the
            // audit receives them empty.
            if (contas == null || pais == null || pais.Count == 0) return;

            // Sorting by classification length puts the ancestors found below in root-to-leaf
            // order, which the branch text and the choice of immediate parent rely on.
            var ordenados = pais
                .Where(p => !string.IsNullOrWhiteSpace(p.Classificacao))
                .OrderBy(p => p.Classificacao.Length)
                .ToList();

            foreach (var conta in contas)
            {
                var filha = conta.Classificacao;
                if (string.IsNullOrWhiteSpace(filha)) continue;

                // Appending the dot makes only whole segments match: for "1.10.01", parent "1.1"
                // is not an ancestor because "1.10.01" does not start with "1.1.", while parent
                // "1.10" is.
                var ancestrais = ordenados
                    .Where(p => filha.StartsWith(p.Classificacao + ".", StringComparison.Ordinal))
                    .ToList();
                if (ancestrais.Count == 0) continue;

                var pai = ancestrais[ancestrais.Count - 1];
                conta.ClassificacaoContaPai = pai.Classificacao;
                conta.NomeContaPai = pai.NomeConta;
                // The branch joins ancestor names from root to immediate parent, for example
                // "Ativo > Circulante > Clientes" for the three parents above.
                conta.RamoConta = string.Join(" > ", ancestrais.Select(p => p.NomeConta));
            }
        }

        /// <summary>
        /// Resume os blocos lidos como "nome(linhas)", sem mostrar as linhas em si.
        /// </summary>
        private static string DescreverBlocos(IEnumerable<ToonParser.ToonTable> tabelas)
        {
            var partes = tabelas.Select(t => t.Name + "(" + (t.Rows?.Count ?? 0) + ")").ToList();
            return partes.Count == 0 ? "(nenhum)" : string.Join(", ", partes);
        }

        private static List<PlanoReferencial> LerPlanos(IEnumerable<ToonParser.ToonTable> tabelas)
        {
            var planos = new List<PlanoReferencial>();
            var vistos = new HashSet<long>();

            // All blocks are scanned, so plan rows may come from any block that has a codigoPlano
            // column.
            foreach (var tabela in tabelas)
            {
                if (tabela?.Rows == null) continue;
                foreach (var linha in tabela.Rows)
                {
                    if (linha == null || !linha.ContainsKey("codigoPlano")
                        || !TryLong(linha["codigoPlano"], out var codigo)
                        || !vistos.Add(codigo)) continue;

                    planos.Add(new PlanoReferencial
                    {
                        CodigoPlano = codigo,
                        Classificacao = Campo(linha, "classificacao"),
                        Descricao = Campo(linha, "descricao"),
                        NaturezaPlano = Campo(linha, "naturezaPlano"),
                        TipoPlano = Campo(linha, "tipoPlano"),
                        PermissaoLancamento = Campo(linha, "permissaoLancamento"),
                        PermissaoRelacionamento = Campo(linha, "permissaoRelacionamento")
                    });
                }
            }

            return planos;
        }

        /// <summary>
        /// A missing column gives null, which is different from an empty value present in the file.
        /// </summary>
        private static string Campo(IDictionary<string, object> row, string nome)
        {
            return row.TryGetValue(nome, out var valor) ? Texto(valor) : null;
        }

        private static string Texto(object valor)
        {
            // Only string values are trimmed; other types go through invariant-culture conversion
            // so numbers are not formatted with a local decimal separator.
            if (valor == null) return null;
            return valor is string s ? s.Trim() : Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        private static bool TryLong(object valor, out long resultado)
        {
            resultado = 0;
            if (valor == null) return false;
            if (valor is long lg) { resultado = lg; return true; }
            if (valor is int it) { resultado = it; return true; }
            // A decimal is truncated toward zero, so 12.9 becomes 12; any other type is converted
            // to text and parsed as a plain integer.
            if (valor is decimal dc) { resultado = (long)dc; return true; }
            return long.TryParse(Texto(valor), NumberStyles.Integer, CultureInfo.InvariantCulture, out resultado);
        }

        private static string CarregarSkill()
        {
            // The resource name must match the logical name of the embedded file exactly, or this
            // returns null and the method throws InvalidOperationException.
            using (var stream = Assembly.GetExecutingAssembly()
                       .GetManifestResourceStream(SkillResourceName))
            {
                if (stream == null)
                    throw new InvalidOperationException(
                        "Recurso da skill não encontrado: " + SkillResourceName
                        + ". Confira o EmbeddedResource no .csproj.");

                using (var reader = new StreamReader(stream, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }

        private static string MontarPergunta(string instituicao, IList<CandidatoVinculo> candidatos)
        {
            // The header source holds a single object with the institution, sent next to the
            // candidates.
            var iguais = new JArray { new JObject { ["instituicaoResponsavel"] = instituicao } };

            var sb = new StringBuilder();
            sb.AppendLine("Faça os vínculos usando exclusivamente a fonte candidatos.");
            sb.AppendLine("Todos os pares já passaram pelos bloqueios determinísticos de tipo, natureza, permissões e matriz da instituição.");
            // The model is told to omit accounts without a suitable candidate; ValidarLote also
            // drops any account that comes back with an empty plan list.
            sb.AppendLine("Faça a decisão semântica final e omita contas sem candidato adequado.");
            sb.AppendLine();
            sb.AppendLine("Fonte contas_cabecalho:");
            sb.AppendLine(JsonConvert.SerializeObject(iguais, Formatting.None));
            sb.AppendLine();
            sb.AppendLine("Fonte candidatos:");
            // The candidates are serialized in full, and this same serialization is what
            // MontarLotes measures when sizing batches.
            sb.AppendLine(JsonConvert.SerializeObject(candidatos, Formatting.None));
            return sb.ToString();
        }

        /// <summary>
        /// Schema da saída estruturada: uma lista de vínculos, cada um com a conta e os planos referenciais escolhidos.
        /// </summary>
        internal static object SchemaDeSaida()
        {
            // A strict schema with additionalProperties false and required fields makes the
            // structured output an object whose vinculos array holds integer account codes and
            // integer plan lists, which LerVinculos then reads.
            return new
            {
                type = "object",
                additionalProperties = false,
                required = new[] { "vinculos" },
                properties = new
                {
                    vinculos = new
                    {
                        type = "array",
                        items = new
                        {
                            type = "object",
                            additionalProperties = false,
                            required = new[] { "conta", "planosReferenciais" },
                            properties = new
                            {
                                conta = new { type = "integer" },
                                planosReferenciais = new { type = "array", items = new { type = "integer" } }
                            }
                        }
                    }
                }
            };
        }

        // Segunda checagem, semântica: cada par já validado é revisado pelo modelo com o prompt de auditoria.
        // Pares reprovados ou sem resposta são descartados; se a auditoria falhar, o lote inteiro é descartado.
        private async Task AuditarSemanticamenteAsync(List<VinculoContabil> vinculos,
                                                      IList<CandidatoVinculo> candidatosDoLote,
                                                      string instituicao,
                                                      VinculacaoDiagnostico diag,
                                                      CancellationToken cancellationToken)
        {
            // No links means no audit call is made.
            if (vinculos.Count == 0) return;

            // Junta o par decidido com o candidato REAL (nome da conta/descrição do plano vêm dele).
            var porConta = candidatosDoLote.GroupBy(c => c.CodigoConta)
                .ToDictionary(g => g.Key, g => g.ToDictionary(c => c.CodigoPlano, c => c));
            // After ValidarLote every kept plan is among the batch candidates, so each kept pair
            // finds its candidate here.
            var pares = new List<CandidatoVinculo>();
            foreach (var vinculo in vinculos)
            {
                if (!porConta.TryGetValue(vinculo.Conta, out var porPlano)) continue;
                foreach (var plano in vinculo.PlanosReferenciais)
                    if (porPlano.TryGetValue(plano, out var candidato)) pares.Add(candidato);
            }
            // Pairs that match no candidate are not audited, and an empty pair list skips the
            // call.
            if (pares.Count == 0) return;

            var mensagens = new List<ModelApiMessage>
            {
                ModelApiMessage.System(PromptAuditoria),
                ModelApiMessage.User(MontarPerguntaAuditoria(instituicao, pares))
            };

            Dictionary<string, bool> aprovados = null;
            Exception ultimaFalha = null;
            // The audit uses the same retry count as the batch; a parsed response, even an empty
            // one, ends the loop.
            for (var tentativa = 1; tentativa <= TentativasPorLote && aprovados == null; tentativa++)
            {
                var relogio = Stopwatch.StartNew();
                try
                {
                    var resposta = await _api
                        .CompleteStructuredAsync(mensagens, "auditoria", SchemaDeAuditoria(), cancellationToken)
                        .ConfigureAwait(false);
                    relogio.Stop();
                    // A response without avaliacoes parses to an empty dictionary, which counts as
                    // success, and then every pair fails the lookup below and is discarded.
                    aprovados = LerAuditoria(resposta);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    relogio.Stop();
                    ultimaFalha = ex;
                }
            }

            // When every attempt failed, all links of the batch are removed, and the diagnostic
            // records the last failure message.
            if (aprovados == null)
            {
                // SEGURANÇA: sem a auditoria terminada, nenhum dos pares deste lote pode seguir para o output.
                diag.LotesComFalhaNaAuditoria++;
                diag.Descartes.Add($"lote {diag.Lotes}: auditoria semântica não pôde ser concluída "
                    + $"({ultimaFalha?.Message ?? "sem detalhe"}) — "
                    + $"{vinculos.Count} vínculo(s) descartado(s) por não terem sido auditados");
                // The list is cleared in place because the caller holds the same list and adds it
                // to the output after this returns.
                vinculos.Clear();
                return;
            }

            // Iterating backwards lets RemoveAt drop links without shifting the ones not yet
            // visited.
            for (var iVinculo = vinculos.Count - 1; iVinculo >= 0; iVinculo--)
            {
                var vinculo = vinculos[iVinculo];
                // A plan stays only when the audit returned an explicit true for that exact
                // account and plan; a pair left unanswered counts as rejected.
                var mantidos = vinculo.PlanosReferenciais
                    .Where(p => aprovados.TryGetValue(ChaveAuditoria(vinculo.Conta, p), out var ok) && ok)
                    .ToList();
                var descartados = vinculo.PlanosReferenciais.Count - mantidos.Count;
                if (descartados > 0)
                {
                    diag.VinculosReprovadosNaAuditoria += descartados;
                    // Rejection notes stop once the diagnostic holds 50 messages, while the
                    // rejected count keeps growing.
                    if (diag.Descartes.Count < 50)
                        diag.Descartes.Add($"conta {vinculo.Conta}: {descartados} plano(s) reprovado(s) na auditoria semântica "
                            + "(candidato fazia sentido lexicalmente, mas não contabilmente)");
                }

                if (mantidos.Count == 0)
                    vinculos.RemoveAt(iVinculo);
                else
                    vinculo.PlanosReferenciais = mantidos;
            }
        }

        /// <summary>
        /// The key joins account and plan with a bar, for example account 1203 and plan 45 give
        /// "1203|45", the same key LerAuditoria builds from the response.
        /// </summary>
        private static string ChaveAuditoria(long conta, long plano) => conta + "|" + plano;

        private static string MontarPerguntaAuditoria(string instituicao, IList<CandidatoVinculo> pares)
        {
            // Each pair carries the account name, immediate parent, branch and plan description,
            // the fields the audit prompt asks the model to compare.
            var linhas = new JArray();
            foreach (var par in pares)
                linhas.Add(new JObject
                {
                    ["conta"] = par.CodigoConta,
                    ["nomeConta"] = par.NomeConta,
                    ["nomeContaPai"] = par.NomeContaPai,
                    ["ramoConta"] = par.RamoConta,
                    ["planoReferencial"] = par.CodigoPlano,
                    ["descricaoPlano"] = par.Descricao
                });

            var sb = new StringBuilder();
            sb.AppendLine("Instituição: " + instituicao);
            sb.AppendLine("Cada item da fonte pares é um vínculo JÁ ESCOLHIDO por outro processo. Diga se cada um faz sentido.");
            sb.AppendLine();
            sb.AppendLine("Fonte pares:");
            sb.AppendLine(JsonConvert.SerializeObject(linhas, Formatting.None));
            return sb.ToString();
        }

        /// <summary>
        /// Each evaluation must carry account, plan, a boolean verdict and a reason; only the first
        /// three are read back.
        /// </summary>
        internal static object SchemaDeAuditoria() => new
        {
            type = "object",
            additionalProperties = false,
            required = new[] { "avaliacoes" },
            properties = new
            {
                avaliacoes = new
                {
                    type = "array",
                    items = new
                    {
                        type = "object",
                        additionalProperties = false,
                        required = new[] { "conta", "planoReferencial", "valido", "motivo" },
                        properties = new
                        {
                            conta = new { type = "integer" },
                            planoReferencial = new { type = "integer" },
                            valido = new { type = "boolean" },
                            motivo = new { type = "string" }
                        }
                    }
                }
            }
        };

        private static Dictionary<string, bool> LerAuditoria(JObject resposta)
        {
            var saida = new Dictionary<string, bool>();
            // A missing or non-array avaliacoes gives an empty dictionary, which rejects every
            // pair.
            if (!(resposta["avaliacoes"] is JArray arr)) return saida;

            foreach (var item in arr)
            {
                if (!(item is JObject o)) continue;
                // Missing codes become 0, so such an entry can never match a real pair key.
                var conta = (long?)o["conta"] ?? 0L;
                var plano = (long?)o["planoReferencial"] ?? 0L;
                var valido = (bool?)o["valido"] ?? false;
                // A pair evaluated twice keeps the last verdict in the response.
                saida[ChaveAuditoria(conta, plano)] = valido;
            }
            return saida;
        }

        private static List<VinculoContabil> LerVinculos(JObject resposta)
        {
            // A response without vinculos throws, which the batch loop treats as a failed attempt
            // and retries.
            var vinculosToken = resposta["vinculos"];
            if (vinculosToken == null)
                throw new InvalidDataException("A resposta não contém a propriedade vinculos.");

            // O array pode vir como texto JSON; se nem assim for legível, tenta recuperar os pares soltos.
            var tabela = vinculosToken as JArray;
            // When vinculos arrives as a string, the string is parsed as a JSON array; if it is
            // not valid JSON, loose pairs are salvaged by regex instead.
            if (tabela == null && vinculosToken.Type == Newtonsoft.Json.Linq.JTokenType.String)
            {
                var textoTesouro = (string)vinculosToken ?? string.Empty;
                try
                {
                    tabela = JArray.Parse(textoTesouro);
                }
                catch (JsonException falhaOriginal)
                {
                    // Salvaged links skip the array path below and are validated by ValidarLote
                    // like any other.
                    var recuperados = RecuperarVinculos(textoTesouro);
                    if (recuperados.Count == 0)
                        throw new InvalidDataException(
                            "A resposta trouxe 'vinculos' como texto ilegível e nada pôde ser recuperado: "
                            + falhaOriginal.Message);
                    return recuperados;
                }
            }

            // Any other token type, such as an object or number, is rejected so the attempt is
            // retried.
            if (tabela == null)
                throw new InvalidDataException($"A propriedade 'vinculos' veio como {vinculosToken.Type} em vez de array.");

            var vinculos = new List<VinculoContabil>();
            foreach (var item in tabela)
            {
                if (!(item is JObject obj)) continue;
                var conta = (long?)obj["conta"] ?? 0L;
                // A missing plan array becomes an empty list, which ValidarLote later discards; a
                // plan element that is not an integer throws and fails the attempt.
                var planos = (obj["planosReferenciais"] as JArray)
                    ?.Select(p => (long)p).ToList() ?? new List<long>();
                vinculos.Add(new VinculoContabil { Conta = conta, PlanosReferenciais = planos });
            }
            return vinculos;
        }

        /// <summary>
        /// Matches a "conta" number followed by a "planosReferenciais" bracketed list, accepting
        /// ':', '&gt;' or '=' as separator and only in that key order.
        /// </summary>
        private static readonly Regex VinculoSolto = new Regex(
            "\"conta\"\\s*[:>=]\\s*(?<conta>\\d+)\\s*,\\s*\"planosReferenciais\"\\s*[:>=]\\s*\\[(?<planos>[^\\]]*)\\]",
            RegexOptions.Compiled);

        // Recupera pares conta/planos de um texto que não é JSON válido.
        private static List<VinculoContabil> RecuperarVinculos(string texto)
        {
            var recuperados = new List<VinculoContabil>();
            // Each match is read independently, so a broken pair elsewhere in the text does not
            // stop the others.
            foreach (Match match in VinculoSolto.Matches(texto ?? string.Empty))
            {
                if (!long.TryParse(match.Groups["conta"].Value, out var conta)) continue;
                // The bracket content is split on commas and non-numeric entries are dropped; for
                // example, `"conta": 12, "planosReferenciais": [5, 7, x]` yields account 12 with
                // plans [5, 7].
                var planos = match.Groups["planos"].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Trim())
                    .Where(p => p.Length > 0)
                    .Select(p => { long v; return long.TryParse(p, out v) ? (long?)v : null; })
                    .Where(v => v.HasValue)
                    .Select(v => v.Value)
                    .ToList();
                // A match with no numeric plan is not kept.
                if (planos.Count > 0)
                    recuperados.Add(new VinculoContabil { Conta = conta, PlanosReferenciais = planos });
            }
            return recuperados;
        }

        private static void ValidarLote(List<VinculoContabil> vinculos,
                                        IList<CandidatoVinculo> candidatosDoLote,
                                        HashSet<long> contasJaRetornadas,
                                        GrupoInstituicao grupo,
                                        VinculacaoDiagnostico diag)
        {
            // Cada plano devolvido precisa estar entre os candidatos enviados da conta e passar de novo nas regras de elegibilidade.
            var porConta = candidatosDoLote.GroupBy(c => c.CodigoConta)
                .ToDictionary(g => g.Key, g => g.ToDictionary(c => c.CodigoPlano, c => c));

            // Backward iteration lets links be removed in place without skipping the next one.
            for (var indice = vinculos.Count - 1; indice >= 0; indice--)
            {
                var vinculo = vinculos[indice];
                // An account that was not in this batch's candidates is dropped, even if it
                // belongs to another batch.
                if (!porConta.TryGetValue(vinculo.Conta, out var permitidos))
                {
                    Descartar(diag, $"conta {vinculo.Conta} não pertence ao lote enviado");
                    vinculos.RemoveAt(indice);
                    continue;
                }
                // Add returns false when the account was already accepted by an example, an
                // earlier batch, or a later entry in this response, since the list is walked from
                // the end.
                if (!contasJaRetornadas.Add(vinculo.Conta))
                {
                    Descartar(diag, $"conta {vinculo.Conta} duplicada entre lotes");
                    vinculos.RemoveAt(indice);
                    continue;
                }
                // The account is released from the shared set because it was only marked by the
                // Add above and produced no link.
                if (vinculo.PlanosReferenciais == null || vinculo.PlanosReferenciais.Count == 0)
                {
                    Descartar(diag, $"conta {vinculo.Conta} veio sem plano referencial");
                    vinculos.RemoveAt(indice);
                    contasJaRetornadas.Remove(vinculo.Conta);
                    continue;
                }

                var aceitos = new List<long>();
                // Repeated plans in the response are collapsed, so a plan is checked and accepted
                // at most once.
                foreach (var plano in vinculo.PlanosReferenciais.Distinct())
                {
                    if (!permitidos.TryGetValue(plano, out var candidato))
                    {
                        Descartar(diag, $"vínculo {vinculo.Conta}→{plano} não estava entre os candidatos enviados");
                        continue;
                    }
                    // Being among the sent candidates is not enough: the pair must pass
                    // VinculoRegras.Elegivel for the group again.
                    if (!VinculoRegras.Elegivel(grupo, candidato.Conta, candidato.Plano, out var motivo))
                    {
                        Descartar(diag, $"vínculo {vinculo.Conta}→{plano} reprovado na revalidação: {motivo}");
                        continue;
                    }
                    aceitos.Add(plano);
                }

                // When no plan survives, the account is removed and released from the shared set.
                if (aceitos.Count == 0)
                {
                    vinculos.RemoveAt(indice);
                    contasJaRetornadas.Remove(vinculo.Conta);
                }
                else
                {
                    // The accepted plans are widened with equivalent descriptions and replace the
                    // response list, which the audit then reviews.
                    vinculo.PlanosReferenciais = CompletarDescricoesEquivalentes(aceitos, permitidos, grupo, vinculo.Conta, diag);
                }
            }
        }

        // Acrescenta os candidatos elegíveis da conta cuja descrição normalizada é idêntica à de um plano escolhido.
        private static List<long> CompletarDescricoesEquivalentes(List<long> escolhidos,
                                                                  IDictionary<long, CandidatoVinculo> permitidos,
                                                                  GrupoInstituicao grupo,
                                                                  long codigoConta,
                                                                  VinculacaoDiagnostico diag)
        {
            // The chosen plans are kept in their original order here and all come first before
            // sorting at the end.
            var resultado = new List<long>(escolhidos);
            var incluidos = new HashSet<long>(escolhidos);
            // Descriptions of the chosen plans, normalized by VinculoRegras.Normalizar and
            // compared ordinally; blank results are ignored.
            var descricoes = new HashSet<string>(
                escolhidos.Where(permitidos.ContainsKey)
                          .Select(p => VinculoRegras.Normalizar(permitidos[p].Descricao))
                          .Where(d => !string.IsNullOrEmpty(d)),
                StringComparer.Ordinal);
            // Without a usable description nothing can be matched, and the chosen list is returned
            // unsorted.
            if (descricoes.Count == 0) return resultado;

            // Only this account's candidates from the batch are considered, so added plans are
            // always plans already sent to the model.
            foreach (var par in permitidos)
            {
                if (incluidos.Contains(par.Key)) continue;
                var candidato = par.Value;
                // A same-description plan is added only if it is also eligible; for example,
                // choosing 101 "Impostos a recolher" also adds eligible candidate 205 with the
                // same normalized description, giving [101, 205].
                if (descricoes.Contains(VinculoRegras.Normalizar(candidato.Descricao))
                    && VinculoRegras.Elegivel(grupo, candidato.Conta, candidato.Plano, out _))
                {
                    resultado.Add(par.Key);
                    incluidos.Add(par.Key);
                }
            }

            if (resultado.Count > escolhidos.Count && diag != null && diag.Descartes.Count < 50)
                diag.Descartes.Add($"conta {codigoConta}: {resultado.Count - escolhidos.Count} plano(s) de descrição idêntica "
                    + $"acrescentado(s) ao(s) {escolhidos.Count} escolhido(s) pelo modelo");

            // Sorting happens only when at least one description was usable, so the returned order
            // depends on which path ran.
            resultado.Sort();
            return resultado;
        }

        private static void Descartar(VinculacaoDiagnostico diag, string motivo)
        {
            // The cap of 50 messages keeps the diagnostic bounded; further causes are not
            // recorded.
            if (diag != null && diag.Descartes.Count < 50) diag.Descartes.Add(motivo);
        }

        private static string SerializarResultado(ResultadoVinculacao resultado)
        {
            // A null list is serialized as an empty array, not as null.
            if (resultado.Vinculos == null) resultado.Vinculos = new List<VinculoContabil>();
            // Ordering by account makes the output independent of batch order and of the order of
            // example links.
            resultado.Vinculos = resultado.Vinculos.OrderBy(v => v.Conta).ToList();
            return JsonConvert.SerializeObject(resultado, Formatting.None);
        }

        private static string ArquivoObrigatorio(string path, string rotulo)
        {
            if (string.IsNullOrWhiteSpace(path))
                throw new ArgumentException($"Caminho do TOON de {rotulo} é obrigatório.", nameof(path));
            // Trimming before GetFullPath keeps surrounding spaces in a pasted path from breaking
            // the lookup; a relative path resolves against the current directory.
            var caminho = Path.GetFullPath(path.Trim());
            if (!File.Exists(caminho))
                throw new FileNotFoundException($"TOON de {rotulo} não encontrado.", caminho);
            return caminho;
        }

        public void Dispose()
        {
            // Repeated Dispose calls do nothing after the first.
            if (_disposed) return;
            _disposed = true;
            // Only a self-created client is disposed, and any exception from its Dispose is
            // swallowed.
            if (_apiPropria)
            {
                try { _api.Dispose(); } catch { }
            }
        }
    }
}
