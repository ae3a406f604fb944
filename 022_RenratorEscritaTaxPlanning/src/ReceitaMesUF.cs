using System;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    /// <summary>
    /// Classe que representa uma Receita Mensal entre Estados.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class ReceitaMesUF
    {
        /// <summary>
        /// Estado de origem da receita.
        /// </summary>
        public string UfOrigem { get; set; }

        /// <summary>
        /// Estado de destino da receita.
        /// </summary>
        public string UfDestino { get; set; }

        /// <summary>
        /// Mês da receita.
        /// </summary>
        public DateTime Periodo { get; private set; }

        /// <summary>
        /// Valor da receita.
        /// </summary>
        public decimal Valor { get; private set; }

        /// <summary>
        /// Valor do IPI na receita.
        /// </summary>
        public decimal ValorIPI { get; private set; }

        /// <summary>
        /// Valor do ICMS-ST na receita.
        /// </summary>
        public decimal ValorIcmsST { get; private set; }

        /// <summary>
        /// Construtor da classe ReceitaMesUF.
        /// </summary>
        public ReceitaMesUF()
        {
            UfOrigem = "";
            UfDestino = "";
            // Periodo defaults to the current time including the clock, so it will not match a
            // month-start date in an equality lookup until setPeriodo is called.
            Periodo = DateTime.Now;
            Valor = 0;
            ValorIPI = 0;
            ValorIcmsST = 0;
        }

        /// <summary>
        /// Atualiza o valor da receita.
        /// </summary>
        /// <param name="valor">Novo valor da receita.</param>
        public void setValor(decimal valor)
        {
            // Negative amounts are stored as zero rather than rejected.
            if (valor < 0)
                valor = 0;
            Valor = valor;
        }

        /// <summary>
        /// Atualiza o valor do IPI.
        /// </summary>
        /// <param name="valorIPI">Novo valor do IPI.</param>
        public void setValorIPI(decimal valorIPI)
        {
            if (valorIPI < 0)
                valorIPI = 0;
            ValorIPI = valorIPI;
        }

        /// <summary>
        /// Atualiza o valor do ICMS-ST.
        /// </summary>
        /// <param name="valorST">Novo valor do ICMS-ST.</param>
        public void setValorIcmsST(decimal valorST)
        {
            if (valorST < 0)
                valorST = 0;
            ValorIcmsST = valorST;
        }

        /// <summary>
        /// Atualiza o período da receita.
        /// </summary>
        /// <param name="periodo">Novo período da receita.</param>
        public void setPeriodo(DateTime periodo)
        {
            Periodo = periodo;
        }
    }
}
