using System;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    /// <summary>
    /// Classe para tratar os valores da receita bruta divididas em meses
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class ReceitasAno
    {
        public int Ano { get; set; }

        public string TipoMovimento { get; set; }

        //RECEITA BRUTA VALORES
		public decimal[] Valores { get; set; }

        public decimal[] ValoresIPI { get; set; }

        public decimal[] ValoresIcmsST { get; set; }
		
		/// <summary>
        /// SEMPRE CHAMAR O CONSTRUTOR
		/// </summary>
		public ReceitasAno ()
		{
			this.Valores = new decimal[12];
            this.ValoresIPI = new decimal[12];
            this.ValoresIcmsST = new decimal[12];
        }

        /// <summary>
        /// SEMPRE CHAMAR O CONSTRUTOR
		/// </summary>
		public ReceitasAno (int ano) : this()
		{
			this.Ano = ano;
		}

        /// <summary>
        /// Adiciona uma nova receita para um determinado mês.
        /// </summary>
        /// <param name="mes">O mês da receita (1-12).</param>
        /// <param name="valor">O valor da receita.</param>
        public void AdicionaReceita(int mes, decimal valor)
        {
            decimal valorIpi = 0;
            decimal valorIcmsSt = 0;
            // Resets IPI and ICMS-ST for that month to zero.
            AdicionaReceitaIpiIcmsSt(mes, valor, valorIpi, valorIcmsSt);
        }

        public void AdicionaReceitaIpiIcmsSt(int mes, decimal valor, decimal valorIpi, decimal valorIcmsSt)
        {
            // Takes a 1-based month (1..12) and stores it at index 0..11; the calculation classes
            // index these arrays directly from 0.
            int index = mes - 1;

            if (mes < 1 || mes > 12)
            {
                throw new ArgumentOutOfRangeException(nameof(mes), "Mês deve estar entre 1 e 12.");
            }

            // Overwrites the month rather than adding, so a second call for the same month
            // replaces the earlier value.
            Valores[index] = valor;
            ValoresIPI[index] = valorIpi;
            ValoresIcmsST[index] = valorIcmsSt;
        }
    }
}
