/*
 * Static entry points for a host program. Each call builds a new Controle, so no browsing state
 * survives from one call to the next. abrirSelecaoPastas returns the Retorno as indented JSON,
 * with the selected path in mensagem on success. validarPermissaoPasta returns only a bool and
 * leaves its message in a static field for mensagemRetorno to read afterwards.
 */
using System.Windows.Forms;
using EstruturaDocumentsOnvio;
using Newtonsoft.Json;

namespace EstruturaDocumentsOnvioExports
{
    public static class InterfaceDLL
    {
        /// <summary>
        /// Overwritten by every validarPermissaoPasta call and shared by all callers in the
        /// process.
        /// </summary>
        private static string MensagemRetorno;

        public static string abrirSelecaoPastas(string asTokenOnvio, string asClientId)
        {
            Retorno retorno;
            Controle controle = new Controle(asTokenOnvio, asClientId);

            retorno = controle.inicializar();

            if (retorno.sucesso == true)
            {
                retorno.mensagem = controle.isPathPastaSelecionada;
            }

            return JsonConvert.SerializeObject(retorno, Formatting.Indented); 
        }

        public static void setDadosProxy(bool abUtilizaProxy, string asEndereco, int aiPorta, string asUsuario, string asSenha)
        {
            EstruturaDocumentsOnvio.Internet.DadosProxy.setDados(abUtilizaProxy, asEndereco, aiPorta, asUsuario, asSenha);
        }

        public static bool validarPermissaoPasta(string asTokenOnvio, string asClientId, string asPasta)
        {
            Retorno retorno;
            Controle controle = new Controle(asTokenOnvio, asClientId);

            retorno = controle.definirAmbiente();

            if(retorno.sucesso == true)
            {
                // asPasta is added to an empty current path, because a new Controle has no current
                // folder.
                retorno = controle.possuiPermissaoCriarPasta(asPasta);
            }

            MensagemRetorno = retorno.mensagem;

            return retorno.sucesso;
        }

        public static string mensagemRetorno()
        {
            return MensagemRetorno;
        }
    }
}
