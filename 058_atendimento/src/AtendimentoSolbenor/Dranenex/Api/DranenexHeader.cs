/*
 * Collects extra HTTP headers as name/value pairs in insertion order. DranenexRequester adds them
 * to a request after its Authorization header.
 */
using System.Collections.Generic;

namespace atendimento.AtendimentoSolbenor.Dranenex.Api
{
    public class Header
    {
        public string isCampo { get; set; }
        public string isValor { get; set; }
    }

    public class DranenexHeader
    {
        /// <summary>
        /// Header names under which callers pass the company and user ids.
        /// </summary>
        public const string HEADER_COMPANY = "x-company-id";
        public const string HEADER_USUARIO = "x-user-id";

        private List<Header> listaHeaders;

        public DranenexHeader()
        {
            listaHeaders = new List<Header>();
        }

        /// <summary>
        /// No de-duplication: adding the same name twice yields two entries, and both are sent.
        /// </summary>
        public void add(string asCampo, string asValor)
        {
            Header c = new Header();
            c.isCampo = asCampo;
            c.isValor = asValor;
            listaHeaders.Add(c);
        }

        /// <summary>
        /// Returns the live list, so a caller's changes affect later sends.
        /// </summary>
        public List<Header> getHeaders()
        {
            return listaHeaders;
        }
    };
}
