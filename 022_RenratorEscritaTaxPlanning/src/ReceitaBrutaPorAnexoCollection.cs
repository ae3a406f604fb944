/*
 * Keeps ReceitaBrutaPorAnexo entries in insertion order, with counting and JSON output.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class ReceitaBrutaPorAnexoCollection
    {
        private readonly List<ReceitaBrutaPorAnexo> _receitas;

        public ReceitaBrutaPorAnexoCollection()
        {
            _receitas = new List<ReceitaBrutaPorAnexo>();
        }

        public void AdicionarReceita(ReceitaBrutaPorAnexo receita)
        {
            // A null is dropped without error, so ContarReceitas counts only real entries.
            if (receita != null)
            {
                _receitas.Add(receita);
            }
        }

        /// <summary>
        /// Returns the list itself rather than a copy, so later additions show through an earlier
        /// result.
        /// </summary>
        public IEnumerable<ReceitaBrutaPorAnexo> ObterReceitas()
        {
            return _receitas;
        }

        public int ContarReceitas()
        {
            return _receitas.Count;
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(_receitas);
        }
    }

}
