using atendimento;
using atendimento.Enums;

namespace TorreTro.Engines
{
    /// <summary>The status of an engine's execution group (058 ControleStatusGrupos); nothing when the engine has none.</summary>
    public class GroupStatusEngine
    {
        private readonly ControleStatusGrupos controleStatusGrupos;

        public GroupStatusEngine(ControleStatusGrupos controleStatusGrupos)
        {
            this.controleStatusGrupos = controleStatusGrupos;
        }

        public void Status(ExecutionGroupStatus status)
        {
            if (this.controleStatusGrupos != null)
            {
                this.controleStatusGrupos.atualizaStatusGrupo(status);
            }
        }
    }
}
