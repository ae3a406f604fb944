/*
 * Holds the office-level credentials, read from the "escritorio" registry subkey, and creates the
 * session by office code through OnvioSession.CreateSessionEscritorio.
 */
namespace atendimento.Solbenor.Comunicacao.Session
{
    using Microsoft.Win32;

    public class OnvioCredentialsEscritorio : SolbenorCredentials
    {
        public int CodigoEscritorio
        {
            get;
            private set;
        }

        public OnvioCredentialsEscritorio(int codigoEscritorio)
        {
            CodigoEscritorio = codigoEscritorio;

            LoadCredentialsFromRegistry();
        }

        /// <summary>
        /// The subkey name is fixed, so every office code reads the same registry entry.
        /// </summary>
        protected override RegistryKey GetRegistryKeyCredentials()
        {
            RegistryKey rootKey = Solbenor.GetSolbenorRootRegistryKey();
            rootKey = rootKey.OpenSubKey("escritorio");
            return rootKey;
        }

        protected override OnvioLongToken CreateSessionSpecialized()
        {
            string longToken = OnvioSession.CreateSessionEscritorio(CodigoEscritorio);
            return new OnvioLongToken(longToken);
        }
    }
}
