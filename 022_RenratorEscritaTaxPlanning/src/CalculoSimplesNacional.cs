/*
 * Runs a year of Simples Nacional calculations. Each anexo revenue entry is mapped to a revenue
 * series, reduced by returns and its revenue share, and split month by month by
 * ReparticaoTributos. This yields per-tax amounts and a payable that is summed into ValorDevedor.
 * Beforehand, VerificaMesEstouroLimiteEstadual compares prior-year and accumulated revenue with
 * the state sublimit, and its flags decide from which month child ICMS and ISS calculations run.
 * CBS and IBS child calculations depend on the year, those flags and a regular-regime option.
 * Calcula ends by writing revenue figures and payables to the memory.
 */
using System;

namespace Renrator.Escrita.Tax.Planning
{
    public class CalculoSimplesNacional : CalculoImposto
    {
        public ReceitaBrutaPorAnexoCollection ReceitaBrutaPorAnexoCollection { get; set; }
        public ReceitasBrutaTotais ReceitaBrutaTotais { get; set; }
        public TabelaSimplesNacional TabelaSimplesNacional { get; set; }
        /// <summary>
        /// Rebuilt on each Calcula, with one entry per anexo in the order of
        /// ReceitaBrutaPorAnexoCollection.
        /// </summary>
        public ValoresARecolherPorAnexoCollection ValoresARecolherPorAnexoCollection { get; set; }

        // Impostos destacados
        public bool CalculouICMSDestacado { get; private set; }
        /// <summary>
        /// Each flag becomes true only after the matching child Calcula returns. It stays false
        /// when the year or overrun rules skip that tax.
        /// </summary>
        public bool CalculouISSDestacado { get; private set; }
        public bool CalculouCBSDestacado { get; private set; }
        public bool CalculouIBSDestacado { get; private set; }

        /// <summary>
        /// When true, the CBS/IBS start month is January whatever the state limits say, and CBS is
        /// computed only with this set.
        /// </summary>
        public bool CalcularCBSeIBSRegimeRegular { get; set; }
        public decimal PercentualReducaoAliquota { get; set; }

        public decimal PercentualReducaoAliquotaIVA { get; set; }
        

        /// <summary>
        /// Handed to the CBS and IBS child calculations. CalculoIBS.Calcula adds a default
        /// full-rate entry when the collection it holds is empty.
        /// </summary>
        public PercentualReducaoCollection PercentuaisReducao { get; set; }

        // Receita dentro do estado
        public ReceitasAno ReceitaBrutaComercioInterno { get; set; }
        public ReceitasAno ReceitaBrutaIndustriaInterno { get; set; }
        public ReceitasAno ReceitaBrutaServicosInterno { get; set; }

        // Receita fora do estado
        public ReceitasAno ReceitaBrutaComercioExterno { get; set; }
        public ReceitasAno ReceitaBrutaIndustriaExterno { get; set; }
        public ReceitasAno ReceitaBrutaServicosExterno { get; set; }

        // Devolução dentro do estado
        public ReceitasAno DevolucoesComercioInterno { get; set; }
        public ReceitasAno DevolucoesIndustriaInterno { get; set; }
        
        // Devolução fora do estado
        public ReceitasAno DevolucoesComercioExterno { get; set; }
        public ReceitasAno DevolucoesIndustriaExterno { get; set; }

        public ReceitasAno ValoresContaCbsIbs { get; set; }

        public Imposto CBS { get; set; }
        public Imposto IBS { get; set; }
        public Imposto ICMS { get; set; }
        public Imposto ISS { get; set; }
        public Imposto ICMSImportacao { get; set; }
        public CalculoCBS CalculoAnualCBS { get; set; }
        public CalculoIBS CalculoAnualIBS { get; set; }
        public CalculoAnualIcms CalculoAnualICMS { get; set; }
        public CalculoAnualISS CalculoAnualISS { get; set; }
        public TabelaAliquotasIcms TabelaAliquotasICMS { get; set; }

