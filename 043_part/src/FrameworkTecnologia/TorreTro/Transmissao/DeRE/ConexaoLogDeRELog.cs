using System.Collections.Generic;

namespace FrameworkTecnologia.TorreTro.Transmissao.DeRE
{
    /// <summary>
    /// A list of named values as JSON: the content of a DeRE connection-log row, and the OAuth data
    /// of the job's parameters.
    /// </summary>
    public class ConexaoLogDeRELog
    {
        public List<ConexaoLogDeRELogAttr> Attributes { get; set; }
    }
}
