/*
 * Holds three fractions between 0 and 1: a share of gross revenue and the reductions for IBS and
 * CBS. Each setter clamps its input into that range before storing it. Because the property
 * setters are private, the Set methods are the only way to change a value.
 */
using System;

namespace Renrator.Escrita.Tax.Planning
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PercentualReducao
    {
        public Decimal PercentualReceitaBruta { get; private set; }
        public Decimal PercentualReducaoIBS { get; private set; }
        public Decimal PercentualReducaoCBS { get; private set; }

        public PercentualReducao()
        {
            PercentualReceitaBruta = Decimal.Zero;
            PercentualReducaoIBS = Decimal.Zero;
            PercentualReducaoCBS = Decimal.Zero;
        }

        public void SetPercentualReceitaBruta(Decimal percentual)
        {
            percentual = TratarValorPorcentagem(percentual);
            PercentualReceitaBruta = percentual;
        }

        public void SetPercentualReducaoIBS(Decimal percentual)
        {
            percentual = TratarValorPorcentagem(percentual);
            PercentualReducaoIBS = percentual;
        }

        public void SetPercentualReducaoCBS(Decimal percentual)
        {
            percentual = TratarValorPorcentagem(percentual);
            PercentualReducaoCBS = percentual;
        }

        /// <summary>
        /// Example: 1.5 becomes 1, -0.2 becomes 0, and 0.3 is kept. A value given as a whole
        /// percentage, such as 30, is also cut to 1.
        /// </summary>
        private Decimal TratarValorPorcentagem(Decimal percentual)
        {
            if (percentual < Decimal.Zero)
            {
                percentual = Decimal.Zero;
            }

            if (percentual > Decimal.One)
            {
                percentual = Decimal.One;
            }

            return percentual;
        }
    }
}
