using System;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace 꽀
{
    /// <summary>
    /// Trace of the actions a group sends: each action gets an id of its group, its action type
    /// and a new GUID (꼻), which goes with the action; the trace of a company is closed when its
    /// action is finished.
    /// </summary>
    public class RastreioAcoes
    {
        /// <summary>The connection of the group the trace belongs to.</summary>
        public MultiConexaoSybase Conexao;

        private ExecutionGroup grupo;
        private string rastreio = string.Empty;

        public void DefinirGrupo(ExecutionGroup grupo)
        {
            this.grupo = grupo;
        }

        /// <summary>Starts the trace of an action of this type.</summary>
        public void IniciarRastreio(ActionType acao)
        {
            this.rastreio = (int)this.grupo + "-" + acao + "-" + Guid.NewGuid().ToString("N");
        }

        /// <summary>Closes the trace (the action of the company is finished).</summary>
        public void EncerrarRastreio(long codigoEmpresa)
        {
            this.rastreio = string.Empty;
        }

        /// <summary>The trace id of the current action.</summary>
        public string Rastreio()
        {
            return this.rastreio;
        }
    }
}
