namespace DorleVexCore.Atendimento.Services
{
    /// <summary>
    /// The integration service's answer to Atendimento027's upload request, holding the upload
    /// context. Written from its caller.
    /// </summary>
    public class Path2Client
    {
        public Path2ClientContext Path2ClientContext { get; set; }
    }
}
