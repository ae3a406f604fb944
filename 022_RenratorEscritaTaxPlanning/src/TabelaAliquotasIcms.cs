using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class TabelaAliquotasIcms
    {
        /// <summary>
        /// Representa a tabela de alíquotas de ICMS entre estados.
        /// </summary>
        public Dictionary<string, Dictionary<string, decimal>> Aliquotas { get; set; }

        /// <summary>
        /// Construtor da classe TabelaAliquotasIcms.
        /// </summary>
        public TabelaAliquotasIcms()
        {
            Aliquotas = new Dictionary<string, Dictionary<string, decimal>>();
        }

        /// <summary>
        /// Adiciona uma alíquota de ICMS entre um estado de origem e um estado de destino.
        /// </summary>
        /// <param name="estadoOrigem">Estado de origem.</param>
        /// <param name="estadoDestino">Estado de destino.</param>
        /// <param name="aliquota">Alíquota de ICMS.</param>
        public void AdicionarAliquota(string estadoOrigem, string estadoDestino, decimal aliquota)
        {
            // Two-level lookup by origin and then destination; keys are compared case-sensitively.
            if (!Aliquotas.ContainsKey(estadoOrigem))
            {
                Aliquotas[estadoOrigem] = new Dictionary<string, decimal>();
            }

            // Overwrites an existing pair, so re-adding updates the rate.
            Aliquotas[estadoOrigem][estadoDestino] = aliquota;
        }

        /// <summary>
        /// Obtém a alíquota de ICMS entre um estado de origem e um estado de destino.
        /// </summary>
        /// <param name="estadoOrigem">Estado de origem.</param>
        /// <param name="estadoDestino">Estado de destino.</param>
        /// <returns>A alíquota de ICMS entre os estados especificados.</returns>
        public decimal ObterAliquota(string estadoOrigem, string estadoDestino)
        {
            if (Aliquotas.TryGetValue(estadoOrigem, out Dictionary<string, decimal> aliquotasDestino))
            {
                if (aliquotasDestino.TryGetValue(estadoDestino, out decimal aliquota))
                {
                    return aliquota;
                }
            }

            // Unknown pairs return 0 rather than throwing, which cannot be told apart from a real
            // zero rate.
            return 0;
        }

        public string ObterAliquotaIcms(string estadoOrigem, string estadoDestino)
        {
            // Uses the current culture's decimal separator.
            return this.ObterAliquota(estadoOrigem, estadoDestino).ToString();
        }
    }
}
