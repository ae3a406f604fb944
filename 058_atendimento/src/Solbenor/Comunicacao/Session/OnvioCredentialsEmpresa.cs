/*
 * Holds the credentials of one company. They are loaded from a registry subkey named by the
 * accounting company code, and a session is created by posting the office code and the atendimento
 * company code. The base class SolbenorCredentials calls the two overrides.
 */
namespace atendimento.Solbenor.Comunicacao.Session
{
    using Microsoft.Win32;

    public class OnvioCredentialsEmpresa : SolbenorCredentials
    {
        public int CodigoEscritorio
        {
            get;
            private set;
        }

        public int CodigoEmpresaContabil
        {
            get;
            private set;
        }

        public int CodigoEmpresaAtendimento
        {
            get;
            private set;
        }

        public OnvioCredentialsEmpresa(int codigoEscritorio, int codigoEmpresaContabil, int codigoEmpresaAtendimento)
        {
            CodigoEscritorio = codigoEscritorio;
            CodigoEmpresaContabil = codigoEmpresaContabil;
            CodigoEmpresaAtendimento = codigoEmpresaAtendimento;

            // Runs after the codes are assigned, because GetRegistryKeyCredentials reads
            // CodigoEmpresaContabil; loaded earlier, it would read the subkey for 0.
            LoadCredentialsFromRegistry();
        }

        protected override RegistryKey GetRegistryKeyCredentials()
        {
            RegistryKey rootKey = Solbenor.GetSolbenorRootRegistryKey();
            // The subkey name is the decimal accounting code, for example 57 opens "57";
            // OpenSubKey returns null when the subkey does not exist.
            rootKey = rootKey.OpenSubKey(CodigoEmpresaContabil.ToString());
            return rootKey;
        }

        protected override OnvioLongToken CreateSessionSpecialized()
        {
            // The session uses the atendimento code, not the accounting code, so the two codes
            // must not be swapped.
            string longToken = OnvioSession.CreateSessionEmpresa(CodigoEscritorio, CodigoEmpresaAtendimento);
            return new OnvioLongToken(longToken);
        }
    }
}
