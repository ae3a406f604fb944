/*
 * Holds a pre-upload check result: folder and file ids, flags for an existing file, a lock and
 * denied path access, and a warning text.
 */
using System.Xml.Serialization;

namespace atendimento.AtendimentoOnvio
{
    [XmlRoot]
    public class ContabilDocumentsPreUploadV1Dto
    {
        [XmlElement]
        public string FolderId { get; set; }
        [XmlElement]
        public string FileId { get; set; }
        [XmlElement]
        public bool FileExists { get; set; }
        [XmlElement]
        public bool FileLocked { get; set; }
        [XmlElement]
        public bool PathAccessDenied { get; set; }
        [XmlElement]
        public string WarningMessage { get; set; }
    }
}
