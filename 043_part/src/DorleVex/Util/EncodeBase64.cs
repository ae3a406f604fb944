namespace DorleVex.Util
{
    /// <summary>
    /// Base64 of a text (ProcessamentoLote stores the XML sent and the consult's return this way):
    /// the service's 꽀.CodificadorSenha.EncodeBase64 (the text's Windows-1252 bytes), under the
    /// names this caller uses.
    /// </summary>
    public class EncodeBase64
    {
        public string EncodeString(string valor)
        {
            return 꽀.CodificadorSenha.EncodeBase64(valor);
        }
    }
}
