/*
 * Holds one user's staff-session credentials, including user code, supervisor flag, firm id and
 * current token. The constructor stores the arguments and then calls LoadCredentialsFromRegistry.
 * When that read succeeds, the user and password from the registry replace the ones passed in.
 * CreateSession overrides the base behaviour: it always posts username, password and firmId to the
 * staff endpoint and keeps the result in longToken until clearToken drops it.
 */
using atendimento.Solbenor.Comunicacao.Models;
using atendimento.Solbenor.Comunicacao.Session;
using Microsoft.Win32;
using atendimento.Solbenor.Comunicacao;
using System.Net;
using ConexoesDBODBC;
using atendimento.AtendimentoOnvio;

namespace atendimento.AtendimentoSolbenor
{
    public class SolbenorCredentialsUsuario : SolbenorCredentials
    {
        public int userCode { get; private set; }
        public bool userManager { get; private set; }
        public OnvioLongToken LongToken { get { return longToken; } }
        public string User { get { return user; } }
        public string Password { get { return password; } }
        public bool validCredentials { get; set; }
        public string firmId { get; set; }

        public DadosSessionOnvio dadosSessionSolbenor { get; set; }

        public SolbenorCredentialsUsuario(string asUsuario, string asSenha, int aiCodigoUsuario, bool abUsuarioSupervisor, bool abLoginValido, string asFirmId)
        {
            user = asUsuario;
            password = asSenha;
            userCode = aiCodigoUsuario;
            userManager = abUsuarioSupervisor;
            validCredentials = abLoginValido;
            firmId = asFirmId;
            usePasswordToCreateSession = true;
            endPointSessionUser = "/api/dominio/integration/v1/sessions/staff";
            // This runs after user and password are assigned, so registry values win whenever they
            // can be read. If the read fails, the exception is swallowed and the arguments stay.
            LoadCredentialsFromRegistry();
            dadosSessionSolbenor = new DadosSessionOnvio();
        }

        protected override RegistryKey GetRegistryKeyCredentials()
        {
            RegistryKey rk = atendimento.Solbenor.Solbenor.GetSolbenorRootRegistryKey();
            // OpenSubKey gives null when the subkey is absent. The later GetValue call then
            // throws, and the base loader catches that.
            rk = rk.OpenSubKey("escritorio");
            return rk;
        }

        protected override OnvioLongToken CreateSessionSpecialized()
        {
            // Returns no token; in this class, sessions are created through the user and password
            // path instead.
            return null;
        }

        public void clearToken()
        {
            longToken = null;
        }

        /// <summary>
        /// The company code is ignored, so the per-company token cache in
        /// Solbenor.ListaTokensEmpresas is neither read nor filled here.
        /// </summary>
        public override bool CreateSession(int CodigoEmprega = -1)
        {
            return this.CreateSession(null, "iso-8859-1");
        }

        public bool CreateSession(WebHeaderCollection aAdditionalHeaders = null, string asEncodingPost = "iso-8859-1")
        {
            longToken = CreateSessionUserPassword(aAdditionalHeaders, asEncodingPost);
            // Exceptions from the request reach the caller here, unlike the base CreateSession,
            // which catches them and returns false.
            return longToken != null;
        }
        protected virtual OnvioLongToken CreateSessionUserPassword(WebHeaderCollection aAdditionalHeaders = null, string asEncodingPost = "iso-8859-1")
        {
            BlueMoonCreateSessionRequestV2Dto request = new BlueMoonCreateSessionRequestV2Dto()
            {
                username = user,
                password = password,
                firmId = firmId,
            };

            // The supervisor flag is forwarded to the session call along with the optional headers
            // and the encoding of the POST body.
            string retorno = OnvioSession.CreateSession(request, endPointSessionUser, userManager, aAdditionalHeaders, asEncodingPost);

            return new OnvioLongToken(retorno);
        }
    }

}