        /// <summary>
        /// These per-state series feed only the ICMS child calculation.
        /// </summary>
        public ReceitaMesUFCollection ReceitaBrutaComercioUF { get; set; }
        public ReceitaMesUFCollection ReceitaBrutaIndustriaUF { get; set; }
        public ReceitaMesUFCollection EntradasCreditoComercioUF { get; set; }
        public ReceitaMesUFCollection EntradasCreditoIndustriaUF { get; set; }
        public ReceitaMesUFCollection DevolucaoComercioUF { get; set; }
        public ReceitaMesUFCollection DevolucaoIndustriaUF { get; set; }

        /// <summary>
        /// Written by VerificaMesEstouroLimiteEstadual. MesEstouroLimiteEstadual is 0-based and
        /// stays 0 when no month overruns, so it has meaning only while EstouroLimiteEstadual is
        /// true.
        /// </summary>
        private bool EstouroLimiteEstadualAnoAnterior { get; set; }
        private bool EstouroLimiteEstadual { get; set; }
        private int MesEstouroLimiteEstadual { get; set; }
        /// <summary>
        /// First month of CBS/IBS computation, set by ProcessarCBSeIBS; 0 until then.
        /// </summary>
        private int InicioMesApuracaoCbsIbs { get; set; }

        public static readonly decimal SUB_LIMITE_ESTADUAL = 3600000.0m;
        public static readonly decimal SUB_LIMITE_FEDERAL = 4800000.0m;

        public CalculoSimplesNacional()
        {
            CalcularCBSeIBSRegimeRegular = false;
            PercentuaisReducao = new PercentualReducaoCollection();
            ReceitaBrutaPorAnexoCollection = new ReceitaBrutaPorAnexoCollection();
            ReceitaBrutaTotais = new ReceitasBrutaTotais();
            TabelaSimplesNacional = new TabelaSimplesNacional();

            ReceitaBrutaComercioInterno = new ReceitasAno();
            ReceitaBrutaIndustriaInterno = new ReceitasAno();
            ReceitaBrutaServicosInterno = new ReceitasAno();

            ReceitaBrutaComercioExterno = new ReceitasAno();
            ReceitaBrutaIndustriaExterno = new ReceitasAno();
            ReceitaBrutaServicosExterno = new ReceitasAno();

            DevolucoesComercioInterno = new ReceitasAno();
            DevolucoesIndustriaInterno = new ReceitasAno();
            DevolucoesComercioExterno = new ReceitasAno();
            DevolucoesIndustriaExterno = new ReceitasAno();

            ValoresContaCbsIbs = new ReceitasAno();

            ValoresARecolherPorAnexoCollection = new ValoresARecolherPorAnexoCollection();

            CBS = new Imposto();
            IBS = new Imposto();
            ICMS = new Imposto();
            ISS = new Imposto();
            ICMSImportacao = new Imposto();

            CalculouICMSDestacado = false;
            CalculouISSDestacado = false;
            CalculouCBSDestacado = false;
            CalculouIBSDestacado = false;

            InicioMesApuracaoCbsIbs = 0;
        }

