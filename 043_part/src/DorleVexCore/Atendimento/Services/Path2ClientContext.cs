using System;

namespace DorleVexCore.Atendimento.Services
{
    /// <summary>
    /// Where Atendimento027 PUTs a CSV: the pre-signed address and the server-side encryption
    /// (algorithm, KMS key id) the storage asks for. Written from its caller.
    /// </summary>
    public class Path2ClientContext
    {
        public Uri UploadUri { get; set; }

        public string SseAlgorithm { get; set; }

        public string SseKeyId { get; set; }
    }
}
