using System;
using System.ComponentModel.DataAnnotations;
using System.Security;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca.Entities
{
    /// <summary>
    /// Holds the settings the login client needs to reach the platform: the API host, the session
    /// flags and the credentials read from the local database. Values are set from outside, and
    /// only ServerUrl and GetConfigUri derive anything from them.
    /// </summary>
    public class TAP_Configuracao : IEntities
    {
        /// <summary>
        /// Holds only the host part, with no protocol prefix. ServerUrl adds the protocol and the
        /// suffix, so a stored value that still has a scheme would end up with it twice.
        /// </summary>
        private string _IPServidorAPI;

        //
        // Método:
        // Retorna o endereço do servidor da API

        [System.Runtime.CompilerServices.SpecialName]
        public string IPServidorAPI()
        {
            return this._IPServidorAPI;
        }

        //
        // Método:
        // Modifica o endereço do servidor da API

        [System.Runtime.CompilerServices.SpecialName]
        public void IPServidorAPI(string value)
        {
            this._IPServidorAPI = value;
        }

        //
        // Método:
        // Retorna a url de configuração do login

        public Uri GetConfigUri()
        {
            // The password is turned into a plain string here and appended to the query after the
            // fixed parameter text. If UserPassword was never set, the conversion has no value to
            // work on. Any query already in ServerUrl is replaced by this one.
            return new UriBuilder(ServerUrl()) { Query = WebClientSegurancaTextos.ParametroSenha() + ConexoesDBODBC.Util.StringUtil.SecureStringToString(UserPassword()) }.Uri;
        }


        #region Propriedades
        /// <summary>
        /// The passwords and app tokens stay in SecureString fields, and they are only turned into
        /// plain strings when a request or an address is built.
        /// </summary>
        private SecureString _UserPassword;
        private bool _ExibirTelaLogin;
        private string _AppName;
        /// <summary>
        /// Stays 0 until it is set, so an entity never filled by the connection class carries a
        /// zero session time.
        /// </summary>
        private int _TempoSessaoMinutos;
        private string _UrlAppStreaming;
        private SecureString _TokenKeyApp;
        private bool _LogSendoArquivo;
        private string _SistemaOrigem;
        private string _ClientId;
        private string _TokenApp;
        /// <summary>
        /// Stays false by default. It becomes true only after a configuration query succeeds and
        /// the resource list does not disable WebSocket.
        /// </summary>
        private bool _WebSocketHabilitado;
        /// <summary>
        /// Read together with UrlRedirecionamento. The entity shown here never uses this flag
        /// itself, while the Digital Banking entity uses it to pick its sign-in address.
        /// </summary>
        private bool _Redirecionar;
        private string _UrlRedirecionamento;
        #endregion


        //
        // Método:
        // Retona o valor da senha do usuário de login

        [System.Runtime.CompilerServices.SpecialName]
        public SecureString UserPassword() 
        { 
            return this._UserPassword; 
        }


        //
        // Método:
        // Modifica a senha do usuário de login

        [System.Runtime.CompilerServices.SpecialName]
        public void UserPassword(SecureString value) 
        { 
            this._UserPassword = value; 
        }


        //
        // Método:
        // Retorna se está sendo apresentado a tela de login

        [System.Runtime.CompilerServices.SpecialName]
        public bool ExibirTelaLogin()
        {
            return this._ExibirTelaLogin;
        }


        //
        // Método:
        // Modifica o valor de tela de login

        [System.Runtime.CompilerServices.SpecialName]
        public void ExibirTelaLogin(bool value)
        {
            this._ExibirTelaLogin = value;
        }


        //
        // Método:
        // Retona o nome da aplicação

        [System.Runtime.CompilerServices.SpecialName]
        public string AppName() 
        { 
            return this._AppName; 
        }


        //
        // Método:
        // Modifica o nome da aplicação

        [System.Runtime.CompilerServices.SpecialName]
        public void AppName(string value) 
        { 
            this._AppName = value; 
        }


        //
        // Método:
        // Retona o valor do tempo de sessão em minutos

        [System.Runtime.CompilerServices.SpecialName]
        public int TempoSessaoMinutos() 
        { 
            return this._TempoSessaoMinutos; 
        }


        //
        // Método:
        // Modifica o tempo de sessão em minutos

        [System.Runtime.CompilerServices.SpecialName]
        public void TempoSessaoMinutos(int value) 
        { 
            this._TempoSessaoMinutos = value; 
        }


        //
        // Método:
        // Retorna a URL do app de streaming

        [System.Runtime.CompilerServices.SpecialName]
        public string UrlAppStreaming() 
        { 
            return this._UrlAppStreaming; 
        }


        //
        // Método:
        // Modifica a URL do app de streaming

        [System.Runtime.CompilerServices.SpecialName]
        public void UrlAppStreaming(string value) 
        { 
            this._UrlAppStreaming = value; 
        }


        //
        // Método:
        // Retona o valor da chave do token do app

        [System.Runtime.CompilerServices.SpecialName]
        public SecureString TokenKeyApp() 
        { 
            return this._TokenKeyApp; 
        }


        //
        // Método:
        // Modifica a chave do token do app

        [System.Runtime.CompilerServices.SpecialName]
        public void TokenKeyApp(SecureString value) 
        { 
            this._TokenKeyApp = value; 
        }


        //
        // Método:
        // Retorna a url do servidor

        [System.Runtime.CompilerServices.SpecialName]
        public string ServerUrl()
        {
            // Built on every call from the current host, so it changes as soon as IPServidorAPI is
            // set. With an empty host the result is only the protocol plus the suffix, which is
            // what the error paths leave behind.
            return WebClientSegurancaTextos.ProtocoloServidor() + this.IPServidorAPI() + WebClientSegurancaTextos.SufixoServidor();
        }


        //
        // Método:
        // Retorna se está havendo envio de log

        [System.Runtime.CompilerServices.SpecialName]
        public bool LogSendoArquivo()
        {
            return this._LogSendoArquivo;
        }


        //
        // Método:
        // Modifica o valor se havendo envio de log

        [System.Runtime.CompilerServices.SpecialName]
        public void LogSendoArquivo(bool value)
        {
            this._LogSendoArquivo = value;
        }


        //
        // Método:
        // Retorna o nome do sistema de origem

        [System.Runtime.CompilerServices.SpecialName]
        public string SistemaOrigem() 
        { 
            return this._SistemaOrigem; 
        }


        //
        // Método:
        // Modifica o nome do sistema de origem

        [System.Runtime.CompilerServices.SpecialName]
        public void SistemaOrigem(string value) 
        { 
            this._SistemaOrigem = value; 
        }


        //
        // Método:
        // Retona o id do cliente

        [System.Runtime.CompilerServices.SpecialName]
        public string ClientId() 
        { 
            return this._ClientId; 
        }


        //
        // Método:
        // Modifica o id do cliente

        [System.Runtime.CompilerServices.SpecialName]
        public void ClientId(string value) 
        { 
            this._ClientId = value; 
        }


        //
        // Método:
        // Retona o valor do token do app

        [System.Runtime.CompilerServices.SpecialName]
        public string TokenApp() 
        { 
            return this._TokenApp; 
        }


        //
        // Método:
        //Modifica o valor do token do app

        [System.Runtime.CompilerServices.SpecialName]
        public void TokenApp(string value) 
        { 
            this._TokenApp = value; 
        }


        //
        // Método:
        // Retorna se o WebSocket está habilitado

        [System.Runtime.CompilerServices.SpecialName]
        public bool WebSocketHabilitado()
        {
            return this._WebSocketHabilitado;
        }


        //
        // Método:
        // Modifica se o WebSocket está habilitado

        [System.Runtime.CompilerServices.SpecialName]
        public void WebSocketHabilitado(bool value)
        {
            this._WebSocketHabilitado = value;
        }


        //
        // Método:
        // Retorna se deve ser usada a URL de redirecionamento

        [System.Runtime.CompilerServices.SpecialName]
        public bool Redirecionar()
        {
            return this._Redirecionar;
        }


        //
        // Método:
        // Modifica se deve ser usada a URL de redirecionamento

        [System.Runtime.CompilerServices.SpecialName]
        public void Redirecionar(bool value)
        {
            this._Redirecionar = value;
        }


        //
        // Método:
        // Retorna a URL de redirecionamento

        [System.Runtime.CompilerServices.SpecialName]
        public string UrlRedirecionamento() 
        { 
            return this._UrlRedirecionamento; 
        }


        //
        // Método:
        // Modifica o valor da URL de redirecionameto

        [System.Runtime.CompilerServices.SpecialName]
        public void UrlRedirecionamento(string value) 
        { 
            this._UrlRedirecionamento = value; 
        }

    }

}
