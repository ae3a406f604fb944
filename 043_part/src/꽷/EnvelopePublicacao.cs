namespace 꽷
{
    /// <summary>
    /// Written from its caller (PublicarDocumentosServico.cs): the JSON envelope a publication row keeps in NU_ID: the
    /// contract type it belongs to (Dranenex processes or chatbot) and its data, whose shape
    /// depends on that type. The JSON names are not known, so the properties keep the callers'
    /// names.
    /// </summary>
    public class EnvelopePublicacao<TDados>
    {
        public atendimento.AtendimentoOnvio.Publicacao.Util.Enum.TipoContrato 꽄꼮 { get; set; }

        public TDados 꼱꽴 { get; set; }
    }
}
