using System.Collections.Generic;
using Newtonsoft.Json;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (EnvioParcelaDranenex): the processing request sent to Dranenex
    /// after the installments. Its fields are not known by name: it carries the columns of the row
    /// LeitorEnvioDranenex.꽷() reads, each as a JSON member of the same name.
    /// </summary>
    public class ProcessamentoDranenex
    {
        [JsonExtensionData]
        public IDictionary<string, object> Campos { get; set; } = new Dictionary<string, object>();
    }
}
