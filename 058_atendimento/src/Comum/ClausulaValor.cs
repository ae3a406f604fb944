/*
 * Builds a SQL IN clause from a column expression and a list of values, quoting each value and
 * doubling its single quotes.
 */
using System.Collections.Generic;

namespace atendimento.Comum
{
    public class ClausulaValor
    {
        public string Clausula { get; set; }
        public List<string> Values { get; set; }

        /// <summary>
        /// Example: Clausula CODIGO with values a, b'c and null gives CODIGO IN ('a','b''c',''). An
        /// empty list gives CODIGO IN (), and a null list throws.
        /// </summary>
        public override string ToString()
        {
            var valores = "";
            var contaValor = 0;
            foreach (var valor in Values)
            {
                if (contaValor > 0)
                {
                    valores += ',';
                }

                valores += ("'" + (valor ?? "").Replace("'", "''") + "'");
                contaValor++;
            }

            return Clausula + " IN (" + valores + ")";
        }
    }
}
