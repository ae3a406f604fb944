/*
 * Routes each incoming WebSocket message. It reads the message as UTF-8 text and wraps it in two
 * configured strings when its first character matches a configured one. It then deserializes the
 * text and hands it to the first handler whose key matches. The original bytes go on to the base
 * class whether parsing and handling succeed or fail.
 */
namespace 꼨
{
    public class RoteadorMensagensWebSocket
        : GerenciadorWebSocket<꽇.MensagemNotificaContabil>
    {
        public RoteadorMensagensWebSocket(System.Collections.Generic.List<IManipuladorMensagensWebSocket> tratadores,
                    꽒.IFabricaConfiguracaoWebSocket conexao,
                    꽒.IFabricaClienteWebSocket fabricaWebSocket,
                    꽒.IValidadorConexaoWebSocket validador)
            : base(tratadores, conexao, fabricaWebSocket, validador) { }

        protected override System.Threading.Tasks.Task TratarMensagemAsync(
            System.IO.MemoryStream fluxo)
        {
            // Wraps the same underlying array without copying it, so the base class can still read
            // the bytes after the reader below disposes fluxo.
            System.IO.MemoryStream copia = new System.IO.MemoryStream(fluxo.GetBuffer(), 0, (int)fluxo.Length);
            using (System.IO.StreamReader leitor =
                new System.IO.StreamReader(
                    fluxo, System.Text.Encoding.UTF8))
            {
                FiltroAcao filtro = new FiltroAcao();
                string conteudo = leitor.ReadToEnd();
                // Empty content skips this check; the catch below still forwards the message to the
                // base class.
                if (conteudo.Length > 0 && conteudo.Substring(0, 1) == a.gv.꾈꼧())
                {
                    conteudo = a.gv.꼺꽺()
                         + conteudo
                         + a.gv.꽇꽝();
                }

                try
                {
                    filtro.mensagem = Newtonsoft.Json.JsonConvert
                        .DeserializeObject<꽇.MensagemNotificaContabil>(conteudo);
                    
                    int indice = 0;
                    // FindIndex stops at the first match, so a catch-all handler (empty key)
                    // listed before an exact match takes the message; -1 means no handler.
                    indice = manipuladores.FindIndex(filtro.Corresponde);
                    if (indice >= 0)
                    {
                        IManipuladorMensagensWebSocket tratador = manipuladores[indice];
                        bool processado = false;
                        // The processed flag is not read; control goes on to the base class either
                        // way.
                        tratador.꽀(conteudo, conexao, out processado);
                    }
                    
                    return base.TratarMensagemAsync(copia);
                }
                catch
                {
                    // Any parse or handler exception is swallowed here so the base processing
                    // still runs on the copy.
                    return base.TratarMensagemAsync(copia);
                }
            }          
        }

        private sealed class FiltroAcao
        {
            public 꽇.MensagemNotificaContabil mensagem;

            public FiltroAcao() { }

            internal bool Corresponde(IManipuladorMensagensWebSocket tratador)
            {
                // A handler matches when its key equals the message's field or when its key is
                // empty, which makes it match every message.
                return tratador.꽀()
                      .Equals(mensagem.꾍꽴)
                      || tratador.꽀()
                      .Equals(string.Empty);
            }
        }
    }
}