        public override void Calcula()
        {
            // Must run before ProcessarReceitasPorAnexo and ProcessarImpostosDestacados, which
            // read the overrun flags. It only ever sets them to true, so a second run keeps flags
            // raised by the first.
            VerificaMesEstouroLimiteEstadual();
            // Rebuilt on every run so that values from an earlier Calcula are not added twice.
            ValoresARecolherPorAnexoCollection = new ValoresARecolherPorAnexoCollection();
            // Starts at zero and receives each anexo's monthly payable, so the memory's
            // saldo_devedor is the sum over all anexos. The ICMS, ISS, CBS and IBS child results
            // are not added.
            ValorDevedor = new decimal[MesesAno];
            ProcessarReceitasPorAnexo();
            ProcessarImpostosDestacados();
            ProcessarCBSeIBS();
           
            // Memória de Cálculo geral
            for (int i = 0; i <= 11; i++)
            {
                var m1 = ReceitaBrutaTotais.ReceitaBrutaPeriodo[i];
                decimal m2 = 0m;
                var tm = m1 + m2;
                adicionarMemoriaCalculoSimplesNacional(i, m1, m2, tm, "D", "receita_bruta_apuracao");

                m1 = ReceitaBrutaTotais.ReceitaBruta12MesesInterno[i];
                m2 = ReceitaBrutaTotais.ReceitaBruta12MesesExterno[i];
                tm = m1 + m2;
                adicionarMemoriaCalculoSimplesNacional(i, m1, m2, tm, "D", "receita_bruta_acumulada");

                m1 = ReceitaBrutaTotais.ReceitaBrutaAcumuladaInterno[i];
                m2 = ReceitaBrutaTotais.ReceitaBrutaAcumuladaExterno[i];
                tm = m1 + m2;
                adicionarMemoriaCalculoSimplesNacional(i, m1, m2, tm, "D", "receita_bruta_acumulada_corrente");

                // Index 11 is used for every month, so receita_bruta_acumulada_anterior repeats
                // the same year-end figure in all twelve months.
                m1 = ReceitaBrutaTotais.ReceitaBrutaAnteriorInterno[11];
                m2 = ReceitaBrutaTotais.ReceitaBrutaAnteriorExterno[11];
                tm = m1 + m2;
                adicionarMemoriaCalculoSimplesNacional(i, m1, m2, tm, "D", "receita_bruta_acumulada_anterior");

                // Saldo Devedor já calculado acima com as faixas...
                adicionarMemoriaCalculo(i, 0m, 0m, 0m, ValorDevedor[i], 0m, 0m, 0, "S", "saldo_devedor");

                ReceitaBrutaTotais.setReceitaBruta12MemoriaCalculo(i, this);
            }
        }     

        public string ARecolherPorAnexoToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(ValoresARecolherPorAnexoCollection, Newtonsoft.Json.Formatting.None);
        }

        
        /// <summary>
        /// Maps ConsiderarCFOPsde to one of the six revenue series. Any other value throws
        /// ArgumentException, which ends Calcula.
        /// </summary>
        private ReceitasAno GetReceitaConformeConsideracao(ReceitaBrutaPorAnexo receitaPorAnexo)
        {
            ReceitasAno valorDoAnexo;
            switch (receitaPorAnexo.ConsiderarCFOPsde)
            {
                case ReceitaBrutaPorAnexo.CFOPS_COMERCIO_INTERNO: valorDoAnexo = ReceitaBrutaComercioInterno; break;
                case ReceitaBrutaPorAnexo.CFOPS_INDUSTRIA_INTERNO: valorDoAnexo = ReceitaBrutaIndustriaInterno; break;
                case ReceitaBrutaPorAnexo.CFOPS_SERVICOS_INTERNO: valorDoAnexo = ReceitaBrutaServicosInterno; break;
                case ReceitaBrutaPorAnexo.CFOPS_COMERCIO_EXTERNO: valorDoAnexo = ReceitaBrutaComercioExterno; break;
                case ReceitaBrutaPorAnexo.CFOPS_INDUSTRIA_EXTERNO: valorDoAnexo = ReceitaBrutaIndustriaExterno; break;
                case ReceitaBrutaPorAnexo.CFOPS_SERVICOS_EXTERNO: valorDoAnexo = ReceitaBrutaServicosExterno; break;
                default: throw new ArgumentException("ConsiderarCFOPsde inválido.");
            }
            return valorDoAnexo;
        }
       
        /// <summary>
        /// Same mapping for returns. Service revenue has no returns series, so a new ReceitasAno
        /// takes its place.
        /// </summary>
        private ReceitasAno GetDevolucaoConformeConsideracao(ReceitaBrutaPorAnexo receitaPorAnexo)
        {
            ReceitasAno valorDevolvidoDoAnexo;
            switch (receitaPorAnexo.ConsiderarCFOPsde)
            {
                case ReceitaBrutaPorAnexo.CFOPS_COMERCIO_INTERNO: valorDevolvidoDoAnexo = DevolucoesComercioInterno; break;
                case ReceitaBrutaPorAnexo.CFOPS_INDUSTRIA_INTERNO: valorDevolvidoDoAnexo = DevolucoesIndustriaInterno; break;
                case ReceitaBrutaPorAnexo.CFOPS_SERVICOS_INTERNO: valorDevolvidoDoAnexo = new ReceitasAno(); break;
                case ReceitaBrutaPorAnexo.CFOPS_COMERCIO_EXTERNO: valorDevolvidoDoAnexo = DevolucoesComercioExterno; break;
                case ReceitaBrutaPorAnexo.CFOPS_INDUSTRIA_EXTERNO: valorDevolvidoDoAnexo = DevolucoesIndustriaExterno; break;
                case ReceitaBrutaPorAnexo.CFOPS_SERVICOS_EXTERNO: valorDevolvidoDoAnexo = new ReceitasAno(); break;
                default: throw new ArgumentException("ConsiderarCFOPsde inválido.");
            }
            return valorDevolvidoDoAnexo;
        }
        

