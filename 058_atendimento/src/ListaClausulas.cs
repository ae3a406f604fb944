/*
 * Wrapper holding a list of Clausula column/value pairs.
 */
using System.Collections.Generic;

namespace atendimento
{
    public class ListaClausulas
    {
        public IList<Clausula> clausula { get; set; }
    }
}
