/*
 * Splits a month's Simples Nacional amount for one activity into per-tax values (IRPJ, CSLL, PIS,
 * COFINS, INSS, IPI, ICMS, ISS, IBS, CBS), held in the shared Reparticao object. Calcular
 * validates the input and builds a ConfiguracaoCalculo from RBT12 and RBA with band lookups and
 * effective rates. It then runs the federal part and the state part, each either plain or, above
 * its threshold, splitting the revenue into an excess share and a normal share with different
 * rates. Special zeroing rules follow, the result is pushed to CalculoSimples' calculation memory,
 * and ValorSimplesNacionalARecolher is set to the rounded sum.
 */
using System;

namespace Renrator.Escrita.Tax.Planning
{
    /// <summary>
    /// Holds the inputs of one activity (anexo, seção, tabela, RBT12, RBA, RPA) and the resulting
    /// repartition. CalculoSimples must be set before any method runs, because every band lookup,
    /// the year switch and all memory entries go through it.
    /// </summary>
    class ReparticaoTributos
    {
        #region propriedades

        /// <summary>
        /// Classe responsável por efetuar o cálculo de tributos
        /// </summary>
        public CalculoSimplesNacional CalculoSimples { get; set; }

        /// <summary>
        /// Tipo de anexo
        /// "" - tipo principal
        /// "I" - tipo customizado dos anexos IV e V
        /// </summary>
        public string TipoAnexo { get; set; }
        /// <summary>
        /// Código do anexo correspondente
        /// </summary>
        public long AnexoId { get; set; }

        /// <summary>
        /// Código da seção correspondente
        /// </summary>
        public long SecaoId { get; set; }

        /// <summary>
        /// Código da tabela correspondente ao anexo e seção.
        /// Normalmente a numeração é seguida 1 ou 2, exceto, Atividade Imobiliária que pode ser 1 ou 6
        /// </summary>
        public long TabelaId { get; set; }

        /// <summary>
        /// Indica se o ICMS e ISS foi calculado separadamente do simples nacional, 
        /// desta forma, as alíquotas não podem ser consideradas para compensar estas alíquotas
        /// </summary>
        public bool CalculaICMSeISSDestacado { get; set; }

        /// <summary>
        /// Classe que armazena a repartição dos impostos
        /// </summary>
        public ValoresReparticao Reparticao { get; private set; }

        /// <summary>
        /// Valor do simples nacional apurado no mês
        /// </summary>
        public decimal ValorSimplesNacionalARecolher { get; set; }

        /// <summary>
        /// Receita bruta acumulada dos últimos 12 meses
        /// </summary>
        public decimal RBT12 { get; set; }

        /// <summary>
        /// Receita Bruta Anual de todas as atividades da empresa
        /// </summary>
        public decimal RBA { get; set; }

        /// <summary>
        /// Receita Bruta Anual desta atividade que esta sendo calculada
        /// </summary>
        public decimal RPA { get; set; }

        #endregion propriedades

        #region construtor

        /// <summary>
        /// Zeroes the ids and revenues and creates the single ValoresReparticao instance that every
        /// later Calcular overwrites. TipoAnexo stays null and CalculoSimples stays null, so
        /// Calcular throws until the caller assigns CalculoSimples. CalculaICMSeISSDestacado
        /// defaults to false.
        /// </summary>
        public ReparticaoTributos()
        {
            AnexoId = 0;
            SecaoId = 0;
            TabelaId = 0;
            // Reparticao has a private setter, so this instance lives as long as the object, and
            // callers that keep a reference to it see each new result.
            Reparticao = new ValoresReparticao();
            RBT12 = 0;
            RBA = 0;
            RPA = 0;
        }

        #endregion construtor

        #region Métodos - Memória de cálculo

        /// <summary>
        /// Appends a memory entry with the bounds of the band that RBT12 falls in. The internal and
        /// external bounds get the same values. It does not check CalculoSimples, so it throws if
        /// that is still null.
        /// </summary>
        public void adicionarFaixaEnquadramentoMemoriaCalculo(int mes)
        {
            // The configuration is rebuilt from the current RBT12 and RBA, so the band recorded
            // matches what Calcular would use only if those properties are unchanged between the
            // calls.
            ConfiguracaoCalculo config = ObterConfiguracaoCalculo();
            // The entry stores mes + 1, so a caller's 0 becomes 1 here, while Calcular passes mes
            // unchanged to adicionarDadosAnexoReparticao.
            MemoriaCalculo memoriaCalculo = new MemoriaCalculo
            {
                CodigoImposto = CalculoSimples.Imposto.CodigoImposto,
                Mes = mes + 1,
                InicioFaixaInterno = config.Faixa.ValorInicial,
                FimFaixaInterno = config.Faixa.ValorFinal,
                InicioFaixaExterno = config.Faixa.ValorInicial,
                FimFaixaExterno = config.Faixa.ValorFinal,
                Tipo = "D",
                TipoSaldo = "faixa_enquadramento"
            };
            CalculoSimples.MemoriaCalculoCollection.Add(memoriaCalculo);
        }

        /// <summary>
        /// Appends the anexo summary entry with the effective rate and
        /// ValorSimplesNacionalARecolher. That value is only set by CalcularValorTotal, so calling
        /// this before Calcular records the previous result, or 0 on a fresh object.
        /// </summary>
        public void adicionarDadosAnexoMemoriaCalculo(int mes, decimal receitaTributada)
        {
            ConfiguracaoCalculo config = ObterConfiguracaoCalculo();
            MemoriaCalculo memoriaCalculo = new MemoriaCalculo
            {
                CodigoImposto = CalculoSimples.Imposto.CodigoImposto,
                Mes = mes + 1,
                BaseCalculo = receitaTributada,
                Aliquota = config.AliquotaEfetiva,
                Valor = ValorSimplesNacionalARecolher,
                Tipo = "debito_saida",
                TipoSaldo = "dados_anexo",
                Anexo = AnexoId,
                Secao = SecaoId,
                Tabela = TabelaId,
                TipoAnexo = TipoAnexo
            };
            CalculoSimples.MemoriaCalculoCollection.Add(memoriaCalculo);
        }

