/*
 * Pairs a header name with the text that replaceCabecalho substitutes for it.
 */
namespace Parser
{
    class Cabecalho
    {
        public string cabecalho { get; set; }
        public string dados { get; set; }
    }
}