        /// <summary>
        /// 43,200,000 × 0.1 = 4,320,000, which is SUB_LIMITE_ESTADUAL 3,600,000 plus 20%.
        /// Accumulated revenue of exactly 4,320,000 is not over, 4,320,000.01 is, and zero or
        /// negative revenue never is.
        /// </summary>
        private bool VerificaUltrapassouLimiteEstadual20porc(decimal rba)
        {
            // Ultrapassou o limite estadual
            if (rba <= 0m)
                return false;
            decimal LIMITE_ESTADUAL_20porc = 43200000.0m * 0.1m;
            return rba > LIMITE_ESTADUAL_20porc;
        }

        private bool VerificaUltrapassouLimiteEstadual(decimal rba)
        {
            // Ultrapassou o limite estadual
            if (rba <= 0m)
                return false;
            // Revenue exactly equal to the limit is not an overrun, only strictly greater is.
            return rba > SUB_LIMITE_ESTADUAL;
        }


        /// <summary>
        /// Internal and external revenue are checked separately, never summed. Prior-year values of
        /// 2,000,000 each total 4,000,000 yet raise no flag, while a single 3,600,001 does. Any of
        /// the twelve prior-year months over the limit sets the prior-year flag. The return value
        /// is always true, and Calcula ignores it.
        /// </summary>
        private bool VerificaMesEstouroLimiteEstadual()
        {
            for (var i = 0; i <= 11; i++)
            {
                var ReceitaBrutaAnteriorInterno = ReceitaBrutaTotais.ReceitaBrutaAnteriorInterno[i];
                var ReceitaBrutaAnteriorExterno = ReceitaBrutaTotais.ReceitaBrutaAnteriorExterno[i];

                if (VerificaUltrapassouLimiteEstadual(ReceitaBrutaAnteriorInterno) || VerificaUltrapassouLimiteEstadual(ReceitaBrutaAnteriorExterno))
                    EstouroLimiteEstadualAnoAnterior = true;
            }

            // The loop stops at the first month, so MesEstouroLimiteEstadual is the first month
            // over the 20% margin. When no month goes over, it stays 0.
            for (var i = 0; i <= 11; i++)
            {
                var ReceitaBrutaAcumuladaInterno20porc = ReceitaBrutaTotais.ReceitaBrutaAcumuladaInterno[i];
                var ReceitaBrutaAcumuladaExterno20porc = ReceitaBrutaTotais.ReceitaBrutaAcumuladaExterno[i];

                if (VerificaUltrapassouLimiteEstadual20porc(ReceitaBrutaAcumuladaInterno20porc) || VerificaUltrapassouLimiteEstadual20porc(ReceitaBrutaAcumuladaExterno20porc))
                {
                    EstouroLimiteEstadual = true;
                    MesEstouroLimiteEstadual = i;
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Processa as receitas por anexo e calcula os valores a recolher
        /// </summary>
        private void ProcessarReceitasPorAnexo()
        {
            // Only the first anexo writes the faixa memory line, so it appears once per month. A
            // month the first anexo skips for lack of revenue gets no faixa line.
            bool adicionarFaixa = true;

            foreach (var receitaPorAnexo in ReceitaBrutaPorAnexoCollection.ObterReceitas())
            {
                var valoresPorAnexo = CriarValoresARecolherPorAnexo(receitaPorAnexo);

                var receita = GetReceitaConformeConsideracao(receitaPorAnexo);
                var devolucao = GetDevolucaoConformeConsideracao(receitaPorAnexo);

                ProcessarMesesDoAnexo(receitaPorAnexo, receita, devolucao, valoresPorAnexo, adicionarFaixa);

                ValoresARecolherPorAnexoCollection.AdicionarValoresARecolherPorAnexo(valoresPorAnexo);
                adicionarFaixa = false;
            }
        }

        private ValoresARecolherPorAnexo CriarValoresARecolherPorAnexo(ReceitaBrutaPorAnexo receitaPorAnexo)
        {
            return new ValoresARecolherPorAnexo
            {
                AnexoId = receitaPorAnexo.AnexoId,
                SecaoId = receitaPorAnexo.SecaoId,
                TabelaId = receitaPorAnexo.TabelaId,
                Tipo = receitaPorAnexo.getTipoReceita()
            };
        }

        private void ProcessarMesesDoAnexo(ReceitaBrutaPorAnexo receitaPorAnexo, ReceitasAno receita,
            ReceitasAno devolucao, ValoresARecolherPorAnexo valoresAnexo, bool adicionarFaixa)
        {
            for (int mes = 0; mes <= 11; mes++)
            {
                decimal receitaTributada = CalcularReceitaTributada(receita, devolucao, receitaPorAnexo, mes);

                // Months with zero or negative taxable revenue, such as returns exceeding sales,
                // produce no ValoresARecolher entry, no payable and no memory lines.
                if (receitaTributada <= 0m)
                    continue;

                bool calcularICMSeISSDestacado = DeveCalcularImpostosEstaduaisDestacado(mes);

                // A new ReparticaoTributos is built per month and anexo. Calcular must run before
                // its Reparticao values and ValorSimplesNacionalARecolher are read.
                var reparticao = CriarReparticaoTributos(receitaPorAnexo, mes, calcularICMSeISSDestacado);
                reparticao.Calcular(receitaTributada, CalcularCBSeIBSRegimeRegular, mes);
                var valoresARecolher = CriarValoresARecolher(reparticao, mes);
                valoresAnexo.AdicionarValoresARecolher(valoresARecolher);

                // Adiciona o valor ao valor devedor
                ValorDevedor[mes] += reparticao.ValorSimplesNacionalARecolher;

                // Adicionar em memória faixa aplicada
                if (adicionarFaixa)
                    reparticao.adicionarFaixaEnquadramentoMemoriaCalculo(mes);

                // Dados do Anexo
                reparticao.adicionarDadosAnexoMemoriaCalculo(mes, receitaTributada);
            }
        }

        /// <summary>
        /// Example: revenue 10,000, returns 1,000 and PercentualReceitaBruta 40 give (10,000 −
        /// 1,000) × 0.4 = 3,600.
        /// </summary>
        private decimal CalcularReceitaTributada(ReceitasAno receita, ReceitasAno devolucao,
            ReceitaBrutaPorAnexo receitaPorAnexo, int mes)
        {
            // Se PercentualReceitaBruta for 40.0, significa que o valor da "receita
            // dessa tabela/anexo" é receita bruta * 0.4 (ou seja, 40%).
            // Se for 0.4 estará errado.
            return (receita.Valores[mes] - devolucao.Valores[mes]) * (receitaPorAnexo.PercentualReceitaBruta / 100.0m);
        }

        /// <summary>
        /// Example without a prior-year overrun, and with accumulated revenue first over the margin
        /// in month 4: months 0 to 4 return false and months 5 to 11 return true. With a prior-year
        /// overrun, every month returns true.
        /// </summary>
        private bool DeveCalcularImpostosEstaduaisDestacado(int mesAtual)
        {
            // Calcula ICMS e ISS destacado conforme as regras abaixo:
            // Receita do ano anterior > sublimite estadual
            if (EstouroLimiteEstadualAnoAnterior)
                return true;

            // RBA do ano corrente > sublimite estadual acrescido de 20%
            if (!EstouroLimiteEstadual)
                return false;

            // Em qual mês ultrapassou o limite
            if (EstouroLimiteEstadual && MesEstouroLimiteEstadual >= 0 && mesAtual > MesEstouroLimiteEstadual)
                return true;

            return false;
        }

        /// <summary>
        /// RBT12 is taken for the anexo's revenue type, while RBA and RPA are the month's totals,
        /// not split by type.
        /// </summary>
        private ReparticaoTributos CriarReparticaoTributos(ReceitaBrutaPorAnexo receitaPorAnexo,
                                                          int mes, bool calculaDestacado)
        {
            return new ReparticaoTributos
            {
                CalculoSimples = this,
                TipoAnexo = receitaPorAnexo.getTipoReceita(),
                AnexoId = receitaPorAnexo.AnexoId,
                SecaoId = receitaPorAnexo.SecaoId,
                TabelaId = receitaPorAnexo.TabelaId,
                CalculaICMSeISSDestacado = calculaDestacado,
                RBT12 = ReceitaBrutaTotais.GetReceitaBruta12(receitaPorAnexo.getTipoReceita(), (long)mes),
                RBA = ReceitaBrutaTotais.ReceitaBrutaAcumulada[mes],
                RPA = ReceitaBrutaTotais.ReceitaBrutaPeriodo[mes]
            };
        }

        /// <summary>
        /// mes is 0-based, so mes 0 gives the first day of month 1 of Ano. ValorReceitaTributada
        /// and Aliquota are left at 0 in this record.
        /// </summary>
        private ValoresARecolher CriarValoresARecolher(ReparticaoTributos reparticao, int mes)
        {
            return new ValoresARecolher
            {
                Periodo = DateTime.Parse($"{Ano}-{mes + 1}-01"),
                ValoresReparticao = new ValoresReparticao
                {
                    IRPJ = reparticao.Reparticao.IRPJ,
                    CSLL = reparticao.Reparticao.CSLL,
                    PIS = reparticao.Reparticao.PIS,
                    COFINS = reparticao.Reparticao.COFINS,
                    INSS = reparticao.Reparticao.INSS,
                    IPI = reparticao.Reparticao.IPI,
                    ICMS = reparticao.Reparticao.ICMS,
                    ISS = reparticao.Reparticao.ISS,
                    IBS = reparticao.Reparticao.IBS,
                    CBS = reparticao.Reparticao.CBS
                },
                ValorSimplesNacionalARecolher = reparticao.ValorSimplesNacionalARecolher,
                ValorReceitaTributada = 0,
                Aliquota = 0
            };
        }

        /// <summary>
        /// Processa o cálculo de ICMS e ISS destacado quando ultrapassa o limite estadual
        /// </summary>
        private void ProcessarImpostosDestacados()
        {
            // After a prior-year overrun the start is January, otherwise the month after the
            // overrun month. An overrun in month 11 gives 12, so nothing is computed that year.
            if (!EstouroLimiteEstadualAnoAnterior && !EstouroLimiteEstadual)
                return;

            int inicioMes = MesEstouroLimiteEstadual + 1;
            if (EstouroLimiteEstadualAnoAnterior)
                inicioMes = 0;

            if (inicioMes > 11)
                return;

            // From 2033 on, ICMS and ISS are not computed here, and their flags stay false.
            if (Ano < 2033)
            {
                CalcularICMSDestacado(inicioMes);
                CalcularISSDestacado(inicioMes);
            }
        }

        private void CalcularICMSDestacado(int inicioMes)
        {
            // A fresh child is built each run. It receives the per-state and entry series and
            // starts at inicioMes.
            CalculoAnualICMS = new CalculoAnualIcms
            {
                Imposto = ICMS,
                Ano = Ano,
                InicioMesApuracao = inicioMes,
                TabelaAliquotas = TabelaAliquotasICMS,
                ImpostoImportacao = ICMSImportacao,
                ReceitaBrutaComercioUF = ReceitaBrutaComercioUF,
                ReceitaBrutaIndustriaUF = ReceitaBrutaIndustriaUF,
                EntradasDebito = EntradasDebito,
                EntradasCreditoComercioUF = EntradasCreditoComercioUF,
                EntradasCreditoIndustriaUF = EntradasCreditoIndustriaUF,
                DevolucaoComercioUF = DevolucaoComercioUF,
                DevolucaoIndustriaUF = DevolucaoIndustriaUF
            };

            CalculoAnualICMS.Calcula();
            CalculouICMSDestacado = true;
        }

        private void CalcularISSDestacado(int inicioMes)
        {
            CalculoAnualISS = new CalculoAnualISS
            {
                Imposto = ISS,
                Ano = Ano,
                InicioMesApuracao = inicioMes,
                ReceitaBrutaServicos = ReceitaBrutaServicos
            };

            CalculoAnualISS.Calcula();
            CalculouISSDestacado = true;
        }

        /// <summary>
        /// Processa o cálculo de CBS e IBS quando apropriado
        /// </summary>
        private void ProcessarCBSeIBS()
        {
            // Returns unless the regular-regime option or one of the overrun flags is set.
            if (!CalcularCBSeIBSRegimeRegular && !EstouroLimiteEstadualAnoAnterior && !EstouroLimiteEstadual)
                return;

            int inicioMes = MesEstouroLimiteEstadual + 1;
            if (CalcularCBSeIBSRegimeRegular || EstouroLimiteEstadualAnoAnterior)
                inicioMes = 0;

            if (inicioMes > 11)
                return;

            InicioMesApuracaoCbsIbs = inicioMes;

            // CBS needs the regular-regime option and a year from 2027. IBS needs only a year from
            // 2033 once a trigger passed the check above. Example: Ano 2030 with only an in-year
            // overrun sets InicioMesApuracaoCbsIbs but computes neither.
            if (CalcularCBSeIBSRegimeRegular && Ano >= 2027)
            {
                CalcularCBSDestacado(inicioMes);
            }

            if (Ano >= 2033)
            {
                CalcularIBSDestacado(inicioMes);
            }
        }

        private void CalcularCBSDestacado(int inicioMes)
        {
            // Only internal revenue and returns go to the child; the external series are not
            // passed.
            CalculoAnualCBS = new CalculoCBS
            {
                Imposto = CBS,
                Ano = Ano,
                InicioMesApuracao = inicioMes,
                PercentuaisReducao = this.PercentuaisReducao,
                ReceitaBrutaComercio = ReceitaBrutaComercioInterno,
                ReceitaBrutaIndustria = ReceitaBrutaIndustriaInterno,
                ReceitaBrutaServicos = ReceitaBrutaServicosInterno,
                EntradasCreditoComercio = EntradasCreditoComercio,
                EntradasCreditoIndustria = EntradasCreditoIndustria,
                DevolucoesComercio = DevolucoesComercioInterno,
                DevolucoesIndustria = DevolucoesIndustriaInterno,
                EntradasDebito = EntradasDebito,
                ValoresContaCbsIbs = ValoresContaCbsIbs
            };

            CalculoAnualCBS.Calcula();
            CalculouCBSDestacado = true;
        }

        private void CalcularIBSDestacado(int inicioMes)
        {
            // Built like the CBS child from the same internal series. CalculoIBS.Calcula then runs
            // months inicioMes to 11.
            CalculoAnualIBS = new CalculoIBS
            {
                Imposto = IBS,
                Ano = Ano,
                InicioMesApuracao = inicioMes,
                PercentuaisReducao = this.PercentuaisReducao,
                ReceitaBrutaComercio = ReceitaBrutaComercioInterno,
                ReceitaBrutaIndustria = ReceitaBrutaIndustriaInterno,
                ReceitaBrutaServicos = ReceitaBrutaServicosInterno,
                EntradasCreditoComercio = EntradasCreditoComercio,
                EntradasCreditoIndustria = EntradasCreditoIndustria,
                DevolucoesComercio = DevolucoesComercioInterno,
                DevolucoesIndustria = DevolucoesIndustriaInterno,
                EntradasDebito = EntradasDebito,
                ValoresContaCbsIbs = ValoresContaCbsIbs
            };
            CalculoAnualIBS.Calcula();
            CalculouIBSDestacado = true;
        }
    }
}
