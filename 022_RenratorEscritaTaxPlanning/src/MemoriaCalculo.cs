/*
 * One row of a tax calculation's record: a month, the tax code, two type strings, and the amounts
 * that apply to that kind of row. The constructor leaves every amount at zero and sets
 * ImpostoPartilha and TipoAnexo to empty, while Tipo and TipoSaldo stay null until a factory sets
 * them. Five factory methods each fill a different subset, for ledger, annex, payroll and two
 * simple-regime row kinds; fields a factory does not set keep the constructor's values. Each
 * factory turns the caller's zero-based month index into a one-based Mes.
 */
using System;

namespace Renrator.Escrita.Tax.Planning
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class MemoriaCalculo
    {
        public long CodigoImposto { get; set; }
        /// <summary>
        /// One-based calendar month; atualizarImpostoReparticaoMemoriaCalculo relies on this when
        /// it compares against a zero-based index.
        /// </summary>
        public int Mes { get; set; }
        public long Atividade { get; set; }
        public String Tipo { get; set; }
        public String TipoSaldo { get; set; }
        public Decimal ValorContabil { get; set; }
        public Decimal BaseCalculo { get; set; }
        public Decimal Aliquota { get; set; }
        public Decimal Reducao { get; set; }
        public Decimal Presuncao { get; set; }
        public Decimal Valor { get; set; }
        public Decimal ValorInterno { get; set; }
        public Decimal ValorExterno { get; set; }
        public Decimal ValorTotal { get; set; }
        public Decimal InicioFaixaInterno { get; set; }
        public Decimal InicioFaixaExterno { get; set; }
        public Decimal FimFaixaInterno { get; set; }
        public Decimal FimFaixaExterno { get; set; }
        /// <summary>
        /// Newtonsoft uses property names as JSON keys, so this key appears in lower camel case
        /// unlike the others.
        /// </summary>
        public DateTime periodoSaldo { get; set; }
        public long Anexo { get; set; }
        public long Secao { get; set; }
        public long Tabela { get; set; }
        public String TipoAnexo { get; set; }
        /// <summary>
        /// Tax name matched by atualizarImpostoReparticaoMemoriaCalculo; an empty value keeps an
        /// annex entry from being updated.
        /// </summary>
        public String ImpostoPartilha { get; set; }

        public MemoriaCalculo()
        {
            this.Valor = Decimal.Zero;
            this.Reducao = Decimal.Zero;
            this.Aliquota = Decimal.Zero;
            this.Presuncao = Decimal.Zero;
            this.BaseCalculo = Decimal.Zero;
            this.ValorContabil = Decimal.Zero;
            this.ValorInterno = Decimal.Zero;
            this.ValorExterno = Decimal.Zero;
            this.ValorTotal = Decimal.Zero;
            this.InicioFaixaInterno = Decimal.Zero;
            this.FimFaixaInterno = Decimal.Zero;
            this.InicioFaixaExterno = Decimal.Zero;
            this.InicioFaixaInterno = Decimal.Zero;
            // new DateTime() equals DateTime.MinValue, which every entry not built by
            // criarMemoriaCalculoSimplesNacionalComPeriodo keeps.
            this.periodoSaldo = new DateTime();
            this.Anexo = 0;
            this.Tabela = 0;
            this.Secao = 0;
            this.ImpostoPartilha = "";
            this.TipoAnexo = "";
        }

        /// <summary>
        /// The factories are instance methods that ignore the receiver's own fields and return a
        /// fresh object, so callers use new MemoriaCalculo() only to reach them.
        /// </summary>
        public MemoriaCalculo criarMemoriaCalculo(int mes, long imposto, String tipo, String tipoSaldo, long atividade, decimal valorContabil, decimal presuncao, decimal baseCalculo, decimal aliquota, decimal valor, decimal reducao)
        {
            MemoriaCalculo memoriaCalculo = new MemoriaCalculo();
            // A zero-based index comes in and a one-based month is stored, so mes 11 becomes 12.
            memoriaCalculo.Mes = (mes + 1);
            memoriaCalculo.CodigoImposto = imposto;
            memoriaCalculo.Tipo = tipo;
            memoriaCalculo.TipoSaldo = tipoSaldo;
            memoriaCalculo.Atividade = atividade;
            memoriaCalculo.ValorContabil = valorContabil;
            memoriaCalculo.Presuncao = presuncao;
            memoriaCalculo.BaseCalculo = baseCalculo;
            memoriaCalculo.Aliquota = aliquota;
            memoriaCalculo.Valor = valor;
            memoriaCalculo.Reducao = reducao;

            return memoriaCalculo;
        }

        public MemoriaCalculo criarMemoriaCalculoDadosAnexo(int mes, long imposto, String impostoPartilha, decimal baseCalculo, decimal aliquota, decimal valor, long anexo, long secao, long tabela)
        {
            MemoriaCalculo memoriaCalculo = new MemoriaCalculo();
            memoriaCalculo.CodigoImposto = imposto;
            memoriaCalculo.Mes = (mes + 1);
            memoriaCalculo.BaseCalculo = baseCalculo;
            memoriaCalculo.Aliquota = aliquota;
            memoriaCalculo.Valor = valor;
            // Annex rows get Tipo DEBITO_SAIDA and TipoSaldo DADOS_ANEXO, which is what the
            // repartition update looks for.
            memoriaCalculo.Tipo = Constantes.DEBITO_SAIDA;
            memoriaCalculo.TipoSaldo = Constantes.DADOS_ANEXO;
            memoriaCalculo.Anexo = anexo;
            memoriaCalculo.Secao = secao;
            memoriaCalculo.Tabela = tabela;
            memoriaCalculo.ImpostoPartilha = impostoPartilha;

            return memoriaCalculo;
        }
        /// <summary>
        /// Payroll rows leave ValorContabil, Presuncao and Reducao at zero, and Tipo is fixed to
        /// FOLHA_MENSAL.
        /// </summary>
        public MemoriaCalculo criarMemoriaCalculoFolha(int mes, long imposto, decimal baseCalculo, decimal valor, String tipoSaldo, decimal aliquota)
        {
            MemoriaCalculo memoriaCalculo = new MemoriaCalculo();
            memoriaCalculo.CodigoImposto = imposto;
            memoriaCalculo.Mes = (mes + 1);
            memoriaCalculo.BaseCalculo = baseCalculo;
            memoriaCalculo.Valor = valor;
            memoriaCalculo.TipoSaldo = tipoSaldo;
            memoriaCalculo.Tipo = Constantes.FOLHA_MENSAL;
            memoriaCalculo.Aliquota = aliquota;

            return memoriaCalculo;
        }

        /// <summary>
        /// Simple-regime rows fill only the internal, external and total values; BaseCalculo,
        /// Aliquota and Valor stay zero.
        /// </summary>
        public MemoriaCalculo criarMemoriaCalculoSimplesNacional(int mes, long imposto, decimal valorInterno, decimal valorExterno, decimal valorTotal, String tipo, String tipoSaldo)
        {
            MemoriaCalculo memoriaCalculo = new MemoriaCalculo();
            memoriaCalculo.CodigoImposto = imposto;
            memoriaCalculo.Mes = (mes + 1);
            memoriaCalculo.ValorInterno = valorInterno;
            memoriaCalculo.ValorExterno = valorExterno;
            memoriaCalculo.ValorTotal = valorTotal;
            memoriaCalculo.Tipo = tipo;
            memoriaCalculo.TipoSaldo = tipoSaldo;

            return memoriaCalculo;
        }
        /// <summary>
        /// Identical to the factory above, plus periodoSaldo.
        /// </summary>
        public MemoriaCalculo criarMemoriaCalculoSimplesNacionalComPeriodo(int mes, long imposto, decimal valorInterno, decimal valorExterno, decimal valorTotal, String tipo, String tipoSaldo, DateTime periodoSaldo)
        {
            MemoriaCalculo memoriaCalculo = new MemoriaCalculo();
            memoriaCalculo.CodigoImposto = imposto;
            memoriaCalculo.Mes = (mes + 1);
            memoriaCalculo.ValorInterno = valorInterno;
            memoriaCalculo.ValorExterno = valorExterno;
            memoriaCalculo.ValorTotal = valorTotal;
            memoriaCalculo.Tipo = tipo;
            memoriaCalculo.TipoSaldo = tipoSaldo;
            memoriaCalculo.periodoSaldo = periodoSaldo;

            return memoriaCalculo;
        }
    }
}
