using System;
using atendimento;
using atendimento.Enums;

namespace TorreTro.Commons
{
    /// <summary>
    /// The robotics API's connection to the office database: before a login the API user and
    /// password are loaded from it into the session (058 ControleLogin.carregarUsuarioSenhaDA,
    /// as the window's login does).
    /// </summary>
    public static class ApiConnection
    {
        public static ConexoesDBODBC.MultiConexaoSybase Conexao { get; set; }

        /// <summary>Loads the API user; with throwException, an office without one throws.</summary>
        public static void ConnectApiDorleVex(bool throwException)
        {
            if (ControleLogin.carregarUsuarioSenhaDA(Conexao) != GeneralReturns.Success && throwException)
            {
                throw new InvalidOperationException();
            }
        }
    }
}
