using System.Security;

namespace Seguranca
{
    /// <summary>
    /// The access keys of the automatic send (ProcessadorAtendimento, RegistroAtendimento): the
    /// database login, which is the service's (꼻.꼻꼟, as Credenciais.BancoDados), and the key the
    /// certificate passwords kept in the database are ciphered with, the one the agent deciphers
    /// its companies' certificate passwords with (058 ESocialGerenciar).
    /// </summary>
    public static class ChavesAcesso
    {
        public static string Usuario()
        {
            return 꼻.꼻꼟.꽀();
        }

        public static SecureString Senha()
        {
            return 꼻.꼻꼟.꽫();
        }

        public static string ChaveCriptografia()
        {
            return "CHAVE_CRIPTOGRAFIA_PLACEHOLDER";
        }
    }
}
