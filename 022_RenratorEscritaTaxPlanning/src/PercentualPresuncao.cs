using System;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    /// <summary>
    /// Classe que representa um percentual de presunção para a receita bruta, 
    /// com opção de definir presunções específicas para IRPJ e CSLL.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class PercentualPresuncao
    {
        /// <summary>
        /// Constante para indicar que a presunção deve ser aplicada a todas as CFOPs.
        /// </summary>
        public const long CONSIDERAR_TODOS = 0;

        /// <summary>
        /// Constante para indicar que a presunção deve ser aplicada a CFOPs de comércio.
        /// </summary>
        public const long CONSIDERAR_COMERCIO = 1;

        /// <summary>
        /// Constante para indicar que a presunção deve ser aplicada a CFOPs de indústria.
        /// </summary>
        public const long CONSIDERAR_INDUSTRIA = 2;

        /// <summary>
        /// Constante para indicar que a presunção deve ser aplicada a CFOPs de serviço.
        /// </summary>
        public const long CONSIDERAR_SERVICO = 3;

        /// <summary>
        /// Obtém o percentual de receita bruta a ser considerado.
        /// </summary>
        public decimal PercentualReceitaBruta { get; private set; }

        /// <summary>
        /// Obtém a presunção específica para o IRPJ. 
        /// Caso não seja configurada, será utilizado o mesmo valor de PercentualReceitaBruta.
        /// </summary>
        public decimal PresuncaoIRPJ { get; private set; }

        /// <summary>
        /// Obtém a presunção específica para a CSLL. 
        /// Caso não seja configurada, será utilizado o mesmo valor de PercentualReceitaBruta.
        /// </summary>
        public decimal PresuncaoCSLL { get; private set; }

        /// <summary>
        /// Obtém o tipo de CFOPs que deve ser considerado para esta presunção.
        /// </summary>
        public long ConsiderarCFOPs { get; private set; }

        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="PercentualPresuncao"/>.
        /// </summary>
        public PercentualPresuncao()
        {
            // PresuncaoIRPJ and PresuncaoCSLL start at 0, not at PercentualReceitaBruta, so code
            // reading them gets zero until they are set.
            PercentualReceitaBruta = 0m;
            PresuncaoIRPJ = 0m;
            PresuncaoCSLL = 0m;
        }

        /// <summary>
        /// Define o percentual de receita bruta. 
        /// </summary>
        /// <param name="percentual">Percentual a ser definido.</param>
        public void SetPercentualReceitaBruta(decimal percentual)
        {
            // Clamped so 1.5 becomes 1 and −0.2 becomes 0; out-of-range input never throws.
            percentual = TratarValorPorcentagem(percentual);
            PercentualReceitaBruta = percentual;
        }

        /// <summary>
        /// Define o percentual de receita bruta específico para o cálculo do IRPJ.
        /// Se não for definido, será utilizado o percentual geral.
        /// </summary>
        /// <param name="presuncao">Percentual a ser definido.</param>
        public void SetPresuncaoIRPJ(decimal presuncao)
        {
            presuncao = TratarValorPorcentagem(presuncao);
            PresuncaoIRPJ = presuncao;
        }

        /// <summary>
        /// Define o percentual de receita bruta específico para o cálculo da CSLL.
        /// Se não for definido, será utilizado o percentual geral.
        /// </summary>
        /// <param name="presuncao">Percentual a ser definido.</param>
        public void SetPresuncaoCSLL(decimal presuncao)
        {
            presuncao = TratarValorPorcentagem(presuncao);
            PresuncaoCSLL = presuncao;
        }

        /// <summary>
        /// Ajusta o valor do percentual para assegurar que fique dentro dos limites aceitáveis.
        /// Zera valores negativos e limita valores acima de 100%.
        /// </summary>
        /// <param name="percentual">Valor de percentual a ser tratado.</param>
        /// <returns>Percentual ajustado dentro dos limites.</returns>
        private decimal TratarValorPorcentagem(decimal percentual)
        {
            // Values are fractions in 0..1, not 0..100: passing 32 meaning 32% is clamped to 1.
            if (percentual < decimal.Zero)
                percentual = decimal.Zero;

            if (percentual > decimal.One)
                percentual = decimal.One;

            return percentual;
        }

        /// <summary>
        /// Define o tipo de CFOPs que deve ser considerado para a presunção. 
        /// </summary>
        /// <param name="cfops">Use uma das constantes definidas.</param>
        public void SetConsiderarCFOPs(long cfops)
        {
            // CONSIDERAR_TODOS is accepted too, even though the error message lists only the other
            // three constants.
            if (cfops != CONSIDERAR_COMERCIO && cfops != CONSIDERAR_INDUSTRIA && cfops != CONSIDERAR_SERVICO && cfops != CONSIDERAR_TODOS)
                throw new ArgumentOutOfRangeException("cfops", "O valor deve ser uma das constantes definidas: CONSIDERAR_COMERCIO, CONSIDERAR_INDUSTRIA ou CONSIDERAR_SERVICO.");

            // Defaults to 0 (CONSIDERAR_TODOS) when never set.
            ConsiderarCFOPs = cfops;
        }
    }
}
