/*
 * Holds the string codes stored in MemoriaCalculo entries. Single-letter values go into Tipo, and
 * lower-case keys go into TipoSaldo to label what each entry holds. Calculators and lookups match
 * entries by these exact strings. Changing a value therefore changes the JSON output and breaks
 * matching, such as the DADOS_ANEXO check in atualizarImpostoReparticaoMemoriaCalculo.
 */
using System;

namespace Renrator.Escrita.Tax.Planning
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class Constantes
    {
        /// <summary>
        /// Single-letter Tipo codes. criarMemoriaCalculoFolha sets FOLHA_MENSAL on each payroll
        /// entry, and the ISS calculator passes DEBITO and SALDO.
        /// </summary>
        public const String DEBITO = "D";
        public const String CREDITO = "C";
        public const String FOLHA_MENSAL = "F";
        public const String SALDO = "S";
        public const String RECEITA = "R";
        public const String DESPESA = "X";

        /// <summary>
        /// Keys stored in TipoSaldo. criarMemoriaCalculoDadosAnexo also writes DEBITO_SAIDA into
        /// Tipo.
        /// </summary>
        public const String DEBITO_SAIDA = "debito_saida";
        public const String DEBITO_ENTRADA = "debito_entrada";
        public const String CREDITO_ENTRADA_DEVOLUCAO = "credito_entrada_devolucao";
        public const String CREDITO_ENTRADA = "credito_entrada";
        public const String TOTAL_DEBITO = "total_debito";
        public const String TOTAL_CREDITO = "total_credito";
        public const String SALDO_DEVEDOR = "saldo_devedor";
        public const String SALDO_CREDOR = "saldo_credor";
        public const String VALOR_SALDO_IRPJ = "saldo_irpj";
        public const String VALOR_ADICIONAL_IRPJ = "valor_adicional_irpj";
        public const String RECEITA_BRUTA = "receita_bruta";
        public const String TRIBUTOS_SAIDA = "tributo_saida";
        public const String TRIBUTOS_FOLHA = "tributo_folha";
        public const String CUSTO_E_DESPESA = "custo_despesa";
        public const String TOTAL_RECEITA = "total_receita";
        public const String TOTAL_DESPESA = "total_despesa";
        /// <summary>
        /// The seven payroll keys written by CalculoAnualINSS, which records all seven for every
        /// month whichever path that month takes.
        /// </summary>
        public const String VALOR_FOLHA_SALARIO = "valor_folha_salario";
        public const String VALOR_FOLHA_CONTRIBUINTE = "valor_folha_contribuinte";
        public const String VALOR_TOTAL_FOLHA = "valor_total_folha";
        public const String VALOR_INSS_PATRONAL_RECOLHER = "valor_inss_patronal_recolher";
        public const String VALOR_INSS_RAT_TERCEIROS_RECOLHER = "valor_rat_terceiros_recolher";
        public const String VALOR_INSS_RECOLHER = "valor_inss_recolher";
        public const String VALOR_INSS_RECOLHER_FOLHA = "valor_inss_recolher_folha";
        public const String RECEITA_BRUTA_APURACAO = "receita_bruta_apuracao";
        public const String RECEITA_BRUTA_ACUMULADA = "receita_bruta_acumulada";
        public const String FAIXA_ENQUADRAMENTO = "faixa_enquadramento";
        public const String RECEITA_BRUTA_ACUMULADA_CORRENTE = "receita_bruta_acumulada_corrente";
        public const String RECEITA_BRUTA_ACUMULADA_ANTERIOR = "receita_bruta_acumulada_anterior";
        public const String FATOR_R = "fator_r";
        public const String VALOR_FOLHA_ULTIMO_DOZE_MESES = "valor_folha_ultimo_doze_meses";
        public const String RBT12 = "rbt12";
        public const String RBT12_TOTAL = "rbt12_total";
        public const String FS12 = "fs12";
        public const String FS12_TOTAL = "fs12_total";
        /// <summary>
        /// Marks annex entries; atualizarImpostoReparticaoMemoriaCalculo updates only entries whose
        /// TipoSaldo equals this.
        /// </summary>
        public const String DADOS_ANEXO = "dados_anexo";
    }
}