        #endregion Métodos - Memória de cálculo

        #region Métodos - Cálculo principal

        /// <summary>
        /// Método principal de cálculo com melhorias de logica e robustez
        /// </summary>
        public void Calcular(decimal receitaTributada, bool calcularCBSeIBSRegimeRegular, int mes)
        {
            // Validation runs before any state changes, so a rejected call leaves Reparticao and
            // the memory collection as they were.
            ValidarDados(receitaTributada);

            // Built once and shared by both branches, so the federal and state parts always see
            // the same bands and flags.
            var config = ObterConfiguracaoCalculo();

            // Every path through both branches reassigns all ten tax fields before any
            // redistribution adds to them, so values from a previous call never carry over.
            if (config.ExcedeuSublimiteFederal)
            {
                AplicarCalculoComExcessoFederal(receitaTributada, config, mes);
            }
            else
            {
                // Only the federal percentages are computed here. The state part builds its own
                // set below.
                var percentuais = CalcularPercentuaisFederal(config);
                CalcularReparticaoFederal(receitaTributada, percentuais, mes);
            }

            // The federal fields must already be assigned at this point. The ISS redistribution
            // below and the one inside the excess path add onto them with +=, and a federal
            // assignment run afterwards would wipe those additions.
            if (config.ExcedeuSublimiteEstadual)
            {
                AplicarCalculoComExcessoEstadual(receitaTributada, config, mes);
            }
            else
            {
                var percentuais = CalcularPercentuaisEstadual(config);
                CalcularReparticaoEstadual(receitaTributada, percentuais, mes);
                // Uses the same receitaTributada as the base. The redistribution percentages come
                // from the state PercentuaisReparticao set.
                AplicarRedistribuicaoISS(receitaTributada, percentuais.RedistribuicaoISS);
            }

            // Runs after all additions so the zeroing is final. Because it runs before the memory
            // update and the total, zeroed taxes reach neither.
            AplicarRegrasEspeciais(calcularCBSeIBSRegimeRegular);
            // Passes the final Reparticao, including redistribution and zeroing, which the per-tax
            // entries made earlier do not reflect.
            CalculoSimples.atualizarImpostoReparticaoMemoriaCalculo(Reparticao, mes, AnexoId, SecaoId, TabelaId);
            // Must be the last step, because it sums the fields as they stand after every
            // adjustment.
            CalcularValorTotal();
        }

        /// <summary>
        /// Zero revenue passes. It yields all-zero taxes and no per-tax memory entries, since those
        /// are written only for positive amounts.
        /// </summary>
        private void ValidarDados(decimal receitaTributada)
        {
            if (receitaTributada < 0)
                throw new ArgumentException("Receita tributada não pode ser negativa");

            if (CalculoSimples == null)
                throw new InvalidOperationException("CalculoSimples não pode ser null");
        }

        /// <summary>
        /// Derives everything one calculation needs from RBT12 and RBA. The sublimit flags depend
        /// only on RBA, while the bands and rates depend on RBT12. Example: RBT12 = 4,000,000 looks
        /// up the federal band with 4,000,000, but the state effective rate is computed with the
        /// capped 3,600,000.
        /// </summary>
        private ConfiguracaoCalculo ObterConfiguracaoCalculo()
        {
            var faixaTributacao = GetFaixaTributacao(RBT12);
            // Fifth state band by id, paired with a rate computed on the full RBT12.
            // ObterPercentuaisExcessoEstadual uses it as the normal-share rate when the federal
            // band is 6.
            var faixaTributacao5aEstadual = GetFaixaTributacaoEstadualId(5);
            var faixaTributacaoEstadual = GetFaixaTributacaoEstadual(RBT12);

            var aliquotaEfetiva = CalculaAliquotaEfetiva(faixaTributacao, RBT12);
            var aliquotaEfetiva5aEstadual = CalculaAliquotaEfetivaQuintaFaixaRBT12(faixaTributacao5aEstadual, RBT12);
            // The cap applies only to the state effective rate. The state band on the line above
            // was looked up with the uncapped RBT12, which GetCodigosFaixaTributacaoEstadual caps
            // only when TipoAnexo is "I".
            var receitaRBT12 = RBT12;
            if (RBT12 > 3_600_000)
            {
                receitaRBT12 = Convert.ToDecimal(3_600_000);
            }
            var aliquotaEfetivaEstadual = CalculaAliquotaEfetiva(faixaTributacaoEstadual, receitaRBT12);

            // Flag examples: RBA = 4,000,000 sets ExcedeuSublimiteEstadual only. RBA = 5,000,000
            // sets both. ExcedeuSublimiteEstadual20porc is true above 4,800,000 × 0.9 = 4,320,000.
            return new ConfiguracaoCalculo
            {
                Faixa = faixaTributacao,
                FaixaEstadual = faixaTributacaoEstadual,
                AliquotaEfetiva = aliquotaEfetiva,
                AliquotaEfetivaQuintaFaixaRBT12 = aliquotaEfetiva5aEstadual,
                AliquotaEfetivaEstadual = aliquotaEfetivaEstadual,
                ExcedeuSublimiteEstadual = RBA > 3_600_000,
                ExcedeuSublimiteFederal = RBA > 4_800_000,
                ExcedeuSublimiteEstadual20porc = RBA > (Convert.ToDecimal(4_800_000) * Convert.ToDecimal(0.9))
            };
        }

        /// <summary>
        /// Runs the full Calcular of PercentuaisReparticao, both federal and state. The excess
        /// paths use it for the normal-share rates and for the percentages written to memory.
        /// </summary>
        private PercentuaisReparticao CalcularPercentuais(ConfiguracaoCalculo config)
        {
            var percentuais = CriarPercentualReparticao(config);
            percentuais.Calcular();
            return percentuais;
        }

        /// <summary>
        /// CalcularPercentuaisFederal and CalcularPercentuaisEstadual differ from
        /// CalcularPercentuais only in which part of PercentuaisReparticao they ask it to compute.
        /// </summary>
        private PercentuaisReparticao CalcularPercentuaisFederal(ConfiguracaoCalculo config)
        {
            var percentuais = CriarPercentualReparticao(config);
            percentuais.CalcularFederal();
            return percentuais;
        }

