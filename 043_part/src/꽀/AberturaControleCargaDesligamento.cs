using System;
using ConexoesDBODBC.Sybase;

namespace 꽀
{
    /// <summary>Opens the control record of a run of the eSocial dismissal load (see ControleCargaDesligamento); the
    /// product's table and SQL for it are not in the project, so it fails plainly.</summary>
    public static class AberturaControleCargaDesligamento
    {
        public static void Abrir(MultiConexaoSybase conexao, ControleCargaDesligamento controle)
        {
            throw new NotSupportedException("A tabela e o SQL do controle da carga de desligamento do eSocial não fazem parte do projeto.");
        }
    }
}
