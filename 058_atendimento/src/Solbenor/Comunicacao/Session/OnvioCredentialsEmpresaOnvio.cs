/*
 * Supervisor-mode company credentials. Instead of the atendimento code, the session request
 * carries the company's GUID and the supervisor's long token.
 */
namespace atendimento.Solbenor.Comunicacao.Session
{
    using System;

    public class OnvioCredentialsEmpresaOnvio : OnvioCredentialsEmpresa
    {
        public Guid GuidOnvioEmpresa
        {
            get;
            private set;
        }

        private OnvioLongToken LongTokenUsuarioGerente
        {
            get;
            set;
        }

        /// <summary>
        /// The base receives codigoEmpresaContabil twice, so both the registry subkey and
        /// CodigoEmpresaAtendimento equal the accounting code.
        /// </summary>
        public OnvioCredentialsEmpresaOnvio(int codigoEscritorio, int codigoEmpresaContabil, Guid guidOnvioEmpresa, OnvioLongToken longTokenUsuarioGerente)
            : base(codigoEscritorio, codigoEmpresaContabil, codigoEmpresaContabil)
        {
            GuidOnvioEmpresa = guidOnvioEmpresa;
            LongTokenUsuarioGerente = longTokenUsuarioGerente;
        }

        /// <summary>
        /// Overrides the base session so the request uses the v2 company path with the GUID and the
        /// supervisor token.
        /// </summary>
        protected override OnvioLongToken CreateSessionSpecialized()
        {
            string longToken = OnvioSession.CreateSessionEmpresa(CodigoEscritorio, GuidOnvioEmpresa, LongTokenUsuarioGerente);
            return new OnvioLongToken(longToken);
        }
    }
}
