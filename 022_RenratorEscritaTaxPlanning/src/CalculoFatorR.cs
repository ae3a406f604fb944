/*
 * Works out, for each of the twelve months, trailing-twelve-month payroll as a percentage of
 * trailing-twelve-month gross revenue and stores it in FatorR. Callers fill FolhaTotal12Meses,
 * ReceitaBrutaTotal12Meses, FolhaTotal and Ano, then call Calcular, which reads them and appends
 * audit records to MemoriaCalculoCollection. The JSON methods then expose the results. Nothing in
 * this class clears that collection, so each Calcular call adds to the records earlier calls left.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class CalculoFatorR
    {
        /// <summary>
        /// When true, Calcular skips adicionarValoresFolha, so no per-month fs12 breakdown is
        /// recorded.
        /// </summary>
        public Boolean CalculoFolhaValoresInformados;
        public decimal[] FatorR { get; set; }
        public ReceitasAno FolhaTotal12Meses { get; set; }
        public ReceitasAno FolhaTotal { get; set; }
        public ReceitasBrutaTotais ReceitaBrutaTotal12Meses { get; set; }
        public MemoriaCalculoCollection MemoriaCalculoCollection { get; set; }
        public int Ano { get; set; }

        public CalculoFatorR()
        {
            this.FolhaTotal12Meses =  new ReceitasAno();
            this.FolhaTotal = new ReceitasAno();
            this.ReceitaBrutaTotal12Meses = new ReceitasBrutaTotais();
            this.Ano = 0;
            // Index i holds month i + 1, and Calcular overwrites every slot.
            this.FatorR = new decimal[12];
            for (int i = 0; i < 12; i++) {
                this.FatorR[i] = 0.0m;
            }
          
            this.MemoriaCalculoCollection = new MemoriaCalculoCollection();
            this.CalculoFolhaValoresInformados = false;
        }

        /// <summary>
        /// Reads indexes 0–11 of FolhaTotal12Meses.Valores and
        /// ReceitaBrutaTotal12Meses.ReceitaBruta12Meses, so both must hold at least twelve entries.
        /// </summary>
        public void Calcular()
        {
            for (int i = 0; i < 12; i++) {
                decimal total12 = FolhaTotal12Meses.Valores[i];
                decimal totalReceita = ReceitaBrutaTotal12Meses.ReceitaBruta12Meses[i];

                // Revenue of zero or less gives a ratio of 0 instead of a division. For example,
                // payroll 28,000 over revenue 100,000 gives 28.
                if (totalReceita > 0) {
                    FatorR[i] = ((total12 / totalReceita) * 100);
                } else {
                    FatorR[i] = 0.0m;
                }
                // Each month gets two records tagged with the one-based month: the ratio, and the
                // payroll sum it came from.
                MemoriaCalculo mem = new MemoriaCalculo
                {
                    CodigoImposto = 44,
                    Mes = i + 1,
                    ValorInterno = 0,
                    ValorExterno=0,
                    ValorTotal = this.FatorR[i],
                    Tipo = "D",
                    TipoSaldo = "fator_r"
                };

                
                this.MemoriaCalculoCollection.Add(mem);

                mem = new MemoriaCalculo
                {
                    CodigoImposto = 44,
                    Mes = i + 1,
                    ValorInterno = 0,
                    ValorExterno = 0,
                    ValorTotal = total12,
                    Tipo = "D",
                    TipoSaldo = "valor_folha_ultimo_doze_meses"
                };
                
                this.MemoriaCalculoCollection.Add(mem);

                // The breakdown is written only for months with positive payroll, and only when
                // the payroll values were not supplied directly.
                if (total12 > 0 && !CalculoFolhaValoresInformados)
                {
                    adicionarValoresFolha(i);
                }
                   
            }   
        }


        /// <summary>
        /// Records a twelve-entry payroll breakdown for mesCorrente, then their sum. Months before
        /// mesCorrente take their FolhaTotal value dated Ano, and the rest are recorded as 0 dated
        /// Ano - 1. For example, mesCorrente 3 with 5,000 in each month gives three 5,000 records,
        /// nine zero records and an fs12_total of 15,000.
        /// </summary>
        public void adicionarValoresFolha(int mesCorrente) {
            MemoriaCalculo mem;
            decimal folhaTotal = 0;
            decimal folha = 0;
            long anoSaldo = 0;
            for (int mes = 0; mes < 12; mes++)
            {
                anoSaldo = mes < mesCorrente ? Ano : (Ano - 1);
                folha = mes < mesCorrente ? FolhaTotal.Valores[mes] : 0;
               
                folhaTotal += folha;
                mem = new MemoriaCalculo
                {
                    CodigoImposto = 44,
                    Mes = mesCorrente + 1,
                    ValorInterno = 0,
                    ValorExterno = 0,
                    ValorTotal = folha,
                    Tipo = "S",
                    TipoSaldo = "fs12",
                    periodoSaldo = DateTime.Parse(string.Format("{0}-{1}-01", anoSaldo, mes + 1))
                };
              
                this.MemoriaCalculoCollection.Add(mem);
            }

            mem = new MemoriaCalculo
            {
                CodigoImposto = 44,
                Mes = mesCorrente + 1,
                ValorInterno = 0,
                ValorExterno = 0,
                ValorTotal = folhaTotal,
                Tipo = "S",
                TipoSaldo = "fs12_total"
            };
           
            this.MemoriaCalculoCollection.Add(mem);
        }

        /// <summary>
        /// JsonConvert includes every public field and property, so the output also carries the
        /// whole memory collection.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
        public string FatorRToJson()
        {
            return JsonConvert.SerializeObject(this.FatorR);
        }
        public string MemoriaCalculoToJson()
        {
            return JsonConvert.SerializeObject(this.MemoriaCalculoCollection);
        }


    }
}
