namespace 꼻
{
    /// <summary>
    /// Written from its caller (PublicarDocumentosServico.cs): the answer of a document upload to the platform
    /// (the object the upload call returns), holding the stored document: its path relative to
    /// the platform's base address, its content id and its folder id. The JSON names of the
    /// answer are not known, so the properties keep the callers' names.
    /// </summary>
    public class RespostaUploadDocumento
    {
        public DocumentoUpload 꼣꽡 { get; set; }
    }

    /// <summary>
    /// The stored document of an upload answer (RespostaUploadDocumento).
    /// </summary>
    public class DocumentoUpload
    {
        public string 꼣꽯 { get; set; }

        public string 꼣꼫 { get; set; }

        public string 꼣꽖 { get; set; }
    }
}
