using atendimento;

namespace EnvioNotas.Suporte
{
    /// <summary>
    /// Translates a send error the note client shows the user (ClienteEnvioNota: the refused
    /// protocol) into the language asked for. Written from its caller: the one text it translates has
    /// its Portuguese text in the hidden table (it fails there); any other text, or another
    /// language, is given back as it is.
    /// </summary>
    public class Traducao
    {
        private readonly Language idioma;

        public Traducao(Language idioma)
        {
            this.idioma = idioma;
        }

        public string Traduzir(string texto)
        {
            if (this.idioma == Language.PT_BR && texto == HttpMessageHeaders.e_invalid_protocol)
            {
                return TextosSuporte.ProtocoloInvalido;
            }
            return texto;
        }
    }
}
