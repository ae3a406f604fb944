using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Renrator.Escrita.Tax.Planning
{
    /// <summary>
    /// Representa uma coleção de percentuais de presunção para impostos.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class PercentualPresuncaoCollection
    {
        private List<PercentualPresuncao> _presuncoes;

        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="PercentualPresuncaoCollection"/>.
        /// </summary>
        public PercentualPresuncaoCollection()
        {
            _presuncoes = new List<PercentualPresuncao>();
        }

        /// <summary>
        /// Adiciona um novo percentual de presunção à coleção.
        /// </summary>
        /// <param name="presuncao">A instância de <see cref="PercentualPresuncao"/> a ser adicionada.</param>
        public void Add(PercentualPresuncao presuncao)
        {
            // A null is ignored without error, so Count does not go up.
            if (presuncao != null)
            {
                _presuncoes.Add(presuncao);
            }
        }

        /// <summary>
        /// Retorna o número de itens na Collection.
        /// </summary>
        /// <returns>Quantidades de items na Collection.</returns>
        public int Count()
        {
            return _presuncoes.Count;
        }

        /// <summary>
        /// Itera sobre os itens da coleção.
        /// </summary>
        public IEnumerator<PercentualPresuncao> GetEnumerator() => _presuncoes.GetEnumerator();
    }
}
