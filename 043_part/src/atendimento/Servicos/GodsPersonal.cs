using atendimento.AtendimentoSolbenor;

namespace atendimento.Comum
{
    /// <summary>
    /// The personal session an Onvio service sends with: the office supervisor's credentials (058's
    /// SolbenorCredentialsUsuario) and their long token. ReGet drops the token, so the next
    /// session is a new one.
    /// </summary>
    public class GodsPersonal
    {
        private readonly SolbenorCredentialsUsuario credenciais;

        public GodsPersonal(SolbenorCredentialsUsuario credenciais)
        {
            this.credenciais = credenciais;
        }

        public SolbenorCredentialsUsuario Credenciais()
        {
            return this.credenciais;
        }

        /// <summary>The session's long token (null when there is none).</summary>
        public object ErrorGetResult()
        {
            return this.credenciais == null ? null : this.credenciais.LongToken;
        }

        public void ReGet()
        {
            if (this.credenciais != null)
            {
                this.credenciais.clearToken();
            }
        }

        public bool PersonalIsEmpty()
        {
            return this.credenciais == null;
        }
    }
}
