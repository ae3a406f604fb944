using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    /// <summary>
    /// Classe que representa uma coleção de Receitas Mensais entre Estados.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class ReceitaMesUFCollection
    {
        /// <summary>
        /// Lista de receitas mensais entre estados.
        /// </summary>
        public readonly List<ReceitaMesUF> receitas;

        /// <summary>
        /// Construtor da classe ReceitaMesUFCollection.
        /// </summary>
        public ReceitaMesUFCollection()
        {
            receitas = new List<ReceitaMesUF>();
        }

        /// <summary>
        /// Adiciona uma nova receita à coleção.
        /// </summary>
        /// <param name="receita">Receita a ser adicionada.</param>
        public void AdicionarReceita(ReceitaMesUF receita)
        {
            if (receita == null)
            {
                throw new ArgumentNullException(nameof(receita));
            }

            receitas.Add(receita);
        }

        /// <summary>
        /// Remove uma receita da coleção.
        /// </summary>
        /// <param name="receita">Receita a ser removida.</param>
        public void RemoverReceita(ReceitaMesUF receita)
        {
            if (receita == null)
            {
                throw new ArgumentNullException(nameof(receita));
            }

            // Removes by reference; an item not present is ignored.
            receitas.Remove(receita);
        }

        /// <summary>
        /// Obtém todas as receitas de um determinado período.
        /// </summary>
        /// <param name="data">Período desejado.</param>
        /// <returns>Lista de receitas do período.</returns>
        public IEnumerable<ReceitaMesUF> ObterReceitasPorMes(DateTime data)
        {
            // The match is exact DateTime equality, time of day included, so periods must be
            // stored as the same normalized date as the query.
            return receitas.Where(r => r.Periodo == data);
        }
    }
}
