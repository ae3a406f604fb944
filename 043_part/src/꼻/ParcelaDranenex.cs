using System.Collections.Generic;
using Newtonsoft.Json;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (EnvioParcelaDranenex): the installment data sent to Dranenex.
    /// </summary>
    public class ParcelaDranenex
    {
        /// <summary>
        /// The installment payload (the body EnvioParcelaDranenex posts). Its fields are not known
        /// by name: it carries the columns of the row LeitorEnvioDranenex.꽫() reads, each as a JSON member of the
        /// same name.
        /// </summary>
        public class 꽀
        {
            [JsonExtensionData]
            public IDictionary<string, object> Campos { get; set; } = new Dictionary<string, object>();
        }
    }
}
