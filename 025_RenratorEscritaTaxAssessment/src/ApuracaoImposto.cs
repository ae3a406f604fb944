/*
 * Holds the balances of one tax assessment period and computes the resulting debtor or creditor
 * balance for two taxes. Callers set the input balances on an ApuracaoCBS or ApuracaoIBS object,
 * call Apuracao, then read SaldoDevedor and SaldoCredor or serialize everything with ToJson.
 * Apuracao sums the debit-side and credit-side balances and passes them through the
 * ApuracaoCalculo helper. The result becomes a creditor balance that is never negative and a
 * debtor balance that is zeroed when credit prevails. The two subclasses differ only in that IBS
 * leaves SaldoOutrasDeducoes out of its credits.
 */
using Renrator.Escrita.Tax.Assessment.Properties;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using System.Runtime.InteropServices;

public class ApuracaoImposto
{
    /// <summary>
    /// Each assessment object gets its own calculator, which holds no state and only does the
    /// arithmetic.
    /// </summary>
    public Renrator.Escrita.Tax.Assessment.Apuracao.ApuracaoCalculo _apuracaoCalculo = new Renrator.Escrita.Tax.Assessment.Apuracao.ApuracaoCalculo();
    // Properties
    public decimal SaldoDebitoSaidas { get; set; }
    public decimal SaldoDebitoEntradas { get; set; }
    public decimal SaldoDevolucaoVendas { get; set; }
    public decimal SaldoCredorAnterior { get; set; }
    public decimal SaldoCreditoEntradas { get; set; }
    public decimal SaldoDevolucaoCompras { get; set; }
    public decimal SaldoEstornoDebito { get; set; }
    public decimal SaldoEstornoCredito { get; set; }
    public decimal SaldoDebitoAtivImob { get; set; }
    public decimal SaldoDevolucaoAtivImob { get; set; }
    public decimal SaldoCreditoPresumido { get; set; }    // Lh10
    public decimal SaldoCreditoImportacao { get; set; } // Lh11
    public decimal SaldoOutrasDeducoes { get; set; } //Lh12

    /// <summary>
    /// Outputs of Apuracao; they stay zero until an override runs.
    /// </summary>
    public decimal SaldoDevedor { get; set; }
    public decimal SaldoCredor { get; set; }

    public ApuracaoImposto()
    {

        
        SaldoDebitoSaidas = 0m;
        SaldoDebitoEntradas = 0m;
        SaldoDevolucaoVendas = 0m;
        SaldoCredorAnterior = 0m;
        SaldoCreditoEntradas = 0m;
        SaldoDevolucaoCompras = 0m;
        SaldoEstornoDebito = 0m;
        SaldoEstornoCredito = 0m;
        SaldoDebitoAtivImob = 0m;
        SaldoDevolucaoAtivImob = 0m;

        SaldoDevedor = 0m;
        SaldoCredor = 0m;

        SaldoCreditoPresumido = 0m;
        SaldoCreditoImportacao = 0m;
        SaldoOutrasDeducoes = 0m;
    }

    /// <summary>
    /// The base version changes nothing, so only the subclasses produce SaldoDevedor and
    /// SaldoCredor.
    /// </summary>
    public virtual void Apuracao() { }

