using System;
using ConexoesDBODBC.Sybase;

namespace 꽀
{
    /// <summary>
    /// The control record of a run of the eSocial dismissal load: AberturaControleCargaDesligamento opens it, and Fechar closes it when
    /// the run ends. The product's table and SQL for it are not in the project, so closing fails
    /// plainly.
    /// </summary>
    public class ControleCargaDesligamento
    {
        /// <summary>The id of the open control record (0 while none is open).</summary>
        internal long Codigo;

        /// <summary>Closes the run: its end time is written.</summary>
        public void Fechar(MultiConexaoSybase conexao)
        {
            throw new NotSupportedException("A tabela e o SQL do controle da carga de desligamento do eSocial não fazem parte do projeto.");
        }
    }
}
