/*
 * Holds the Digital Banking login configuration that the matching connection class fills in, as
 * paired getter and setter methods over private fields. GetConfigUri picks the login address in a
 * fixed order: first an active URL from the Windows registry, then the redirect URL, then the
 * address built by ServerUrl. The registry is read only when Redirecionar is true.
 * ObterUrlRegistro stores what it finds in the private UrlRegistro pair, which GetConfigUri reads
 * right after. Unlike Entities.TAP_Configuracao, no password is added to the returned address.
 */
using System;
using System.Security;
using Microsoft.Win32;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca.Entities
{
    public class TAP_ConfiguracaoDigitalBanking : IEntities
    {
        /// <summary>
        /// Set only by ObterUrlRegistro. It keeps the last value found, because a later lookup that
        /// finds nothing does not clear it.
        /// </summary>
        private string _UrlRegistro;
        /// <summary>
        /// Set by the connection. It may hold a bare host taken from the configuration response or
        /// a full redirect URL.
        /// </summary>
        private string _IPServidorAPI;
        private SecureString _UserPassword;
        private bool _ExibirTelaLogin;
        private string _AppName;
        private int _TempoSessaoMinutos;
        private string _UrlAppStreaming;
        private SecureString _TokenKeyApp;
        private bool _LogSendoArquivo;
        private string _SistemaOrigem;
        private string _ClientId;
        private string _TokenApp;
        private bool _WebSocketHabilitado;
        /// <summary>
        /// False by default. The connection's ValidarUsuario sets it to true only after a
        /// successful validation with a non-empty URL.
        /// </summary>
        private bool _Redirecionar;
        private string _UrlRedirecionamento;

        //
        // Método:
        // Retorna a URL obtida do registro do Windows

        [System.Runtime.CompilerServices.SpecialName]
        private string UrlRegistro()
        {
            return this._UrlRegistro;
        }

        /// <summary>
        /// Private, so only ObterUrlRegistro can store a registry URL.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private void UrlRegistro(string value)
        {
            this._UrlRegistro = value;
        }

        //
        // Método:
        // Retorna o endereço do servidor da API

        [System.Runtime.CompilerServices.SpecialName]
        public string IPServidorAPI()
        {
            return this._IPServidorAPI;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void IPServidorAPI(string value)
        {
            this._IPServidorAPI = value;
        }

        //
        // Método:
        // Senha do usuário de login

        [System.Runtime.CompilerServices.SpecialName]
        public SecureString UserPassword()
        {
            return this._UserPassword;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void UserPassword(SecureString value)
        {
            this._UserPassword = value;
        }

        //
        // Método:
        // Indica se a tela de login é exibida

        [System.Runtime.CompilerServices.SpecialName]
        public bool ExibirTelaLogin()
        {
            return this._ExibirTelaLogin;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void ExibirTelaLogin(bool value)
        {
            this._ExibirTelaLogin = value;
        }

        //
        // Método:
        // Nome da aplicação

        [System.Runtime.CompilerServices.SpecialName]
        public string AppName()
        {
            return this._AppName;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void AppName(string value)
        {
            this._AppName = value;
        }

        //
        // Método:
        // Tempo de sessão em minutos

        [System.Runtime.CompilerServices.SpecialName]
        public int TempoSessaoMinutos()
        {
            return this._TempoSessaoMinutos;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void TempoSessaoMinutos(int value)
        {
            this._TempoSessaoMinutos = value;
        }

        //
        // Método:
        // URL do app de streaming

        [System.Runtime.CompilerServices.SpecialName]
        public string UrlAppStreaming()
        {
            return this._UrlAppStreaming;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void UrlAppStreaming(string value)
        {
            this._UrlAppStreaming = value;
        }

        //
        // Método:
        // Chave do token do app

        [System.Runtime.CompilerServices.SpecialName]
        public SecureString TokenKeyApp()
        {
            return this._TokenKeyApp;
        }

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
            // Built as protocol + IPServidorAPI + the Digital Banking suffix. With an empty
            // address, the protocol is followed directly by the suffix.
            return WebClientSegurancaTextos.ProtocoloServidor() + this.IPServidorAPI() + WebClientSegurancaTextos.SufixoServidorDigitalBanking();
        }

        //
        // Método:
        // Indica se há envio de log

        [System.Runtime.CompilerServices.SpecialName]
        public bool LogSendoArquivo()
        {
            return this._LogSendoArquivo;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void LogSendoArquivo(bool value)
        {
            this._LogSendoArquivo = value;
        }

        //
        // Método:
        // Nome do sistema de origem

        [System.Runtime.CompilerServices.SpecialName]
        public string SistemaOrigem()
        {
            return this._SistemaOrigem;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SistemaOrigem(string value)
        {
            this._SistemaOrigem = value;
        }

        //
        // Método:
        // Id do cliente

        [System.Runtime.CompilerServices.SpecialName]
        public string ClientId()
        {
            return this._ClientId;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void ClientId(string value)
        {
            this._ClientId = value;
        }

        //
        // Método:
        // Token do app

        [System.Runtime.CompilerServices.SpecialName]
        public string TokenApp()
        {
            return this._TokenApp;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void TokenApp(string value)
        {
            this._TokenApp = value;
        }

        //
        // Método:
        // Indica se o WebSocket está habilitado

        [System.Runtime.CompilerServices.SpecialName]
        public bool WebSocketHabilitado()
        {
            return this._WebSocketHabilitado;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void WebSocketHabilitado(bool value)
        {
            this._WebSocketHabilitado = value;
        }

        //
        // Método:
        // Indica se deve ser usada a URL de redirecionamento

        [System.Runtime.CompilerServices.SpecialName]
        public bool Redirecionar()
        {
            return this._Redirecionar;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Redirecionar(bool value)
        {
            this._Redirecionar = value;
        }

        //
        // Método:
        // URL de redirecionamento

        [System.Runtime.CompilerServices.SpecialName]
        public string UrlRedirecionamento()
        {
            return this._UrlRedirecionamento;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void UrlRedirecionamento(string value)
        {
            this._UrlRedirecionamento = value;
        }

        //
        // Método:
        // Retorna a url de configuração do login

        public Uri GetConfigUri()
        {
            // The && short-circuits, so the registry is read only when Redirecionar is true, and
            // it is read again on every such call.
            if (Redirecionar() && ObterUrlRegistro())
            {
                UriBuilder oUriRegistro = new UriBuilder(UrlRegistro());
                return oUriRegistro.Uri;
            }
            // Reached when redirection is on but no active registry entry was found.
            if (Redirecionar())
            {
                UriBuilder oUriRedirecionamento = new UriBuilder(UrlRedirecionamento());
                return oUriRedirecionamento.Uri;
            }
            // Used when redirection is off. UriBuilder throws UriFormatException if the built text
            // is not a valid URI.
            UriBuilder oUriServidor = new UriBuilder(ServerUrl());
            return oUriServidor.Uri;
        }

        //
        // Método:
        // Obtém do registro do Windows a URL a ser usada, quando ativa

        private bool ObterUrlRegistro()
        {
            // The main key is tried first; the alternative key is tried only when the main one
            // gives no active URL.
            foreach (string sChave in new string[] { WebClientSegurancaTextos.ChaveRegistro(), WebClientSegurancaTextos.ChaveRegistroAlternativa() })
            {
                // Any error while reading a key is ignored, and the next key is tried.
                try
                {
                    // OpenSubKey opens the key read-only and returns null when it does not exist;
                    // such a key is skipped.
                    using (RegistryKey oChave = Registry.LocalMachine.OpenSubKey(sChave))
                    {
                        if (oChave != null)
                        {
                            object oAtivo = oChave.GetValue(WebClientSegurancaTextos.ValorRegistroAtivo());
                            object oEndereco = oChave.GetValue(WebClientSegurancaTextos.ValorRegistroEndereco());
                            // Both values must exist; a key with only one of them is skipped.
                            if (oAtivo != null && oEndereco != null)
                            {
                                // Lowercased before being compared with the two accepted texts.
                                string sAtivo = oAtivo.ToString().ToLower();
                                if (sAtivo == WebClientSegurancaTextos.ValorAtivo() || sAtivo == WebClientSegurancaTextos.ValorAtivoAlternativo())
                                {
                                    // The address value is inserted into the URL format and stored
                                    // for GetConfigUri to read.
                                    this.UrlRegistro(string.Format(WebClientSegurancaTextos.FormatoUrlRegistro(), oEndereco));
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // When no key has an active value and an address, GetConfigUri falls back to the
            // redirect URL.
            return false;
        }
    }
}