    /// <summary>
    /// The anonymous object uses property names as JSON keys and lists the 15 balances, so the
    /// calculator field is not serialized.
    /// </summary>
    public string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(new
        {
            SaldoDebitoSaidas,
            SaldoDebitoEntradas,
            SaldoDevolucaoVendas,
            SaldoCredorAnterior,
            SaldoCreditoEntradas,
            SaldoDevolucaoCompras,
            SaldoEstornoDebito,
            SaldoEstornoCredito,
            SaldoDebitoAtivImob,
            SaldoDevolucaoAtivImob,
            SaldoDevedor,
            SaldoCredor,
            SaldoCreditoPresumido,
            SaldoCreditoImportacao,
            SaldoOutrasDeducoes
        });
    }
}
namespace Renrator.Escrita.Tax.Assessment
{
    /// <summary>
    /// AutoDual exposes the class and its inherited members to COM clients through a dual
    /// interface.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class ApuracaoCBS : ApuracaoImposto
    {
        public ApuracaoCBS()
        {
        }

        public override void Apuracao()
        {
            // SaldoEstornoCredito sits on the debit side and SaldoEstornoDebito on the credit
            // side, because reversing one kind of entry adds to the other.
            decimal totalDebito = SaldoDebitoSaidas + SaldoEstornoCredito + SaldoDebitoAtivImob + SaldoDebitoEntradas;   // Lh7,Lh8,Lh9
            decimal totalCredito = SaldoCredorAnterior + SaldoCreditoEntradas + SaldoEstornoDebito + SaldoDevolucaoAtivImob +
                                  SaldoCreditoPresumido + SaldoCreditoImportacao + SaldoOutrasDeducoes;  // Lh4,Lh5,Lh6, LH10,LH11,LH12

            // This is a signed difference: debit 150 and credit 100 give 50, while debit 100 and
            // credit 150 give -50.
            SaldoDevedor = _apuracaoCalculo.CalculaImposto(totalDebito, totalCredito);
            // This overwrites the property with its net value after the difference above has been
            // taken, so the net value only shows up in ToJson output.
            SaldoDebitoSaidas = _apuracaoCalculo.CalculaImpostoDebitos(SaldoDebitoSaidas, SaldoDevolucaoCompras);  
            SaldoCreditoEntradas = _apuracaoCalculo.CalculaImpostoCreditos(SaldoCreditoEntradas, SaldoDevolucaoVendas); 
            // With the -50 example, SaldoCredor becomes 50; with 50, it stays 0.
            SaldoCredor = _apuracaoCalculo.CalculaSaldoCredor(SaldoDevedor); // O saldo credor é o valor absoluto do imposto calculado, se negativo
            // Any positive SaldoCredor zeroes the debtor balance, so the two outputs are never
            // both positive.
            SaldoDevedor = _apuracaoCalculo.CalculaSaldoDevedor(SaldoDevedor, SaldoCredor);
        }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class ApuracaoIBS : ApuracaoImposto
    {
        public ApuracaoIBS()
        {
        }

        public override void Apuracao()
        {
            decimal totalDebito = SaldoDebitoSaidas + SaldoEstornoCredito + SaldoDebitoAtivImob + SaldoDebitoEntradas;   // Lh7,Lh8,Lh9
            // Unlike CBS, SaldoOutrasDeducoes is not part of the IBS credits.
            decimal totalCredito = SaldoCredorAnterior + SaldoCreditoEntradas + SaldoEstornoDebito + SaldoDevolucaoAtivImob +
                                  SaldoCreditoPresumido + SaldoCreditoImportacao ;  // Lh4,Lh5,Lh6, LH10,LH11

            SaldoDevedor = _apuracaoCalculo.CalculaImposto(totalDebito, totalCredito);
            SaldoDebitoSaidas = _apuracaoCalculo.CalculaImpostoDebitos(SaldoDebitoSaidas, SaldoDevolucaoCompras);
            SaldoCreditoEntradas = _apuracaoCalculo.CalculaImpostoCreditos(SaldoCreditoEntradas, SaldoDevolucaoVendas);
            SaldoCredor = _apuracaoCalculo.CalculaSaldoCredor(SaldoDevedor); // O saldo credor é o valor absoluto do imposto calculado, se negativo
            SaldoDevedor = _apuracaoCalculo.CalculaSaldoDevedor(SaldoDevedor, SaldoCredor);

        }
    }
}

namespace Renrator.Escrita.Tax.Assessment.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.14.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        /// <summary>
        /// Synchronized wraps the single instance so that settings access is serialized across
        /// threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
