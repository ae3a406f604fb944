using System;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (ReinfProcessadorRetorno, event code 3010): the R-3010 updater, in
    /// the shape of its siblings (ReinfAtualizadorR1050/R1070: built with the connection, the log
    /// and the event; 꼨() = Atualizar). It records the returned event's outcome on the sent record;
    /// the update is not in the project, so it fails there (the failure is logged,
    /// as the siblings do, and Success returned).
    /// </summary>
    public class ReinfAtualizadorR3010
    {
        private readonly MultiConexaoSybase conexao;
        private readonly global::꽀.LogGrupo log;
        private readonly ReinfEnvioLote evento;

        public ReinfAtualizadorR3010(MultiConexaoSybase conexao, global::꽀.LogGrupo log, ReinfEnvioLote evento)
        {
            this.conexao = conexao;
            this.log = log;
            this.evento = evento;
        }

        private MultiConexaoSybase 꽀() => this.conexao;

        private global::꽀.LogGrupo 꽫() => this.log;

        private ReinfEnvioLote 꼻() => this.evento;

        public GeneralReturns 꼨()
        {
            try
            {
                ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
                comando.AddArgumentsValue("SITUACAO", Convert.ToInt32(this.꼻().GetCdRetorno()));
                comando.AddArgumentsValue("SEQUENCIAL", this.꼻().GetSequencial());
                comando.AddArgumentsValue("PROTOCOLO", (object)this.꼻().GetProtocolo() ?? DBNull.Value);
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
            throw new System.NotSupportedException("꼻.ReinfAtualizadorR3010: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
