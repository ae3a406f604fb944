/*
 * Keeps PercentualReducao items in insertion order and skips null items on Add. It offers Count
 * and a GetEnumerator that lets foreach run over the items without the type implementing
 * IEnumerable.
 */
using System.Collections.Generic;

namespace Renrator.Escrita.Tax.Planning
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PercentualReducaoCollection
    {
        /// <summary>
        /// Private, so outside code reaches the items only through Add, Count and enumeration.
        /// </summary>
        private List<PercentualReducao> _reducoes;

        public PercentualReducaoCollection()
        {
            _reducoes = new List<PercentualReducao>();
        }

        public void Add(PercentualReducao reducao)
        {
            if (reducao != null)
            {
                _reducoes.Add(reducao);
            }
        }

        public int Count()
        {
            return _reducoes.Count;
        }

        public IEnumerator<PercentualReducao> GetEnumerator()
        {
            return _reducoes.GetEnumerator();
        }
    }
}
