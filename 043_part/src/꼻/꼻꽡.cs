namespace 꼻
{
    /// <summary>
    /// Written from its caller (PublicarDocumentosServico.cs): the Dranenex-process data of a publication envelope
    /// (EnvelopePublicacao), whose document address the upload fills in before the envelope is stored again. Only
    /// that address is known; any other member of the stored JSON is dropped when the caller
    /// writes it back. The JSON name is not known, so the property keeps the callers' name.
    /// </summary>
    public class 꼻꽡
    {
        public string 꼣꽱 { get; set; }
    }
}
