using System.Collections.Generic;
using atendimento.Enums;

namespace atendimento.AtendimentoOnvio.Core
{
    /// <summary>
    /// The result of an asynchronous post on the platform (the window's
    /// SimpleDtoConsultaAssincrona): its status and the errors of an ERROR batch.
    /// </summary>
    public class BatchResult
    {
        public CostItemBatchResultStatus Status { get; set; }

        public List<Error> Errors { get; set; }

        public class Error
        {
            public string Message { get; set; }
        }
    }
}
