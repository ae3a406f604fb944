/*
 * Computes monthly service tax as a flat percentage of services gross revenue, from
 * InicioMesApuracao through December. For each month it writes the amount to ValorDevedor and adds
 * two memory entries.
 */
namespace Renrator.Escrita.Tax.Planning
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class CalculoAnualISS : CalculoImposto
    {
        public CalculoAnualISS() { }

        public override void Calcula()
        {
            // Months before InicioMesApuracao are left untouched and keep whatever ValorDevedor
            // held, which is zero from the base constructor. A start above 11 computes nothing.
            for (int i = this.InicioMesApuracao; i <= 11; i++)
            {
                CalculaISS(i);
            }
        }

        private void CalculaISS(int mes)
        {
            decimal valorContabil = this.ReceitaBrutaServicos.Valores[mes];  
            // Example: revenue of 50000 with Imposto.Aliquota 5 gives 50000 × 0.05 = 2500.
            decimal aliquotaISS = Imposto.Aliquota / 100m;
            ValorDevedor[mes] = valorContabil * aliquotaISS;

            adicionarMemoriaCalculo(
                mes,
                0,              // Mem.Ref
                0,              // Presunção
                valorContabil,  // Base de Cálculo
                ValorDevedor[mes], // Valor
                0,              // Redução
                Imposto.Aliquota,  // Alíquota
                0,              // Arividade
                Constantes.DEBITO, "debito_saida"            // Tipo Saldo
            );

            // The balance entry repeats the debit amount unchanged and carries neither a base nor
            // a rate.
            adicionarMemoriaCalculo(
                mes,
                0,              // Mem.Ref
                0,              // Presunção
                0,              // Base de Cálculo
                ValorDevedor[mes], // Valor
                0,              // Redução
                0,              // Alíquota
                0,              // Arividade
                Constantes.SALDO, "saldo_devedor"        // Tipo Saldo
            );
        }




    }
}
