using System.Collections.Generic;

namespace atendimento.AtendimentoOnvio.Base
{
    /// <summary>
    /// The body of a Conflict answer of the platform: the id of the record that already exists and
    /// the details of the conflict.
    /// </summary>
    public class Webhook_Object_Conflict
    {
        public string Id { get; set; }

        public List<Detail> details { get; set; }

        public class Detail
        {
            public string issue { get; set; }
        }
    }
}
