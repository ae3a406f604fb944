using System.Collections.Generic;

namespace 꽀
{
    /// <summary>A record sent as JSON: the list of its columns and values (read back by the senders).</summary>
    public class RegistroColunasJson
    {
        public List<ColunaValorJson> 꼾꼜;
    }
}
