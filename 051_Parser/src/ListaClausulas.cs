/*
 * Wraps a list of column/value clauses for JSON binding.
 */
using System.Collections.Generic;

namespace Parser
{
    public class ListaClausulas
    {
        public IList<Clausula> clausula { get; set; }
    }
}
