using System.Security;

namespace Credenciais
{
    /// <summary>
    /// The database login of the pending-orders routine (Rotinas) and of MonitorLicitaNet:
    /// the service's credentials 꼻.꼻꼟, which are the agent's own (the window's DadosConexao, 058).
    /// Callers name it qualified (Credenciais.BancoDados), because a folder of the service declares a
    /// namespace BancoDados.
    /// </summary>
    public static class BancoDados
    {
        public static string Usuario()
        {
            return 꼻.꼻꼟.꽀();
        }

        public static SecureString Senha()
        {
            return 꼻.꼻꼟.꽫();
        }
    }
}