        private PercentuaisReparticao CalcularPercentuaisEstadual(ConfiguracaoCalculo config)
        {
            var percentuais = CriarPercentualReparticao(config);
            percentuais.CalcularEstadual();
            return percentuais;
        }

        /// <summary>
        /// Applies each federal percentage to the whole receitaTributada. Example: revenue 10,000
        /// with IRPJ at 5.5 gives 550. Memory entries are written only for positive amounts, so a
        /// tax with a 0 percentage leaves no trace.
        /// </summary>
        private void CalcularReparticaoFederal(decimal receitaTributada, PercentuaisReparticao percentuais, int mes)
        {
            Reparticao.IRPJ = CalcularTributo(receitaTributada, percentuais.Percentuais.IRPJ);
            Reparticao.CSLL = CalcularTributo(receitaTributada, percentuais.Percentuais.CSLL);
            Reparticao.PIS = CalcularTributo(receitaTributada, percentuais.Percentuais.PIS);
            Reparticao.COFINS = CalcularTributo(receitaTributada, percentuais.Percentuais.COFINS);
            Reparticao.INSS = CalcularTributo(receitaTributada, percentuais.Percentuais.INSS);
            Reparticao.IPI = CalcularTributo(receitaTributada, percentuais.Percentuais.IPI);
            Reparticao.CBS = CalcularTributo(receitaTributada, percentuais.Percentuais.CBS);

            if (Reparticao.IRPJ > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("IRPJ", mes, receitaTributada, percentuais.Percentuais.IRPJ, Reparticao.IRPJ, AnexoId, SecaoId, TabelaId);
            if (Reparticao.CSLL > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("CSLL", mes, receitaTributada, percentuais.Percentuais.CSLL, Reparticao.CSLL, AnexoId, SecaoId, TabelaId);
            if (Reparticao.PIS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("PIS", mes, receitaTributada, percentuais.Percentuais.PIS, Reparticao.PIS, AnexoId, SecaoId, TabelaId);
            if (Reparticao.COFINS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("COFINS", mes, receitaTributada, percentuais.Percentuais.COFINS, Reparticao.COFINS, AnexoId, SecaoId, TabelaId);
            if (Reparticao.INSS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("INSS", mes, receitaTributada, percentuais.Percentuais.INSS, Reparticao.INSS, AnexoId, SecaoId, TabelaId);
            if (Reparticao.IPI > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("IPI", mes, receitaTributada, percentuais.Percentuais.IPI, Reparticao.IPI, AnexoId, SecaoId, TabelaId);
            if (Reparticao.CBS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("CBS", mes, receitaTributada, percentuais.Percentuais.CBS, Reparticao.CBS, AnexoId, SecaoId, TabelaId);
        }

        /// <summary>
        /// Same scheme as the federal part for ICMS, ISS and IBS. These values can still be zeroed
        /// later by AplicarRegrasEspeciais.
        /// </summary>
        private void CalcularReparticaoEstadual(decimal receitaTributada, PercentuaisReparticao percentuais, int mes)
        {
            Reparticao.ICMS = CalcularTributo(receitaTributada, percentuais.Percentuais.ICMS);
            Reparticao.ISS = CalcularTributo(receitaTributada, percentuais.Percentuais.ISS);
            Reparticao.IBS = CalcularTributo(receitaTributada, percentuais.Percentuais.IBS);

            if (Reparticao.ICMS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("ICMS", mes, receitaTributada, percentuais.Percentuais.ICMS, Reparticao.ICMS, AnexoId, SecaoId, TabelaId);
            if (Reparticao.ISS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("ISS", mes, receitaTributada, percentuais.Percentuais.ISS, Reparticao.ISS, AnexoId, SecaoId, TabelaId);
            if (Reparticao.IBS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("IBS", mes, receitaTributada, percentuais.Percentuais.IBS, Reparticao.IBS, AnexoId, SecaoId, TabelaId);
        }

        /// <summary>
        /// Adds shares of the ISS redistribution onto the federal taxes, using the same revenue.
        /// Only positive percentages contribute, and it writes no memory entries of its own; the
        /// adjusted totals reach the memory through the update call in Calcular.
        /// </summary>
        private void AplicarRedistribuicaoISS(decimal receitaTributada, PercentuaisReparticaoValores redistribuicao)
        {
            if (redistribuicao.IRPJ > 0)
                Reparticao.IRPJ += CalcularTributo(receitaTributada, redistribuicao.IRPJ);
            if (redistribuicao.CSLL > 0)
                Reparticao.CSLL += CalcularTributo(receitaTributada, redistribuicao.CSLL);
            if (redistribuicao.PIS > 0)
                Reparticao.PIS += CalcularTributo(receitaTributada, redistribuicao.PIS);
            if (redistribuicao.COFINS > 0)
                Reparticao.COFINS += CalcularTributo(receitaTributada, redistribuicao.COFINS);
            if (redistribuicao.INSS > 0)
                Reparticao.INSS += CalcularTributo(receitaTributada, redistribuicao.INSS);
            if (redistribuicao.IPI > 0)
                Reparticao.IPI += CalcularTributo(receitaTributada, redistribuicao.IPI);
            if (redistribuicao.CBS > 0)
                Reparticao.CBS += CalcularTributo(receitaTributada, redistribuicao.CBS);
        }

        /// <summary>
        /// Splits receitaTributada against the 4,800,000 threshold and taxes the two shares at
        /// different federal rates.
        /// </summary>
        private void AplicarCalculoComExcessoFederal(decimal receitaTributada, ConfiguracaoCalculo config, int mes)
        {
            var receitasLimite = CalcularReceitasLimite(4_800_000, receitaTributada);

            if (config.ExcedeuSublimiteFederal)
            {
                ProcessarExcessoFederal(config, receitasLimite.receitaExcedeu, receitasLimite.receitaNaoExcedeu, mes);
            }
        }

        /// <summary>
        /// Same as the federal version but against the 3,600,000 threshold, feeding
        /// ProcessarExcessoEstadual.
        /// </summary>
        private void AplicarCalculoComExcessoEstadual(decimal receitaTributada, ConfiguracaoCalculo config, int mes)
        {
            var receitasLimite = CalcularReceitasLimite(3_600_000, receitaTributada);

            if (config.ExcedeuSublimiteEstadual)
            {
                ProcessarExcessoEstadual(config, receitasLimite.receitaExcedeu, receitasLimite.receitaNaoExcedeu, mes);
            }
        }

        /// <summary>
        /// Taxes the excess share with the excess-band state percentages and the normal share with
        /// the normal ones, then adds the matching ISS redistribution onto the federal fields. The
        /// memory entries carry the combined revenue and the normal-band percentage next to the
        /// blended value.
        /// </summary>
        private void ProcessarExcessoEstadual(ConfiguracaoCalculo config, decimal receitaExcedeu, decimal receitaNaoExcedeu, int mes)
        {
            // Picks the four percentage sets from the federal band number. Only ICMS, IBS and ISS
            // are copied into the first two sets.
            var (percExcedeu, percNaoExcedeu, redistExcedeu, redistNaoExcedeu) = ObterPercentuaisExcessoEstadual(config);

            decimal receitaTotal = receitaExcedeu + receitaNaoExcedeu;
            // This full set is used only to supply the percentages written to memory below.
            var percentuais = CalcularPercentuais(config);

            // Aplicar alíquotas estaduais no excesso
            Reparticao.ICMS = CalcularTributoComExcesso(receitaExcedeu, receitaNaoExcedeu, percExcedeu.ICMS, percNaoExcedeu.ICMS);
            Reparticao.IBS = CalcularTributoComExcesso(receitaExcedeu, receitaNaoExcedeu, percExcedeu.IBS, percNaoExcedeu.IBS);
            Reparticao.ISS = CalcularTributoComExcesso(receitaExcedeu, receitaNaoExcedeu, percExcedeu.ISS, percNaoExcedeu.ISS);
            if (Reparticao.ICMS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("ICMS", mes, receitaTotal, percentuais.Percentuais.ICMS, Reparticao.ICMS, AnexoId, SecaoId, TabelaId);
            if (Reparticao.ISS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("ISS", mes, receitaTotal, percentuais.Percentuais.ISS, Reparticao.ISS, AnexoId, SecaoId, TabelaId);
            if (Reparticao.IBS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("IBS", mes, receitaTotal, percentuais.Percentuais.IBS, Reparticao.IBS, AnexoId, SecaoId, TabelaId);

            // Must run after ProcessarExcessoFederal or CalcularReparticaoFederal, because it adds
            // onto the federal fields they assign.
            AplicarRedistribuicaoComExcesso(receitaExcedeu, receitaNaoExcedeu, redistExcedeu, redistNaoExcedeu);
        }

        /// <summary>
        /// The excess share is taxed at the effective rate at the end of band 6, and the normal
        /// share at the rates of the band RBT12 falls in. Example: excess 20,000 at 1.2% IRPJ plus
        /// normal 80,000 at 0.9% gives 240 + 720 = 960.
        /// </summary>
        private void ProcessarExcessoFederal(ConfiguracaoCalculo config, decimal receitaExcedeu, decimal receitaNaoExcedeu, int mes)
        {
            // Para federal, usar alíquota da faixa máxima (6)
            var faixaExcedente = GetFaixaTributacaoId(6);
            // Computed from the band's ValorFinal, not from RBT12, so the excess rate does not
            // depend on the company's revenue.
            var aliquotaFaixaExcedente = CalculaAliquotaEfetivaRBMaximaFaixa(faixaExcedente);

            // This overload looks up the state band from RBT12 itself, but only the federal part
            // is computed, so that lookup does not affect the excess rates.
            var percentuaisExcedente = CriarPercentualReparticao(faixaExcedente, aliquotaFaixaExcedente);
            percentuaisExcedente.CalcularFederal();

            var percentuaisNormais = CalcularPercentuais(config);

            // The memory entries below record this total revenue with the normal-band percentage,
            // while the value blends both rates.
            decimal receitaTotal = receitaExcedeu + receitaNaoExcedeu;
            // Aplicar impostos federais
            Reparticao.IRPJ = CalcularTributoComExcesso(receitaExcedeu, receitaNaoExcedeu,
                percentuaisExcedente.Percentuais.IRPJ, percentuaisNormais.Percentuais.IRPJ);
            Reparticao.CSLL = CalcularTributoComExcesso(receitaExcedeu, receitaNaoExcedeu,
                percentuaisExcedente.Percentuais.CSLL, percentuaisNormais.Percentuais.CSLL);
            Reparticao.PIS = CalcularTributoComExcesso(receitaExcedeu, receitaNaoExcedeu,
                percentuaisExcedente.Percentuais.PIS, percentuaisNormais.Percentuais.PIS);
            Reparticao.COFINS = CalcularTributoComExcesso(receitaExcedeu, receitaNaoExcedeu,
                percentuaisExcedente.Percentuais.COFINS, percentuaisNormais.Percentuais.COFINS);
            Reparticao.INSS = CalcularTributoComExcesso(receitaExcedeu, receitaNaoExcedeu,
                percentuaisExcedente.Percentuais.INSS, percentuaisNormais.Percentuais.INSS);
            Reparticao.IPI = CalcularTributoComExcesso(receitaExcedeu, receitaNaoExcedeu,
                percentuaisExcedente.Percentuais.IPI, percentuaisNormais.Percentuais.IPI);
            Reparticao.CBS = CalcularTributoComExcesso(receitaExcedeu, receitaNaoExcedeu,
                percentuaisExcedente.Percentuais.CBS, percentuaisNormais.Percentuais.CBS);

            if (Reparticao.IRPJ > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("IRPJ", mes, receitaTotal, percentuaisNormais.Percentuais.IRPJ, Reparticao.IRPJ, AnexoId, SecaoId, TabelaId);
            if (Reparticao.CSLL > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("CSLL", mes, receitaTotal, percentuaisNormais.Percentuais.CSLL, Reparticao.CSLL, AnexoId, SecaoId, TabelaId);
            if (Reparticao.PIS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("PIS", mes, receitaTotal, percentuaisNormais.Percentuais.PIS, Reparticao.PIS, AnexoId, SecaoId, TabelaId);
            if (Reparticao.COFINS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("COFINS", mes, receitaTotal, percentuaisNormais.Percentuais.COFINS, Reparticao.COFINS, AnexoId, SecaoId, TabelaId);
            if (Reparticao.INSS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("INSS", mes, receitaTotal, percentuaisNormais.Percentuais.INSS, Reparticao.INSS, AnexoId, SecaoId, TabelaId);
            if (Reparticao.IPI > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("IPI", mes, receitaTotal, percentuaisNormais.Percentuais.IPI, Reparticao.IPI, AnexoId, SecaoId, TabelaId);
            if (Reparticao.CBS > 0)
                CalculoSimples.adicionarDadosAnexoReparticao("CBS", mes, receitaTotal, percentuaisNormais.Percentuais.CBS, Reparticao.CBS, AnexoId, SecaoId, TabelaId);
        }

        /// <summary>
        /// Returns the excess and normal state percentages plus the matching ISS redistribution
        /// sets. Bands 1 to 5 and band 6 build them differently. Any other FaixaId returns four
        /// empty sets, so the state taxes come out as their default values and nothing is
        /// redistributed.
        /// </summary>
        private (PercentuaisReparticaoValores excedeu, PercentuaisReparticaoValores naoExcedeu, PercentuaisReparticaoValores redistExcedeu, PercentuaisReparticaoValores redistNaoExcedeu) ObterPercentuaisExcessoEstadual(ConfiguracaoCalculo config)
        {
            if (config.Faixa.FaixaId <= 5) // Faixas 1 a 5
            {
                // Excess share: the state band with the effective rate capped at 3,600,000, after
                // DistribuiExcedenteAliquotaISS has adjusted its ISS split.
                var percentuaisExcedente = CriarPercentualReparticao(config.FaixaEstadual, config.AliquotaEfetivaEstadual);
                percentuaisExcedente.CalcularEstadual();
                percentuaisExcedente.DistribuiExcedenteAliquotaISS();

                // Normal share: the regular full calculation from the configuration. No
                // DistribuiExcedenteAliquotaISS call is made on it in this branch.
                var percentuaisNormais = CalcularPercentuais(config);

                return (
                    excedeu: new PercentuaisReparticaoValores
                    {
                        ICMS = percentuaisExcedente.Percentuais.ICMS,
                        IBS = percentuaisExcedente.Percentuais.IBS,
                        ISS = percentuaisExcedente.Percentuais.ISS
                    },
                    naoExcedeu: new PercentuaisReparticaoValores
                    {
                        ICMS = percentuaisNormais.Percentuais.ICMS,
                        IBS = percentuaisNormais.Percentuais.IBS,
                        ISS = percentuaisNormais.Percentuais.ISS,
                    },
                    redistExcedeu: percentuaisExcedente.RedistribuicaoISS,
                    redistNaoExcedeu: percentuaisNormais.RedistribuicaoISS
                );
            }
            else if (config.Faixa.FaixaId == 6)
            {
                // In band 6 the excess set recomputes its state band and rate from RBT12 capped at
                // 3,600,000 inside CriarPercentualReparticaoEstadualRBMaxima. The faixa and rate
                // passed here fill Faixa and AliquotaEfetiva.
                var percentuaisExcedente = CriarPercentualReparticaoEstadualRBMaxima(config.FaixaEstadual, config.AliquotaEfetivaEstadual);
                percentuaisExcedente.CalcularEstadual();
                percentuaisExcedente.DistribuiExcedenteAliquotaISS();

                // Normal share in band 6 uses the fifth-band effective rate computed on the full
                // RBT12 instead of the configuration's main rate.
                var percentuaisNormais = CriarPercentualReparticao(config.FaixaEstadual, config.AliquotaEfetivaQuintaFaixaRBT12);
                percentuaisNormais.CalcularEstadual();
                percentuaisNormais.DistribuiExcedenteAliquotaISS();


                return (
                    excedeu: new PercentuaisReparticaoValores
                    {
                        ICMS = percentuaisExcedente.Percentuais.ICMS,
                        IBS = percentuaisExcedente.Percentuais.IBS,
                        ISS = percentuaisExcedente.Percentuais.ISS
                    },
                    naoExcedeu: new PercentuaisReparticaoValores
                    {
                        ICMS = percentuaisNormais.Percentuais.ICMS,
                        IBS = percentuaisNormais.Percentuais.IBS,
                        ISS = percentuaisNormais.Percentuais.ISS,
                    },
                    redistExcedeu: percentuaisExcedente.RedistribuicaoISS,
                    redistNaoExcedeu: percentuaisNormais.RedistribuicaoISS
                );
            }
            return (new PercentuaisReparticaoValores(), new PercentuaisReparticaoValores(), new PercentuaisReparticaoValores(), new PercentuaisReparticaoValores());
        }

        /// <summary>
        /// Each redistribution set is applied to its own revenue share. Example: 20,000 excess with
        /// a 0.5 IRPJ share adds 100, and 80,000 normal with 0.3 adds 240. Only positive
        /// percentages are used.
        /// </summary>
        private void AplicarRedistribuicaoComExcesso(decimal receitaExcedeu, decimal receitaNaoExcedeu,
            PercentuaisReparticaoValores redistExcedeu, PercentuaisReparticaoValores redistNaoExcedeu)
        {
            if (redistExcedeu.IRPJ > 0)
                Reparticao.IRPJ += CalcularTributo(receitaExcedeu, redistExcedeu.IRPJ);
            if (redistExcedeu.CSLL > 0)
                Reparticao.CSLL += CalcularTributo(receitaExcedeu, redistExcedeu.CSLL);
            if (redistExcedeu.PIS > 0)
                Reparticao.PIS += CalcularTributo(receitaExcedeu, redistExcedeu.PIS);
            if (redistExcedeu.COFINS > 0)
                Reparticao.COFINS += CalcularTributo(receitaExcedeu, redistExcedeu.COFINS);
            if (redistExcedeu.INSS > 0)
                Reparticao.INSS += CalcularTributo(receitaExcedeu, redistExcedeu.INSS);
            if (redistExcedeu.IPI > 0)
                Reparticao.IPI += CalcularTributo(receitaExcedeu, redistExcedeu.IPI);
            if (redistExcedeu.CBS > 0)
                Reparticao.CBS += CalcularTributo(receitaExcedeu, redistExcedeu.CBS);

            if (redistNaoExcedeu.IRPJ > 0)
                Reparticao.IRPJ += CalcularTributo(receitaNaoExcedeu, redistNaoExcedeu.IRPJ);
            if (redistNaoExcedeu.CSLL > 0)
                Reparticao.CSLL += CalcularTributo(receitaNaoExcedeu, redistNaoExcedeu.CSLL);
            if (redistNaoExcedeu.PIS > 0)
                Reparticao.PIS += CalcularTributo(receitaNaoExcedeu, redistNaoExcedeu.PIS);
            if (redistNaoExcedeu.COFINS > 0)
                Reparticao.COFINS += CalcularTributo(receitaNaoExcedeu, redistNaoExcedeu.COFINS);
            if (redistNaoExcedeu.INSS > 0)
                Reparticao.INSS += CalcularTributo(receitaNaoExcedeu, redistNaoExcedeu.INSS);
            if (redistNaoExcedeu.IPI > 0)
                Reparticao.IPI += CalcularTributo(receitaNaoExcedeu, redistNaoExcedeu.IPI);
            if (redistNaoExcedeu.CBS > 0)
                Reparticao.CBS += CalcularTributo(receitaNaoExcedeu, redistNaoExcedeu.CBS);
        }

        /// <summary>
        /// IBS is cleared by either rule, CBS only by the regular-regime flag, and ICMS and ISS
        /// only when they are highlighted separately.
        /// </summary>
        private void AplicarRegrasEspeciais(bool calcularCBSeIBSRegimeRegular)
        {
            // Zerar ICMS/ISS se calculado separadamente
            if (CalculaICMSeISSDestacado)
            {
                Reparticao.ICMS = 0;
                Reparticao.ISS = 0;
                Reparticao.IBS = 0;
            }

            // Zerar IBS/CBS se regime regular
            if (calcularCBSeIBSRegimeRegular)
            {
                Reparticao.CBS = 0;
                Reparticao.IBS = 0;
            }
        }

        /// <summary>
        /// Each tax is rounded to two places before summing, so the total can differ from rounding
        /// the sum. Example: two taxes of 10.005 each round to 10.00 under the default to-even
        /// rule, giving 20.00 rather than 20.01.
        /// </summary>
        private void CalcularValorTotal()
        {
            ValorSimplesNacionalARecolher =
                Math.Round(Reparticao.IRPJ, 2) +
                Math.Round(Reparticao.CSLL, 2) +
                Math.Round(Reparticao.PIS, 2) +
                Math.Round(Reparticao.COFINS, 2) +
                Math.Round(Reparticao.INSS, 2) +
                Math.Round(Reparticao.IPI, 2) +
                Math.Round(Reparticao.ICMS, 2) +
                Math.Round(Reparticao.ISS, 2) +
                Math.Round(Reparticao.IBS, 2) +
                Math.Round(Reparticao.CBS, 2);
        }

        /// <summary>
        /// Differs from CriarPercentualReparticao(Faixa, decimal) only in capping RBT12 at
        /// 3,600,000 before looking up the state band and computing its rate. Example: RBT12 =
        /// 4,200,000 uses 3,600,000 for both.
        /// </summary>
        private PercentuaisReparticao CriarPercentualReparticaoEstadualRBMaxima(Faixa faixa, decimal aliquotaEfetiva)
        {
            decimal rbt12 = RBT12;

            if (rbt12 > 3600000)
            {
                rbt12 = Convert.ToDecimal(3600000);
            }

            var faixaTributacaoEstadual = GetFaixaTributacaoEstadual(rbt12);
            var aliquotaEfetivaEstadual = CalculaAliquotaEfetiva(faixaTributacaoEstadual, rbt12);

            return new PercentuaisReparticao
            {
                Ano = CalculoSimples.Ano,
                TipoAnexo = TipoAnexo,
                AnexoId = AnexoId,
                SecaoId = SecaoId,
                TabelaId = TabelaId,
                Faixa = faixa,
                FaixaEstadual = faixaTributacaoEstadual,
                AliquotaEfetiva = aliquotaEfetiva,
                AliquotaEfetivaEstadual = aliquotaEfetivaEstadual
            };
        }

        /// <summary>
        /// Takes the main band and rate from the caller, and derives the state band and rate from
        /// the uncapped RBT12.
        /// </summary>
        private PercentuaisReparticao CriarPercentualReparticao(Faixa faixa, decimal aliquotaEfetiva)
        {
            var faixaTributacaoEstadual = GetFaixaTributacaoEstadual(RBT12);
            var aliquotaEfetivaEstadual = CalculaAliquotaEfetiva(faixaTributacaoEstadual, RBT12);

            return new PercentuaisReparticao
            {
                Ano = CalculoSimples.Ano,
                TipoAnexo = TipoAnexo,
                AnexoId = AnexoId,
                SecaoId = SecaoId,
                TabelaId = TabelaId,
                Faixa = faixa,
                FaixaEstadual = faixaTributacaoEstadual,
                AliquotaEfetiva = aliquotaEfetiva,
                AliquotaEfetivaEstadual = aliquotaEfetivaEstadual
            };
        }

        /// <summary>
        /// Copies everything from the configuration, so the percentages match those produced by
        /// ObterConfiguracaoCalculo.
        /// </summary>
        private PercentuaisReparticao CriarPercentualReparticao(ConfiguracaoCalculo config)
        {
            return new PercentuaisReparticao
            {
                Ano = CalculoSimples.Ano,
                TipoAnexo = TipoAnexo,
                AnexoId = AnexoId,
                SecaoId = SecaoId,
                TabelaId = TabelaId,
                Faixa = config.Faixa,
                FaixaEstadual = config.FaixaEstadual,
                AliquotaEfetiva = config.AliquotaEfetiva,
                AliquotaEfetivaEstadual = config.AliquotaEfetivaEstadual
            };
        }

        /// <summary>
        /// Percentages are expressed on a 0–100 scale. Example: receita 10,000 at 4.5 gives 450. No
        /// rounding happens here; it is left to CalcularValorTotal.
        /// </summary>
        private decimal CalcularTributo(decimal receita, decimal percentual)
        {
            return receita * percentual / 100m;
        }

        /// <summary>
        /// Sum of the two shares each taxed at its own rate. Example: 20,000 at 2 plus 80,000 at
        /// 1.5 gives 400 + 1,200 = 1,600.
        /// </summary>
        private decimal CalcularTributoComExcesso(decimal receitaExcedeu, decimal receitaNaoExcedeu,
            decimal percentualExcedeu, decimal percentualNaoExcedeu)
        {
            return CalcularTributo(receitaExcedeu, percentualExcedeu) +
                   CalcularTributo(receitaNaoExcedeu, percentualNaoExcedeu);
        }

        #endregion Métodos - Cálculo principal

        #region Métodos - Sublimite

        /// <summary>
        /// Splits receitaTributada in the proportion that RPA lies above or below the limit.
        /// Example: RBA 5,000,000 with limit 4,800,000 gives excesso 200,000. With RPA 1,000,000,
        /// naoExcedido is 800,000, the factors are 0.2 and 0.8, and revenue 100,000 splits into
        /// 20,000 and 80,000.
        /// </summary>
        private (decimal receitaExcedeu, decimal receitaNaoExcedeu) CalcularReceitasLimite(decimal limite, decimal receitaTributada)
        {
            // If RPA is smaller than the excess, naoExcedido is clamped to 0. Example: RPA 150,000
            // against excess 200,000 gives factor 1, so all revenue is excess.
            decimal excesso = Math.Max(0, RBA - limite);
            decimal naoExcedido = Math.Max(0, RPA - excesso);
            // When the whole RPA is excess (naoExcedido is zero), RPA itself becomes the numerator
            // of the excess factor, so all of the taxed revenue is excess.
            decimal receitaParaExcesso = naoExcedido <= 0 ? RPA : excesso;

            // The guard comes before the divisions below, so an RPA of zero or less returns (0, 0)
            // and both shares are taxed at nothing.
            if (RPA <= 0) return (0, 0);

            decimal fatorExcedente = receitaParaExcesso / RPA;
            decimal fatorNaoExcedente = naoExcedido / RPA;

            // Each share is rounded separately, so their sum can differ from receitaTributada by a
            // cent.
            decimal receitaExcedeu = Math.Round(Math.Max(0, receitaTributada * fatorExcedente), 2);
            decimal receitaNaoExcedeu = Math.Round(Math.Max(0, receitaTributada * fatorNaoExcedente), 2);

            return (receitaExcedeu, receitaNaoExcedeu);
        }

        #endregion Métodos - Sublimite

        #region Métodos - Faixa

        /// <summary>
        /// The year decides which ObterFaixa overload is used. Later years add TipoAnexo to the
        /// key. The result is copied by ClonarFaixa.
        /// </summary>
        private Faixa GetFaixaTributacao(decimal rbt12)
        {
            var faixaTributacao = CalculoSimples.Ano < 2027 ? CalculoSimples.TabelaSimplesNacional.ObterFaixa(AnexoId, SecaoId, TabelaId, rbt12) : CalculoSimples.TabelaSimplesNacional.ObterFaixa(TipoAnexo, AnexoId, SecaoId, TabelaId, rbt12);

            return ClonarFaixa(faixaTributacao);
        }

        /// <summary>
        /// Same year switch as GetFaixaTributacao, but looks the band up by its number rather than
        /// by revenue.
        /// </summary>
        private Faixa GetFaixaTributacaoId(long faixaId)
        {
            var faixaTributacao = CalculoSimples.Ano < 2027
                ? CalculoSimples.TabelaSimplesNacional.ObterFaixaPorId(AnexoId, SecaoId, TabelaId, faixaId)
                : CalculoSimples.TabelaSimplesNacional.ObterFaixaPorId(TipoAnexo, AnexoId, SecaoId, TabelaId, faixaId);

            return ClonarFaixa(faixaTributacao);
        }

        /// <summary>
        /// Band by number for the state side. The ids and band number are first passed through the
        /// TipoAnexo "I" remapping, so band 6 becomes 5 there.
        /// </summary>
        private Faixa GetFaixaTributacaoEstadualId(long faixaId)
        {
            long anexoId = AnexoId;
            long secaoId = SecaoId;
            long tabelaId = TabelaId;
            long faixa = faixaId;

            // Works on local copies, so the object's AnexoId, SecaoId and TabelaId are never
            // changed by the remapping.
            GetCodigosFaixaTributacaoEstadual(ref anexoId, ref secaoId, ref tabelaId, ref faixa);

            var faixaTributacao = CalculoSimples.Ano < 2027
                ? CalculoSimples.TabelaSimplesNacional.ObterFaixaPorId(anexoId, secaoId, tabelaId, faixa)
                : CalculoSimples.TabelaSimplesNacional.ObterFaixaPorId(TipoAnexo, anexoId, secaoId, tabelaId, faixa);

            return ClonarFaixa(faixaTributacao);
        }

        /// <summary>
        /// State band by revenue, using remapped ids and, for TipoAnexo "I", revenue capped at
        /// 3,600,000.
        /// </summary>
        private Faixa GetFaixaTributacaoEstadual(decimal rbt12)
        {
            long anexoId = AnexoId;
            long secaoId = SecaoId;
            long tabelaId = TabelaId;
            decimal rbt = rbt12;

            GetCodigosFaixaTributacaoEstadual(ref anexoId, ref secaoId, ref tabelaId, ref rbt);

            var faixaTributacao = CalculoSimples.Ano < 2027
                ? CalculoSimples.TabelaSimplesNacional.ObterFaixa(anexoId, secaoId, tabelaId, rbt)
                : CalculoSimples.TabelaSimplesNacional.ObterFaixa(TipoAnexo, anexoId, secaoId, tabelaId, rbt);

            return ClonarFaixa(faixaTributacao);
        }

        /// <summary>
        /// Only TipoAnexo "I" changes anything. For any other value, including null, the ids and
        /// band number come back unchanged.
        /// </summary>
        private void GetCodigosFaixaTributacaoEstadual(ref long anexo, ref long secao, ref long tabela, ref long faixa)
        {
            if (TipoAnexo == "I")
            {
                // The two remaps are checked in order. The first yields seção 2, which cannot
                // match the second test, so they never chain. Example: 2/4/2 becomes 3/2/1.
                if (anexo == 2 && secao == 4 && (tabela == 1 || tabela == 2))
                {
                    anexo = 3;
                    secao = 2;
                    tabela = 1;
                }
                if (anexo == 3 && secao == 5 && (tabela == 1 || tabela == 3))
                {
                    anexo = 1;
                    secao = 1;
                    tabela = 1;
                }
                // Band 6 is replaced by band 5 for "I" lookups. Bands 1 to 5 are left as they are.
                if (faixa == 6)
                {
                    faixa = 5;
                }
            }
        }

        /// <summary>
        /// Same remapping as the band-number overload, but caps the revenue used for the band
        /// search instead of lowering the band number.
        /// </summary>
        private void GetCodigosFaixaTributacaoEstadual(ref long anexo, ref long secao, ref long tabela, ref decimal receita)
        {
            if (TipoAnexo == "I")
            {
                if (anexo == 2 && secao == 4 && (tabela == 1 || tabela == 2))
                {
                    anexo = 3;
                    secao = 2;
                    tabela = 1;
                }
                if (anexo == 3 && secao == 5 && (tabela == 1 || tabela == 3))
                {
                    anexo = 1;
                    secao = 1;
                    tabela = 1;
                }
                // Example: receita 4,000,000 becomes 3,600,000, so the lookup lands in the band
                // that contains the cap.
                if (receita > 3_600_000)
                {
                    receita = Convert.ToDecimal(3_600_000);
                }
            }
        }

        /// <summary>
        /// Returns a new Faixa with the listed fields copied, so assigning properties on it never
        /// alters the instance the table lookup returned. A null lookup result throws here.
        /// </summary>
        private Faixa ClonarFaixa(Faixa original)
        {
            return new Faixa
            {
                FaixaId = original.FaixaId,
                ValorInicial = original.ValorInicial,
                ValorFinal = original.ValorFinal,
                AliquotaNominal = original.AliquotaNominal,
                ValorDeduzir = original.ValorDeduzir,
                PercentualIRPJ = original.PercentualIRPJ,
                PercentualCSLL = original.PercentualCSLL,
                PercentualCBS = original.PercentualCBS,
                PercentualPIS = original.PercentualPIS,
                PercentualCOFINS = original.PercentualCOFINS,
                PercentualINSS = original.PercentualINSS,
                PercentualIPI = original.PercentualIPI,
                PercentualIBS = original.PercentualIBS,
                PercentualICMS = original.PercentualICMS,
                PercentualISS = original.PercentualISS
            };
        }

        #endregion Métodos - Faixa

        #region Métodos - Alíquota

        /// <summary>
        /// Método da Aliquota Efetiva - (((RBT12 x Aliquota Nominal / 100) - ValorDeduzir) / RBT12) * 100
        /// </summary>
        /// <param name="faixaTributacao">Faixa de tributação</param>
        /// <param name="rbt12">Receita RBT12</param>
        private decimal CalculaAliquotaEfetiva(Faixa faixaTributacao, decimal rbt12)
        {
            // Zero or negative revenue returns the nominal rate, which avoids dividing by zero.
            if (rbt12 <= 0)
            {
                return faixaTributacao.AliquotaNominal;
            }
            // Example: rbt12 200,000, nominal 7.3, deduction 5,940 gives 14,600 − 5,940 = 8,660,
            // then 8,660 / 200,000 × 100 = 4.33.
            return ((rbt12 * faixaTributacao.AliquotaNominal / 100) - faixaTributacao.ValorDeduzir) / rbt12 * 100;
        }

        /// <summary>
        /// Transporta faixa 6 em receita para faixa de excesso, método da Aliquota Efetiva - (((RBT12 x Aliquota Nominal / 100) - ValorDeduzir) / RBT12) * 100
        /// </summary>
        /// <param name="faixaTributacao">Faixa de tributação</param>
        private decimal CalculaAliquotaEfetivaRBMaximaFaixa(Faixa faixaTributacao)
        {
            // Uses the band's upper bound in place of revenue. A bound of zero or less returns the
            // nominal rate.
            if (faixaTributacao.ValorFinal <= 0)
            {
                return faixaTributacao.AliquotaNominal;
            }

            // Example: ValorFinal 4,800,000, nominal 30, deduction 600,000 gives 1,440,000 −
            // 600,000 = 840,000, and 840,000 / 4,800,000 × 100 = 17.5.
            return ((faixaTributacao.ValorFinal * faixaTributacao.AliquotaNominal / 100) - faixaTributacao.ValorDeduzir) / faixaTributacao.ValorFinal * 100;
        }

        /// <summary>
        /// Same formula as CalculaAliquotaEfetiva, applied to the fifth state band with the full
        /// RBT12. Because the revenue may lie above that band, the result can exceed what the band
        /// gives inside its own range.
        /// </summary>
        private decimal CalculaAliquotaEfetivaQuintaFaixaRBT12(Faixa faixaTributacao, decimal rbt12)
        {
            if (rbt12 <= 0)
            {
                return faixaTributacao.AliquotaNominal;
            }
            return ((rbt12 * faixaTributacao.AliquotaNominal / 100) - faixaTributacao.ValorDeduzir) / rbt12 * 100;
        }

        #endregion Métodos - Alíquota

    }
}
