namespace 꽇
{
    /// <summary>
    /// Envelope of a reversal-debit notice (ReversalPayloadQueue), written from that caller: its id
    /// (the base's 꾍꽅) and its content, of which the queue reads the reversal date.
    /// </summary>
    public class DocumentoEstorno : DocumentoBase
    {
        public ConteudoEstorno 꼳꾑 { get; set; }

        public class ConteudoEstorno
        {
            public System.DateTime 꾗꽨 { get; set; }
        }
    }
}
