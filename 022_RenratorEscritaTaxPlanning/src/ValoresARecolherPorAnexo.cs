using System.Collections.Generic;
using Newtonsoft.Json;

namespace Renrator.Escrita.Tax.Planning
{
    public class ValoresARecolherPorAnexo
    {
        public long AnexoId { get; set; }          // Identificação do Anexo
        public long SecaoId { get; set; }          // Identificação da Seção
        public long TabelaId { get; set; }         // Identificação da Tabela
        public string Tipo { get; set; }           // Identificação de Tipo de Anexo
        /// <summary>
        /// The setter is private, so entries are added only through AdicionarValoresARecolher; the
        /// list is never null after construction.
        /// </summary>
        public List<ValoresARecolher> ValoresARecolher { get; private set; }  // Lista de ValoresARecolher para cada período

        public ValoresARecolherPorAnexo()
        {
            AnexoId = 0;            // Inicializa AnexoId com valor padrão
            SecaoId = 0;            // Inicializa SecaoId com valor padrão
            TabelaId = 0;           // Inicializa TabelaId com valor padrão
            // Defaults to "A"; this must match an annex TipoAnexo for type-based lookups to find
            // it.
            Tipo = "A";             // Inicializa Tipo com valor padrão
            ValoresARecolher = new List<ValoresARecolher>();  // Inicializa a lista de ValoresARecolher
        }

        // Método para adicionar um ValoresARecolher à coleção
        public void AdicionarValoresARecolher(ValoresARecolher valoresARecolherPeriodo)
        {
            // Null entries are ignored; duplicates for the same period are accepted and kept in
            // order.
            if (valoresARecolherPeriodo != null)
            {
                ValoresARecolher.Add(valoresARecolherPeriodo);
            }
        }

        // Método para serializar o objeto em JSON
        public string ToJson()
        {
            // Output includes AnexoId, SecaoId, TabelaId, Tipo and the full list of periods.
            return JsonConvert.SerializeObject(this);
        }
    }
}
