/*
 * Builds a trailing-twelve-month payroll figure for each month index 0–11 into FolhaTotal12Meses,
 * and appends fs12 and fs12_total audit records to MemoriaCalculoCollection. Each figure combines
 * this year's FolhaTotal months before the month with FolhaTotalAnoAnterior months from that month
 * onward. The private settings can only be set through setAno, setPrimeiroMesHabilitado,
 * setUsarCalculoProporcional and setSubGuiaUltimos12MesesDesabilitada, which must be called before
 * Calcular; otherwise they stay 0 or false. In proportional mode the sum is averaged over the
 * months counted and scaled to twelve.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class FolhaTotal12meses
    {
        private const int ARRAY_MES_JANEIRO = 0;
        private const int ARRAY_MES_DEZEMBRO = 11;

        public decimal[] FolhaTotal12Meses { get; set; }
        public ReceitasAno FolhaTotal { get; set; }
        public ReceitasAno FolhaTotalAnoAnterior { get; set; }
        public MemoriaCalculoCollection MemoriaCalculoCollection { get; set; }
        
        private Boolean UsarCalculoProporcional { get; set; }
        private Boolean SubGuiaUltimos12MesesDesabilitada { get; set; }
        private long PrimeiroMesHabilitado { get; set; }
        private long Ano { get; set; }

        public FolhaTotal12meses()
        {
            FolhaTotal12Meses = new decimal[12];
            this.FolhaTotal = new ReceitasAno();
            this.FolhaTotalAnoAnterior = new ReceitasAno();
            this.MemoriaCalculoCollection = new MemoriaCalculoCollection();

            for (int i = 0; i < 12; i++) {
                FolhaTotal12Meses[i] = 0.0m;
            }
        }

        /// <summary>
        /// In plain mode the sum is stored and its total record is written here. In proportional
        /// mode the helper writes the total record.
        /// </summary>
        public void Calcular()
        {
            if (!UsarCalculoProporcional)
            {
                for (int i = ARRAY_MES_JANEIRO; i <= ARRAY_MES_DEZEMBRO; i++)
                {
                    decimal fs12 = getFolhaTotal12(i, false);
                    FolhaTotal12Meses[i] = fs12;
                    adicionarMemoriaCalculoFolhaTotal(i, fs12);
                }
            }
            else
            {
                for (int i = ARRAY_MES_JANEIRO; i <= ARRAY_MES_DEZEMBRO; i++)
                {
                    decimal fs12ProporcionalAnual = CalcularFS12ProporcionalParaMes(i);
                    FolhaTotal12Meses[i] = fs12ProporcionalAnual;
                }
            }
        }

        /// <summary>
        /// For mesCorrente 3, indexes 0–2 come from FolhaTotal dated Ano, and indexes 3–11 come
        /// from FolhaTotalAnoAnterior dated Ano - 1.
        /// </summary>
        private decimal getFolhaTotal12(int mesCorrente, Boolean isCalculoProporcional) {
            decimal folha12Meses = 0.0m;
            decimal folha = 0.0m;
            long ano = 0;

            for (int mes = ARRAY_MES_JANEIRO; mes <= ARRAY_MES_DEZEMBRO; mes++)  {
                folha = 0.0m;
                if (mes < mesCorrente) {
                    ano = Ano;
                    folha = FolhaTotal.Valores[mes];
                } else {
                    ano = Ano - 1;
                    folha = FolhaTotalAnoAnterior.Valores[mes];
                    // A PrimeiroMesHabilitado of -1 zeroes every prior-year month, leaving only
                    // this year's months before mesCorrente.
                    if (this.PrimeiroMesHabilitado == -1) {
                        folha = 0.0m;
                    }
                }

                // Negative payroll counts as zero in both the sum and the record.
                if (folha < 0) {
                    folha = 0.0m;
                }

                // In proportional mode, months at or after mesCorrente but below
                // PrimeiroMesHabilitado get no record here, yet their values still enter the sum.
                if (!isCalculoProporcional || (isCalculoProporcional && (this.PrimeiroMesHabilitado <= mes || mes < mesCorrente))) {
                    MemoriaCalculo mem = new MemoriaCalculo
                    {
                        CodigoImposto = 44,
                        Mes = mesCorrente + 1,
                        ValorInterno = 0,
                        ValorExterno = 0,
                        ValorTotal = folha,
                        Tipo = "S",
                        TipoSaldo = "fs12",
                        periodoSaldo = DateTime.Parse(string.Format("{0}-{1}-01", ano, mes + 1))
                    };
                   
                    this.MemoriaCalculoCollection.Add(mem);
                }

                folha12Meses += folha;
            }
            return folha12Meses;
        }

        public String FolhaTotalAcumulado12Meses() {
            return JsonConvert.SerializeObject(FolhaTotal12Meses);
        }

        public string MemoriaCalculoToJson()
        {
            return JsonConvert.SerializeObject(this.MemoriaCalculoCollection);
        }

        /// <summary>
        /// The first-period path is taken only for index 0 when SubGuiaUltimos12MesesDesabilitada
        /// is true; every other case averages.
        /// </summary>
        private decimal CalcularFS12ProporcionalParaMes(int mes)
        {
            if (mes == ARRAY_MES_JANEIRO && SubGuiaUltimos12MesesDesabilitada)
            {
                return CalcularFS12PrimeiroPeriodo(mes);
            }
            else
            {
                return CalcularFS12PeriodosSubsequentes(mes);
            }
        }

        /// <summary>
        /// This is reached only with mesCorrente 0, so the mes &lt; mesCorrente branch never runs.
        /// It writes twelve zero fs12 records dated Ano - 1 and an fs12_total of 0, while returning
        /// the month's own payroll times twelve; for example, 10,000 returns 120,000.
        /// </summary>
        private decimal CalcularFS12PrimeiroPeriodo(int mesCorrente) {
            decimal folhaMesCorrente = FolhaTotal.Valores[mesCorrente];
            decimal folhaTotal = 0;
            long ano = 0;

            for (int mes = ARRAY_MES_JANEIRO; mes <= ARRAY_MES_DEZEMBRO; mes++) {
                if (mes < mesCorrente) {
                    ano = Ano;
                    adicionarMemoriaCalculoFolha(mesCorrente, mes, ano, folhaMesCorrente);
                    folhaTotal += folhaMesCorrente;
                } else {
                    ano = Ano - 1;
                    adicionarMemoriaCalculoFolha(mesCorrente, mes, ano, 0);
                }
            }

            adicionarMemoriaCalculoFolhaTotal(mesCorrente, folhaTotal);

            return folhaMesCorrente * 12;
        }

        /// <summary>
        /// Example: mesCorrente 3 with PrimeiroMesHabilitado 9 counts six periods (indexes 0–2 and
        /// 9–11), so a sum of 60,000 gives 10,000 per period and returns 120,000. With no periods
        /// it returns 0 without a total record, although getFolhaTotal12 has already added its
        /// records.
        /// </summary>
        private decimal CalcularFS12PeriodosSubsequentes(int mesCorrente) {
            decimal totalFolha12MesesAnterior = getFolhaTotal12(mesCorrente, true);
            int quantidadePeriodos = CalcularQuantidadePeriodos(mesCorrente);
            
            if (quantidadePeriodos <= 0) { 
                return 0.0m;
            }

            adicionarMemoriaCalculoFolhaTotal(mesCorrente, totalFolha12MesesAnterior);
            decimal folhaMesCorrente = totalFolha12MesesAnterior / quantidadePeriodos;
            decimal limite = ARRAY_MES_DEZEMBRO;

            // With PrimeiroMesHabilitado 9 the limit is 8, so indexes from mesCorrente to 8 each
            // get a zero fs12 record; these are exactly the months getFolhaTotal12 skipped. With
            // -1 the limit is -2 and no records are added.
            if (this.PrimeiroMesHabilitado >= -1) {
                limite = this.PrimeiroMesHabilitado - 1;
            }

            for (int mes = ARRAY_MES_JANEIRO; mes <= limite; mes++)  {
                if (mes >= mesCorrente) {
                    adicionarMemoriaCalculoFolha(mesCorrente, mes, Ano - 1, 0);
                }
            }

            return folhaMesCorrente * 12;
        }

        /// <summary>
        /// Dates the record to the first day of month mes + 1 in anoSaldo by parsing a
        /// year-month-day string.
        /// </summary>
        private void adicionarMemoriaCalculoFolha(int mesCorrente, int mes, long anoSaldo, decimal valor)
        {
            MemoriaCalculo mem = new MemoriaCalculo
            {
                CodigoImposto = 44,
                Mes = mesCorrente + 1,
                ValorInterno = 0,
                ValorExterno = 0,
                ValorTotal = valor,
                Tipo = "S",
                TipoSaldo = "fs12",
                periodoSaldo = DateTime.Parse(string.Format("{0}-{1}-01", anoSaldo, mes + 1))
            };
            this.MemoriaCalculoCollection.Add(mem);
        }

        private void adicionarMemoriaCalculoFolhaTotal(int mes, decimal valor) {
            MemoriaCalculo mem = new MemoriaCalculo
            {
                CodigoImposto = 44,
                Mes = mes + 1,
                ValorInterno = 0,
                ValorExterno = 0,
                ValorTotal = valor,
                Tipo = "S",
                TipoSaldo = "fs12_total"
            };
            this.MemoriaCalculoCollection.Add(mem);
        }

        /// <summary>
        /// Counts months before mesCorrente plus, unless PrimeiroMesHabilitado is -1, months at or
        /// after PrimeiroMesHabilitado. A month that meets both conditions is counted once.
        /// </summary>
        private int CalcularQuantidadePeriodos(int mesCorrente)  {
            int quantidade = 0;
            for (int mes = ARRAY_MES_JANEIRO; mes <= ARRAY_MES_DEZEMBRO; mes++) {
                if (mes < mesCorrente) {
                    quantidade++;
                } else if (this.PrimeiroMesHabilitado != -1 && mes >= this.PrimeiroMesHabilitado) {
                    quantidade++;
                }
            }
            return quantidade;
        }

        public void setPrimeiroMesHabilitado(long primeiroMesHabilitado) { this.PrimeiroMesHabilitado = primeiroMesHabilitado; }
        public void setUsarCalculoProporcional(Boolean usarCalculoProporcional) { this.UsarCalculoProporcional = usarCalculoProporcional; }
        public void setSubGuiaUltimos12MesesDesabilitada(Boolean subGuiaUltimos12MesesDesabilitada) { this.SubGuiaUltimos12MesesDesabilitada = subGuiaUltimos12MesesDesabilitada; }
        public void setAno(long ano) { this.Ano = ano; }
    }
}
