using ConexoesDBODBC.Sybase;

namespace TorreTro.Persistence
{
    /// <summary>
    /// Makes a connection the one the attribute-mapped records of a monitor read through (kept as
    /// Current for them).
    /// </summary>
    public class ConnectionInitializer
    {
        public static MultiConexaoSybase Current { get; private set; }

        public ConnectionInitializer(MultiConexaoSybase conexao)
        {
            Current = conexao;
        }
    }
}
