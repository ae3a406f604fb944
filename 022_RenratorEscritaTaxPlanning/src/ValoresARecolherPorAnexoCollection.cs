using System.Collections.Generic;
using Newtonsoft.Json;

namespace Renrator.Escrita.Tax.Planning
{
    public class ValoresARecolherPorAnexoCollection
    {
        /// <summary>
        /// Private setter keeps the list non-null; additions go through
        /// AdicionarValoresARecolherPorAnexo.
        /// </summary>
        public List<ValoresARecolherPorAnexo> ValoresARecolherPorAnexos { get; private set; }  // Lista dos anexos com os valores a recolher e o envio de cada período

        public ValoresARecolherPorAnexoCollection()
        {
            ValoresARecolherPorAnexos = new List<ValoresARecolherPorAnexo>();  // Inicializa a lista de ValoresARecolherPorAnexos
        }

        // Método para adicionar um ValoresARecolherPorAnexo à coleção
        public void AdicionarValoresARecolherPorAnexo(ValoresARecolherPorAnexo valoresARecolherPorAnexo)
        {
            // Null is ignored; the same annex may be added more than once.
            if (valoresARecolherPorAnexo != null)
            {
                ValoresARecolherPorAnexos.Add(valoresARecolherPorAnexo);
            }
        }

        // Método para obter todos os ValoresARecolherPorAnexos
        public IEnumerable<ValoresARecolherPorAnexo> ObterValoresARecolherPorAnexos()
        {
            // Returns the live list, not a copy, so changes by a caller show up here.
            return ValoresARecolherPorAnexos;
        }

        // Método para contar o total de ValoresARecolherPorAnexos na coleção
        public int ContarValoresARecolherPorAnexos()
        {
            return ValoresARecolherPorAnexos.Count;
        }

        // Método para serializar o objeto em JSON
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

    }
}
