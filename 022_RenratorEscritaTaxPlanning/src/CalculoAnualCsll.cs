using Renrator.Escrita.Tax.Planning;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    /// <summary>
    /// Calcula apenas CSll como exemplo
    /// </summary>
    /// 
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class CalculoAnualCSLL : CalculoImposto
    {
        private decimal ValorTotalReceitaAnual;
        private decimal ValorLimiteFaturamentoAnual;
        private decimal ValorExcedenteReceitaAnual;
        private decimal ValorExcedenteReceitaTrimestralAnual;
        private decimal[] ValorLimiteFaturamentoTrimestral;
        private decimal[] ValorExcedenteReceitaTrimestral;
        private decimal[] ValorReceitaTrimestral;

        public PercentualPresuncaoCollection Presuncao { get; set; }
        
        private decimal[] Receitas { get; set; }
        private decimal[] Devolucoes { get; set; }
        private decimal[] Tributos { get; set; }
        private decimal[] TributosFolha { get; set; }
        public ReceitasAno DebitoPisSaidas { get; set; }
        public ReceitasAno CreditoPisDevolucao { get; set; }
        public ReceitasAno DebitoCofinsSaidas { get; set; }
        public ReceitasAno CreditoCofinsDevolucao { get; set; }
        public ReceitasAno DebitoIPISaidas { get; set; }
        public ReceitasAno CreditoIPIDevolucao { get; set; }
        public ReceitasAno DebitoIcmsSaidas { get; set; }
        public ReceitasAno CreditoIcmsDevolucao { get; set; }
        public ReceitasAno DebitosCBSSaidas { get; set; }
        public ReceitasAno DebitosIBSSaidas { get; set; }
        public ReceitasAno valorISS { get; set; }
        public ReceitasAno valorINSS { get; set; }
        public ReceitasAno Despesas { get; set; }
        public ReceitasAno ValorFolhaSalario { get; set; }
        public ReceitasAno ValorFolhaContribuinte { get; set; }
        public ReceitasAno ValorFolhaDemaisTributos { get; set; }
        public int QuantidadeTrimestreDaEmpresa { get; set; }

        public CalculoAnualCSLL()
        {
            Receitas = new decimal[12];
            Devolucoes = new decimal[12];
            Tributos = new decimal[12];
            TributosFolha = new decimal[12];

            valorISS = new ReceitasAno();

            DebitoPisSaidas = new ReceitasAno();
            CreditoPisDevolucao = new ReceitasAno();
            DebitoCofinsSaidas = new ReceitasAno();
            CreditoCofinsDevolucao = new ReceitasAno();
            DebitoIPISaidas = new ReceitasAno();
            CreditoIPIDevolucao = new ReceitasAno();
            DebitoIcmsSaidas = new ReceitasAno();
            CreditoIcmsDevolucao = new ReceitasAno();

            DebitosIBSSaidas = new ReceitasAno();
            DebitosCBSSaidas = new ReceitasAno();

            Despesas = new ReceitasAno();
            valorINSS = new ReceitasAno();
            ValorFolhaSalario = new ReceitasAno();
            ValorFolhaContribuinte = new ReceitasAno();
            ValorFolhaDemaisTributos = new ReceitasAno();

            ValorTotalReceitaAnual = 0;
            ValorLimiteFaturamentoAnual = 0;
            ValorLimiteFaturamentoTrimestral = new decimal[12];
            ValorExcedenteReceitaAnual = 0;
            ValorExcedenteReceitaTrimestralAnual = 0;
            ValorExcedenteReceitaTrimestral = new decimal[12];
            ValorReceitaTrimestral = new decimal[12];

            // The quarter count defaults to 4, so the full annual limit applies unless the caller
            // changes it.
            QuantidadeTrimestreDaEmpresa = 4;
        }

        /// <summary>
        /// Calcula a CSLL de cada trimestre
        /// </summary>
        public override void Calcula()
        {
            // This must run before the month loop, because CalculaCSLL reads the per-quarter
            // receipts and excess it fills.
            popularValoresParaCalculoDaMajoracao();

            for (var trimestre = 0; trimestre <= 11; trimestre++)
            {
                SomaReceitas(trimestre);
                SomaDevolucoes(trimestre);
                SomaTributosFolha(trimestre);

                // Months are indexed 0 to 11, so indexes 2, 5, 8 and 11 close the quarters ending
                // in March, June, September and December.
                switch (trimestre)
                {
                    case 2:
                    case 5:
                    case 8:
                    case 11:
                        // Taxes are summed into the quarter-end slot before CalculaCSLL, which
                        // reads them for the real-profit deduction.
                        CalculaTributosTrimestre(trimestre);
                        CalculaCSLL(trimestre);
                        break;
                }
            }
        }

        private void popularValoresParaCalculoDaMajoracao()
        {
            // Calcula majoração apenas quando o ano for maior que 2025
            if(Ano < 2026)
            {
                UtilizaCalculoComMajoracao = false;
            }

            // Não pode utilizar o calculo quando os trimestres da empresa foram limpos ou nunca sofreram alteração
            if(QuantidadeTrimestreDaEmpresa == 0)
            {
                UtilizaCalculoComMajoracao = false;
            }

            // The surcharge needs Ano of at least 2026 and a nonzero quarter count. Either
            // condition turns the flag off here before anything else reads it.
            if(!UtilizaCalculoComMajoracao)
            {
                return;
            }

            // Serão R$ 1.250.000,00 para cada trimestre de atividade da empresa
            ValorLimiteFaturamentoAnual = 0;
            ValorTotalReceitaAnual = 0;
            ValorExcedenteReceitaTrimestralAnual = 0;
            for(var qtdTrimestre = 1; qtdTrimestre <= QuantidadeTrimestreDaEmpresa; qtdTrimestre ++)
            {
                // The annual limit is 1,250,000 per active quarter. Example: 3 quarters give
                // 3,750,000.
                ValorLimiteFaturamentoAnual += new decimal(1250000);
            }

            // Trimestres pagos em Março - R$ 1250000
            ValorLimiteFaturamentoTrimestral[2] = new decimal(1250000);

            // Trimestres pagos em Junho - R$ 1250000
            ValorLimiteFaturamentoTrimestral[5] = new decimal(1250000);

            // Trimestres pagos em Setembro - R$ 1250000
            ValorLimiteFaturamentoTrimestral[8] = new decimal(1250000);

            // Trimestres pagos em Dezembro - R$ 1250000
            ValorLimiteFaturamentoTrimestral[11] = new decimal(1250000);

            var primeiraParcela = 0;

            // Em 2026 o trimestre encerrado em Março não entra na soma da majoração da CSLL
            if(Ano == 2026)
            {
                // A zero limit plus the loop starting at index 3 means the March quarter is never
                // summed or compared in 2026.
                ValorLimiteFaturamentoTrimestral[2] = 0;

                // A soma começa a partir de Abril de 2026
                primeiraParcela = 3;
            }

            for(var trimestre = primeiraParcela; trimestre <= 11; trimestre ++)
            {
                switch (trimestre)
                {
                    // Se for março, junho, setembro ou Dezembro ai sim considera o trimestre inteiro para obter o valor do trimestre da receita
                    case 2:
                    case 5:
                    case 8:
                    case 11:
                        // Soma todas as receitas no trimestre e compara com o limite, o que excedeu, paga CSLL, o que não excedeu, considera do seguinte
                        decimal ReceitasDoTrimestre = 0;
                        foreach(PercentualPresuncao presuncao in Presuncao)
                        {
                            var percentual = presuncao.PercentualReceitaBruta;
                            var percentualPresuncao = presuncao.PresuncaoCSLL;
                            decimal receitaTrimestrePresuncao = 0;

                            // A presumption of 0 or 1 leaves the activity out of the quarter's
                            // receipts, so it neither uses up the limit nor adds excess.
                            if(percentualPresuncao == 0 || percentualPresuncao == 1)
                            {
                                // Existem algumas atividades que não tem a presunção e não terão o excedente
                                continue;
                            }
                            
                            // Suas receitas são a soma direta apenas dos CFOPs definidos em "Considerar CFOPs"
                            receitaTrimestrePresuncao = CalcularReceitasFiltradasTrimestre(trimestre, presuncao.ConsiderarCFOPs);
                            
                            // Vamos subtrair as devoluções respeitando o mesmo filtro dos CFOPs
                            decimal devolucaoTrimestrePresuncao = CalcularDevolucoesFiltradasTrimestre(trimestre, presuncao.ConsiderarCFOPs);
                            receitaTrimestrePresuncao -= devolucaoTrimestrePresuncao;

                            // Zera valores negativos se houver
                            if(receitaTrimestrePresuncao < 0)
                            {
                                receitaTrimestrePresuncao = 0;
                            }

                            // Agregando todas as receitas iniciais para ratear a receita no cálculo da CSLL devidamente definido
                            ReceitasDoTrimestre += receitaTrimestrePresuncao * percentual;
                        }
                        
                        ValorExcedenteReceitaTrimestral[trimestre] = 0;

                        // Nesse trimestre ultrapassou o valor do limite da majoração da CSLL
                        if (ReceitasDoTrimestre > ValorLimiteFaturamentoTrimestral[trimestre])
                        {
                            // Tem o excedente da majoração da CSLL
                            ValorExcedenteReceitaTrimestral[trimestre] = ReceitasDoTrimestre - ValorLimiteFaturamentoTrimestral[trimestre];
                            
                            // Agregado o excedente da receita trimestral para no final obter o percentual que cada trimestre representa para ratear a receita do trimestre referente ao excedente no cálculo da CSLL
                            if(trimestre != 11)
                            {
                                // December's excess is left out of this sum, so the sum covers
                                // only the first three quarters and is later compared with the
                                // annual excess to redistribute it.
                                ValorExcedenteReceitaTrimestralAnual += ValorExcedenteReceitaTrimestral[trimestre];
                            }
                        }
                        else // Não ultrapassou o limite, o que sobrou vai para o próximo trimestre
                        {
                            // O Mês de Dezembro, não passa para o próximo para somar o dele
                            if (trimestre != 11 && ReceitasDoTrimestre > 0)
                            {
                                int ajuste = 3;
                                // Unused limit carries into the next quarter-end slot (index + 3),
                                // so a short quarter raises the next one's limit. Example:
                                // 1,000,000 of receipts against 1,250,000 adds 250,000, giving the
                                // next quarter 1,500,000. A quarter with zero receipts carries
                                // nothing, and December carries nothing because no slot follows
                                // it.
                                ValorLimiteFaturamentoTrimestral[trimestre + ajuste] += ValorLimiteFaturamentoTrimestral[trimestre] - ReceitasDoTrimestre;
                            }
                        }

                        ValorReceitaTrimestral[trimestre] = ReceitasDoTrimestre;
                        ValorTotalReceitaAnual += ReceitasDoTrimestre;
                        ReceitasDoTrimestre = 0;
                        break;
                }
            }
            
            // This can be negative when receipts stay under the limit, and CalculaCSLL then
            // applies no surcharge. Example: 4 quarters give a limit of 5,000,000, so receipts of
            // 5,600,000 leave 600,000 of excess.
            ValorExcedenteReceitaAnual = ValorTotalReceitaAnual - ValorLimiteFaturamentoAnual;
        }

        private void CalculaCSLL(int mes)
        {
            // Receipts and returns for all three months are already filled, since the loop adds
            // each month before reaching the quarter end.
            decimal receitaTrimestre = Receitas[mes - 2] + Receitas[mes - 1] + Receitas[mes];
            decimal devolucoesTrimestre = Devolucoes[mes - 2] + Devolucoes[mes - 1] + Devolucoes[mes];

            // Se devoluções maiores que receitas não paga (zerado)
            if (devolucoesTrimestre > receitaTrimestre)
            {
                // When returns exceed receipts, the quarter owes nothing and no memory record is
                // written.
                ValorDevedor[mes] = 0;
                return;
            }

            // Lucro Real
            if ("R".Equals(this.Regime, StringComparison.OrdinalIgnoreCase))
            {
                CalculaCSLLLucroReal(mes, receitaTrimestre, devolucoesTrimestre);
                return;
            }

            // Regime Presumido
            if (Presuncao.Count() == 0)
            {
                ValorDevedor[mes] = 0;
                return;
            }

            ValorDevedor[mes] = 0;
            decimal calculoReceita = 0;
            decimal calculoReceitaTrimestreAtividade = 0;
            foreach (PercentualPresuncao presuncao in Presuncao)
            {
                var percentual = presuncao.PercentualReceitaBruta;
                var percentualPresuncao = presuncao.PresuncaoCSLL;

                // Unlike the limit pass, a presumption of 1 is still taxed here. It only skips the
                // excess split, which needs a value below 1.
                if (percentualPresuncao == 0)
                {
                    // Existem algumas atividades que não tem a presunçãe não terão o excedente
                    continue;
                }

                // Suas receitas são a soma direta apenas dos CFOPs definidos em "Considerar CFOPs"
                decimal ReceitaSelecionada = CalcularReceitasFiltradasTrimestre(mes, presuncao.ConsiderarCFOPs);
                
                // Vamos subtrair as devoluções respeitando o mesmo filtro dos CFOPs
                decimal DevolucoesSelecionadas = CalcularDevolucoesFiltradasTrimestre(mes, presuncao.ConsiderarCFOPs);
                decimal ReceitaBrutaValida = ReceitaSelecionada - DevolucoesSelecionadas;
                
                // Ajustes de memória e aplicação do percentual para cada atividade da fiscal
                decimal calculoReceitaTrimestre = 0;
                decimal calculoReceitaTrimestreExcedente = 0;
                decimal calculoReceitaTrimestreExcedenteAtividade = 0;

                decimal calculoReceitaTrimestreCalculado = ReceitaBrutaValida * percentual;

                // Só calcula quando o resultado for positivo
                if(calculoReceitaTrimestreCalculado > 0)
                {
                    // Cálculo da majoração da CSLL que 2026 já começa 1.25
                    if (UtilizaCalculoComMajoracao)
                    {
                        // Se tiver excedente ai calcula todo o baseado na nova legislação da CSLL, antes de Abril não existe cálculo
                        if (ValorExcedenteReceitaAnual > 0 && (mes != 2 || (mes == 2 && Ano > 2026)))
                        {
                            // Existem algumas atividades que não tem a presunção
                            if (percentualPresuncao < 1)
                            {
                                // Cálculo do Excedente da As receitas selecionadas
                                // Dependendo da quantidade de meses cadastrada, são R$ 1.250.000 (Hum milhão e duzentos e cinquenta mil reais) de cada mês, ao se comparar com o fluxo de caixa, o excedente é o que restar. Abaixo do valor não paga CSLL associado na majoração
                                decimal ReceitaDoTrimestre = ValorReceitaTrimestral[mes];
                                decimal PercentualSobreTodasAsReceitasDoTrimestre = 0;
                                if(ReceitaDoTrimestre > 0)
                                {
                                    // This is the activity's share of the quarter's receipts.
                                    // Rounding to 6 places, then to 2 places in percent, keeps 4
                                    // decimals of the fraction. Example: 300,000 / 900,000 =
                                    // 0.333333, which becomes 33.33 and then 0.3333.
                                    PercentualSobreTodasAsReceitasDoTrimestre = decimal.Round(calculoReceitaTrimestreCalculado / ReceitaDoTrimestre, 6);
                                    // por precaução de meses em dizima periódica
                                    PercentualSobreTodasAsReceitasDoTrimestre = decimal.Round(PercentualSobreTodasAsReceitasDoTrimestre * 100, 2);
                                    PercentualSobreTodasAsReceitasDoTrimestre /= 100;
                                }
                                
                                calculoReceitaTrimestreExcedente = PercentualSobreTodasAsReceitasDoTrimestre * ValorExcedenteReceitaTrimestral[mes];
                                
                                // Média do excedente do que sobrou da receita trimestral da Atividade, sobre o que restou no total, em % e distribuir o excedente
                                if(ValorExcedenteReceitaTrimestralAnual > ValorExcedenteReceitaAnual && mes != 11)
                                {
                                    // % Representa no excedente anual sobre o excedente do trimestre. Utilizado para distribuir de forma justa a receita do trimetre no percentual da atividade vs o excedente pago na CSLL anual vs excedente trimestral de todos
                                    decimal percentualExcedenteDoTrimestreSobreOExcedenteDoAno = decimal.Round(calculoReceitaTrimestreExcedente / ValorExcedenteReceitaTrimestralAnual, 6);
                                    // por precaução de meses em dizima periódica
                                    percentualExcedenteDoTrimestreSobreOExcedenteDoAno = decimal.Round(percentualExcedenteDoTrimestreSobreOExcedenteDoAno * 100, 2);
                                    percentualExcedenteDoTrimestreSobreOExcedenteDoAno /= 100;

                                    // Distribui o excedente anual conforme o percentual do excedente do trimestre sobre o excedente do ano
                                    calculoReceitaTrimestreExcedente = ValorExcedenteReceitaAnual * percentualExcedenteDoTrimestreSobreOExcedenteDoAno;
                                }

                                // Percentual da presunção da atividade acrescido de 10%, limitado a 100%
                                calculoReceitaTrimestreExcedenteAtividade = presuncao.PresuncaoCSLL * 1.10m;

                                // Menor os 100% que representa 1 no percentual
                                if (calculoReceitaTrimestreExcedenteAtividade > 1)
                                {
                                    calculoReceitaTrimestreExcedenteAtividade = 1;
                                }

                                calculoReceitaTrimestre = calculoReceitaTrimestreExcedente * calculoReceitaTrimestreExcedenteAtividade;
                                
                                // Por precaução tirar o que foi calculado da parte normal, apenas registros que deram debito no trimestre
                                calculoReceitaTrimestreCalculado -= calculoReceitaTrimestreExcedente;
                            }
                        }
                    }

                    calculoReceita += calculoReceitaTrimestreCalculado;
                    var calculoReceitaAtividade = calculoReceitaTrimestreCalculado * percentualPresuncao;
                    calculoReceitaTrimestreAtividade += calculoReceitaAtividade;

                    // Cálculo Final sobre a Receita da Atividade x Percentual da Alíquota de CSLL em %
                    var ValorCSLLDoTrimestre = (calculoReceitaAtividade * (Imposto.Aliquota / 100));
                    ValorDevedor[mes] += ValorCSLLDoTrimestre;

                    // One record is written for the ordinary part, and a second follows only when
                    // there is an excess slice.
                    adicionarMemoriaCalculo(mes, calculoReceitaTrimestreCalculado, percentualPresuncao * 100, calculoReceitaAtividade, ValorCSLLDoTrimestre, 0, Imposto.Aliquota, presuncao.ConsiderarCFOPs, "D", "debito_saida");

                    if (calculoReceitaTrimestreExcedente > 0)
                    {
                        calculoReceita += calculoReceitaTrimestreExcedente;
                        calculoReceitaTrimestreAtividade += calculoReceitaTrimestre;
                        ValorCSLLDoTrimestre = (calculoReceitaTrimestre * (Imposto.Aliquota / 100));

                        ValorDevedor[mes] += ValorCSLLDoTrimestre;

                        adicionarMemoriaCalculo(mes, calculoReceitaTrimestreExcedente, calculoReceitaTrimestreExcedenteAtividade * 100, calculoReceitaTrimestre, ValorCSLLDoTrimestre, 0, Imposto.Aliquota, presuncao.ConsiderarCFOPs, "D", "debito_saida");
                    }
                }
            }

            // Registro do resultado final
            adicionarMemoriaCalculo(mes, calculoReceita, 0, calculoReceitaTrimestreAtividade, ValorDevedor[mes], 0, 0, 0, "S", "saldo_devedor");
        }

        private void CalculaCSLLLucroReal(int mes, decimal receitaTrimestre, decimal devolucoesTrimestre)
        {
            decimal tributosTrimestreTotal = Tributos[mes - 2] + Tributos[mes - 1] + Tributos[mes];
            decimal tributosFolhaTrimestreTotal = TributosFolha[mes - 2] + TributosFolha[mes - 1] + TributosFolha[mes];
            decimal despesasTrimestreTotal = Despesas.Valores[mes - 2] + Despesas.Valores[mes - 1] + Despesas.Valores[mes];
            decimal receitaLiquida = receitaTrimestre - devolucoesTrimestre;

            // Adiciona registros de memória de cálculo
            adicionarMemoriaCalculo(mes, 0, 0, receitaLiquida, 0, 0, this.Imposto.Aliquota, 0, "R", "receita_bruta");
            adicionarMemoriaCalculo(mes, 0, 0, receitaLiquida, 0, 0, this.Imposto.Aliquota, 0, "R", "total_receita");

            // Deduções do Lucro Real
            receitaLiquida = receitaLiquida - (tributosTrimestreTotal + tributosFolhaTrimestreTotal + despesasTrimestreTotal);

            // Alíquota "CSLL em %"
            decimal ValorCSLLDoTrimestre = receitaLiquida * (Imposto.Aliquota / 100);

            // A deduction larger than the net revenue gives no negative tax. It is floored at
            // zero, while the record below still shows the negative base.
            if (ValorCSLLDoTrimestre < 0)
            {
                ValorCSLLDoTrimestre = 0;
            }

            // Adiciona registros de memória de cálculo
            adicionarMemoriaCalculo(mes, 0, 0, tributosTrimestreTotal, 0, 0, this.Imposto.Aliquota, 0, "X", "tributo_saida");
            adicionarMemoriaCalculo(mes, 0, 0, tributosFolhaTrimestreTotal, 0, 0, this.Imposto.Aliquota, 0, "X", "tributo_folha");
            adicionarMemoriaCalculo(mes, 0, 0, despesasTrimestreTotal, 0, 0, this.Imposto.Aliquota, 0, "X", "custo_despesa");
            adicionarMemoriaCalculo(mes, 0, 0, (tributosTrimestreTotal + tributosFolhaTrimestreTotal + despesasTrimestreTotal), 0, 0, this.Imposto.Aliquota, 0, "X", "total_despesa");
            adicionarMemoriaCalculo(mes, 0, 0, receitaLiquida, ValorCSLLDoTrimestre, 0, this.Imposto.Aliquota, 0, "S", "saldo_devedor");

            // Carrega o valor devido em R$, para mes = 3,6,9,12
            ValorDevedor[mes] = ValorCSLLDoTrimestre;
        }

        private decimal CalcularReceitasFiltradasTrimestre(int mesFinal, long considerarCFOPs)
        {
            decimal total = 0;
            for (int m = mesFinal - 2; m <= mesFinal; m++)
            {
                total += CalcularReceitasFiltradas(m, considerarCFOPs);
            }
            return total;
        }

        private decimal CalcularDevolucoesFiltradasTrimestre(int mesFinal, long considerarCFOPs)
        {
            decimal total = 0;
            for (int m = mesFinal - 2; m <= mesFinal; m++)
            {
                total += CalcularDevolucoesFiltradas(m, considerarCFOPs);
            }
            return total;
        }

        /// <summary>
        /// Encapsula a lógica do Filtro de CFOP na primeira array de valores de Receita: (Venda de Mercadorias - Impostos)
        /// </summary>
        private decimal CalcularReceitasFiltradas(int mes, long considerarCFOPs)
        {
            decimal resultado = 0;
            decimal impostosSobreReceita = 0;
            decimal impostosSubstituicaoTributaria = 0;

            // Filter 1 selects commerce, 2 industry and 3 services. Any other value takes all
            // three combined.
            switch (considerarCFOPs)
            {
                case 1:
                    resultado = ReceitaBrutaComercio.Valores[mes];
                    impostosSobreReceita = ReceitaBrutaComercio.ValoresIPI[mes];
                    impostosSubstituicaoTributaria = ReceitaBrutaComercio.ValoresIcmsST[mes];
                    break;
                case 2:
                    resultado = ReceitaBrutaIndustria.Valores[mes];
                    impostosSobreReceita = ReceitaBrutaIndustria.ValoresIPI[mes];
                    impostosSubstituicaoTributaria = ReceitaBrutaIndustria.ValoresIcmsST[mes];
                    break;
                case 3:
                    // Service revenue carries no IPI or ST deduction.
                    resultado = ReceitaBrutaServicos.Valores[mes];
                    break;
                default:
                    resultado = ReceitaBrutaComercio.Valores[mes] + ReceitaBrutaIndustria.Valores[mes] + ReceitaBrutaServicos.Valores[mes];
                    impostosSobreReceita = ReceitaBrutaComercio.ValoresIPI[mes] + ReceitaBrutaIndustria.ValoresIPI[mes];
                    impostosSubstituicaoTributaria = ReceitaBrutaComercio.ValoresIcmsST[mes] + ReceitaBrutaIndustria.ValoresIcmsST[mes];
                    break;
            }

            // IPI and ICMS-ST are taken out of the gross amount before it is used as revenue.
            resultado = resultado - (impostosSobreReceita + impostosSubstituicaoTributaria);

            return resultado;
        }

        /// <summary>
        /// Encapsula a lógica do Filtro de CFOP na primeira array de valores de Devoluções: (Venda de Mercadorias - Impostos)
        /// </summary>
        private decimal CalcularDevolucoesFiltradas(int mes, long considerarCFOPs)
        {
            decimal resultado = 0;
            decimal impostosSobreReceita = 0;
            decimal impostosSubstituicaoTributaria = 0;

            switch (considerarCFOPs)
            {
                case 1:
                    resultado = DevolucoesComercio.Valores[mes];
                    impostosSobreReceita = DevolucoesComercio.ValoresIPI[mes];
                    impostosSubstituicaoTributaria = DevolucoesComercio.ValoresIcmsST[mes];
                    break;
                case 2:
                    resultado = DevolucoesIndustria.Valores[mes];
                    impostosSobreReceita = DevolucoesIndustria.ValoresIPI[mes];
                    impostosSubstituicaoTributaria = DevolucoesIndustria.ValoresIcmsST[mes];
                    break;
                case 3:
                    // Services have no returns, so this filter gives zero.
                    break;
                default:
                    resultado = DevolucoesComercio.Valores[mes] + DevolucoesIndustria.Valores[mes];
                    impostosSobreReceita = DevolucoesComercio.ValoresIPI[mes] + DevolucoesIndustria.ValoresIPI[mes];
                    impostosSubstituicaoTributaria = DevolucoesComercio.ValoresIcmsST[mes] + DevolucoesIndustria.ValoresIcmsST[mes];
                    break;
            }

            resultado = resultado - (impostosSobreReceita + impostosSubstituicaoTributaria);

            return resultado;
        }

        /// <summary>
        /// Soma a Receita Bruta
        /// </summary>
        /// <param name="mes"></param>
        private void SomaReceitas(int mes)
        {
            decimal totalReceita = ReceitaBrutaComercio.Valores[mes] + ReceitaBrutaIndustria.Valores[mes] + ReceitaBrutaServicos.Valores[mes];
            decimal totalImpostoSobreReceita = ReceitaBrutaComercio.ValoresIPI[mes] + ReceitaBrutaIndustria.ValoresIPI[mes];
            decimal totalImpostoSubstituicaoTributaria = ReceitaBrutaComercio.ValoresIcmsST[mes] + ReceitaBrutaIndustria.ValoresIcmsST[mes];
            // Unlike the filtered version, this always sums all three revenue kinds.
            totalReceita = totalReceita - (totalImpostoSobreReceita + totalImpostoSubstituicaoTributaria);

            Receitas[mes] = totalReceita;
        }

        /// <summary>
        /// Soma as Devoluções
        /// </summary>
        /// <param name="mes"></param>
        private void SomaDevolucoes(int mes)
        {
            // Comercio
            decimal totalComercio = DevolucoesComercio.Valores[mes] - (DevolucoesComercio.ValoresIPI[mes] + DevolucoesComercio.ValoresIcmsST[mes]);
            decimal totalIndustria = DevolucoesIndustria.Valores[mes] - (DevolucoesIndustria.ValoresIPI[mes] + DevolucoesIndustria.ValoresIcmsST[mes]);
            Devolucoes[mes] = totalComercio + totalIndustria;
        }

        private void CalculaTributosTrimestre(int mes)
        {
            // Lucro Real
            if ("R".Equals(this.Regime, StringComparison.OrdinalIgnoreCase))
            {
                decimal DebitoPisSaidasTrimestre = DebitoPisSaidas.Valores[mes - 2] + DebitoPisSaidas.Valores[mes - 1] + DebitoPisSaidas.Valores[mes];
                decimal CreditoPisDevolucaoTrimestre = CreditoPisDevolucao.Valores[mes - 2] + CreditoPisDevolucao.Valores[mes - 1] + CreditoPisDevolucao.Valores[mes];

                decimal DebitoCofinsSaidasTrimestre = DebitoCofinsSaidas.Valores[mes - 2] + DebitoCofinsSaidas.Valores[mes - 1] + DebitoCofinsSaidas.Valores[mes];
                decimal CreditoCofinsDevolucaoTrimestre = CreditoCofinsDevolucao.Valores[mes - 2] + CreditoCofinsDevolucao.Valores[mes - 1] + CreditoCofinsDevolucao.Valores[mes];

                decimal DebitoIPISaidasTrimestre = DebitoIPISaidas.Valores[mes - 2] + DebitoIPISaidas.Valores[mes - 1] + DebitoIPISaidas.Valores[mes];
                decimal CreditoIPIDevolucaoTrimestre = CreditoIPIDevolucao.Valores[mes - 2] + CreditoIPIDevolucao.Valores[mes - 1] + CreditoIPIDevolucao.Valores[mes];

                decimal DebitoIcmsSaidasTrimestre = DebitoIcmsSaidas.Valores[mes - 2] + DebitoIcmsSaidas.Valores[mes - 1] + DebitoIcmsSaidas.Valores[mes];
                decimal CreditoIcmsDevolucaoTrimestre = CreditoIcmsDevolucao.Valores[mes - 2] + CreditoIcmsDevolucao.Valores[mes - 1] + CreditoIcmsDevolucao.Valores[mes];

                decimal ValorISSTrimestre = valorISS.Valores[mes - 2] + valorISS.Valores[mes - 1] + valorISS.Valores[mes];

                decimal DebitosIBSSaidasTrimestre = DebitosIBSSaidas.Valores[mes - 2] + DebitosIBSSaidas.Valores[mes - 1] + DebitosIBSSaidas.Valores[mes];
                decimal DebitosCBSSaidasTrimestre = DebitosCBSSaidas.Valores[mes - 2] + DebitosCBSSaidas.Valores[mes - 1] + DebitosCBSSaidas.Valores[mes];

                decimal PisSomaTrimestre = (DebitoPisSaidasTrimestre - CreditoPisDevolucaoTrimestre);
                decimal CofinsSomaTrimestre = (DebitoCofinsSaidasTrimestre - CreditoCofinsDevolucaoTrimestre);
                decimal IPISomaTrimestre = (DebitoIPISaidasTrimestre - CreditoIPIDevolucaoTrimestre);
                decimal ICMSSomaTrimestre = (DebitoIcmsSaidasTrimestre - CreditoIcmsDevolucaoTrimestre);

                // Each tax is floored on its own, so a credit surplus in one tax never reduces the
                // others.
                PisSomaTrimestre = PisSomaTrimestre > 0 ? PisSomaTrimestre : 0;
                CofinsSomaTrimestre = CofinsSomaTrimestre > 0 ? CofinsSomaTrimestre : 0;
                IPISomaTrimestre = IPISomaTrimestre > 0 ? IPISomaTrimestre : 0;
                ICMSSomaTrimestre = ICMSSomaTrimestre > 0 ? ICMSSomaTrimestre : 0;
                ValorISSTrimestre = ValorISSTrimestre > 0 ? ValorISSTrimestre : 0;
                DebitosIBSSaidasTrimestre = DebitosIBSSaidasTrimestre > 0 ? DebitosIBSSaidasTrimestre : 0;
                DebitosCBSSaidasTrimestre = DebitosCBSSaidasTrimestre > 0 ? DebitosCBSSaidasTrimestre : 0;

                // Soma dos saldos positivos de cada tributo no trimestre
                Tributos[mes] = PisSomaTrimestre + CofinsSomaTrimestre + IPISomaTrimestre + ICMSSomaTrimestre + ValorISSTrimestre + DebitosIBSSaidasTrimestre + DebitosCBSSaidasTrimestre;
            }
        }

        private void SomaTributosFolha(int mes)
        {
            // Lucro Real apresentacao especificas
            if ("R".Equals(this.Regime, StringComparison.OrdinalIgnoreCase))
            {
                // Payroll charges are filled only for the real-profit regime. Otherwise they stay
                // zero.
                TributosFolha[mes] = ValorFolhaSalario.Valores[mes] + ValorFolhaContribuinte.Valores[mes] + valorINSS.Valores[mes] + ValorFolhaDemaisTributos.Valores[mes];
            }
        }
    }
}
