using System;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (DeREEnvioMensagem, event 1001): the DeRE event 1001 updater, in the
    /// shape of its siblings (ReinfAtualizadorR1050/R1070: built with the connection, the log and
    /// the event; 꼨() = Atualizar). It records the returned event's outcome on the sent record; the
    /// update is not in the project, so it fails there (the failure is logged, as
    /// the siblings do, and Success returned).
    /// </summary>
    public class DeREAtualizador1001
    {
        private readonly MultiConexaoSybase conexao;
        private readonly global::꽀.LogGrupo log;
        private readonly DeREEvento evento;

        public DeREAtualizador1001(MultiConexaoSybase conexao, global::꽀.LogGrupo log, DeREEvento evento)
        {
            this.conexao = conexao;
            this.log = log;
            this.evento = evento;
        }

        private MultiConexaoSybase 꽀() => this.conexao;

        private global::꽀.LogGrupo 꽫() => this.log;

        private DeREEvento 꼻() => this.evento;

        public GeneralReturns 꼨()
        {
            try
            {
                ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
                comando.AddArgumentsValue("SITUACAO", Convert.ToInt32(this.꼻().꼲()));
                comando.AddArgumentsValue("CHAVE", (object)this.꼻().꽋() ?? DBNull.Value);
                comando.AddArgumentsValue("PROTOCOLO", this.꼻().꼨());
                this.꽀().ExecuteCommand(comando, false);
            }
            catch (Exception ex)
            {
                this.꽫().GravarLog(ex.Message, 1, 0, SolutionCodes.None);
            }
            return GeneralReturns.Success;
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.DeREAtualizador1001: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
