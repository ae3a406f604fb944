namespace TorreTro.mensageria
{
    /// <summary>The document a messenger call is about, as its JSON body gives it: its code.</summary>
    public class DocumentoMensagem
    {
        public long cod_doc { get; set; }
    }
}
