/*
 * Wraps a list of calculation rows. Add drops nulls, and GetEnumerator lets foreach run over the
 * rows without the type implementing IEnumerable.
 */
using System.Collections.Generic;

namespace Renrator.Escrita.Tax.Planning
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class MemoriaCalculoCollection
    {
        /// <summary>
        /// Because this is a public field and the type is not IEnumerable, Newtonsoft serializes
        /// the collection as an object with this field name as its key rather than as a bare array.
        /// </summary>
        public List<MemoriaCalculo> _memoriaCalculo;

        public MemoriaCalculoCollection()
        {
            _memoriaCalculo = new List<MemoriaCalculo>();
        }

        public void Add(MemoriaCalculo memoriaCalculo)
        {
            if (memoriaCalculo != null)
            {
                _memoriaCalculo.Add(memoriaCalculo);
            }
        }

        public int Count()
        {
            return _memoriaCalculo.Count;
        }

        public IEnumerator<MemoriaCalculo> GetEnumerator()
        {
            return _memoriaCalculo.GetEnumerator();
        }
    }
}
