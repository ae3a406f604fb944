/*
 * JSON shape for replaceCabecalho: header names plus rows, which pass through unchanged.
 */
using System.Collections.Generic;

namespace Parser
{
    class CabecalhoReplace
    {
        public List<string> cabecalho { get; set; }
        public List<List<object>> dados { get; set; }
    }
}
