using System;
using ConexoesDBODBC.Sybase;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca.Security
{
    /// <summary>
    /// Picks which of the two platform passwords a login uses (SecurityValidators.ChoosePWD): a
    /// random choice for each connection class built on the office database's connection.
    /// </summary>
    public class PasswordGenerator
    {
        private static readonly Random Sorteio = new Random();
        private readonly MultiConexaoSybase conexao;

        public PasswordGenerator(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public bool escolhaAleatoria()
        {
            lock (Sorteio)
            {
                return Sorteio.Next(2) == 1;
            }
        }
    }
}
