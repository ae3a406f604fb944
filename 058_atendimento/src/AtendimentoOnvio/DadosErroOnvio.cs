/*
 * Holds the error details of a failed request. verificaErroRequisicao fills only id, deletePath
 * and message for a creation conflict; Errors lists individual problems, and Reason names known
 * reason values as constants.
 */
using System.Collections.Generic;

namespace atendimento.AtendimentoOnvio
{
    public class DadosErroOnvio
    {
        public string id { get; set; }
        public Error error { get; set; }
        public class Error
        {
            public string id { get; set; }
            public string integrationId { get; set; }
            public string deletePath { get; set; }

            public int httpStatusCode { get; set; }
            public string message { get; set; }

            public List<Errors> errors { get; set; }
        }
        public class Errors
        {
            public string domain { get; set; }
            public string reason { get; set; }
            public string message { get; set; }
            public string locationType { get; set; }
            public string location { get; set; }
        }

        public static class Reason
        {
            public const string ClientNotFound = "ClientNotFound";
            public const string EmployeeNotFound = "EmployeeNotFound";
            public const string DuplicateRecordFoundByCustomKey = "DuplicateRecordFoundByCustomKey";
        }
    }
}
