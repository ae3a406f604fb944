/*
 * Base class for session credentials: it holds user, password, session endpoint and the current
 * token, and subclasses supply the registry key and a specialised session builder. CreateSession
 * with a company code first reuses a token already cached in Solbenor.ListaTokensEmpresas.
 * Otherwise it builds a new token, by password or by the specialised builder, and appends it to
 * that cache under the code. getLongToken and RemoveInvalidToken sit on top of this cache.
 */
using System;
using System.Collections.Generic;
using atendimento.Solbenor.Comunicacao.Session;

namespace atendimento.Solbenor.Comunicacao.Session
{
    public abstract class SolbenorCredentials
    {
        protected bool usePasswordToCreateSession;
        protected string user;
        protected string password;
        protected string endPointSessionUser = "/api/security/v1/sessions";
        protected OnvioLongToken longToken;

        protected abstract Microsoft.Win32.RegistryKey GetRegistryKeyCredentials();
        protected abstract OnvioLongToken CreateSessionSpecialized();

        /// <summary>
        /// Any failure, such as a missing key or value, leaves user, password and the flag as they
        /// were; the flag is set only after both reads succeed.
        /// </summary>
        protected void LoadCredentialsFromRegistry()
        {
            try
            {
                Microsoft.Win32.RegistryKey rk = GetRegistryKeyCredentials();
                user = rk.GetValue("user").ToString();
                password = rk.GetValue("password").ToString();
                usePasswordToCreateSession = true;
            }
            catch (Exception ex)
            {
            }
        }

        private OnvioLongToken CreateSessionUserPassword()
        {
            string json = OnvioSession.CreateSession(user, password, endPointSessionUser);
            return new OnvioLongToken(json);
        }

        public OnvioLongToken getLongToken(int codigoEmprega = -1)
        {
            // Code -1 skips session creation and returns whatever token is current, possibly null;
            // any other code must yield a session or the call throws.
            if (codigoEmprega != -1 && !CreateSession(codigoEmprega))
                throw new InvalidOperationException("Session could not be created for company " + codigoEmprega + ".");

            return longToken;
        }
        public virtual void RemoveInvalidToken(int codigoEmpresa)
        {
            // Find gives the first match, so only one cached entry per call is removed; after
            // that, CreateSession for the code builds a new token.
            if (Solbenor.ListaTokensEmpresas.Exists(x => x.CodigoEmpresaContabil == codigoEmpresa))
            {
                DadosSessionEmpresa sessaExistente = Solbenor.ListaTokensEmpresas.Find(x => x.CodigoEmpresaContabil == codigoEmpresa);
                if (sessaExistente != null)
                    Solbenor.ListaTokensEmpresas.Remove(sessaExistente);
            }
        }

        public virtual bool CreateSession(int codigoEmprega = -1)
        {
            try
            {
              
                // Code -1 skips the cache lookup, yet the new token is still appended under -1, so
                // each such call adds another entry.
                if (codigoEmprega != -1)
                {
                    //checa se já tem o token e busca se não tiver
                    if (Solbenor.ListaTokensEmpresas.Exists(x => x.CodigoEmpresaContabil == codigoEmprega))
                    {
                        // A cached token is reused even if it has since expired;
                        // RemoveInvalidToken is what forces a new one.
                        DadosSessionEmpresa token =  Solbenor.ListaTokensEmpresas.Find(x => x.CodigoEmpresaContabil == codigoEmprega);
                        if (token != null)
                        {
                            longToken = token.LongToken;
                            return true;
                        }
                    }
                } 
                
                // The registry loader and some subclass constructors set the flag to true, which
                // selects the password path.
                if (usePasswordToCreateSession)
                    longToken = CreateSessionUserPassword();
                else
                    longToken = CreateSessionSpecialized();

                //guarda o token para poder reutilizar posteriormente
                DadosSessionEmpresa DadosSessionEmpresa = new DadosSessionEmpresa();
                DadosSessionEmpresa.CodigoEmpresaContabil = codigoEmprega;
                DadosSessionEmpresa.LongToken = longToken;

                Solbenor.ListaTokensEmpresas.Add(DadosSessionEmpresa);

                return true;


            }
            catch (Exception)
            {
            }
            // Any exception, whether from building the session or from caching it, ends here with
            // false.
            return false;
        }
    }
}
