using atendimento;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace DorleVex.Conversao
{
    /// <summary>
    /// The log of a conversion run (ProcessamentoLote): the service's group log 꽀.LogGrupo
    /// (GEATENDIMENTOLOG rows), written through the run's connection, its context, which the
    /// company lookups of the conversion go through too (UtilConversao). A message is a log row
    /// (GravaLog.ERRO) when flagged as an error, else a message row (GravaLog.NORMAL); a note's
    /// message goes under the note's lot as the row's action. Written from its caller.
    /// </summary>
    public class LogConversao : 꽀.LogGrupo
    {
        private readonly MultiConexaoSybase contexto;

        public LogConversao(MultiConexaoSybase contexto)
        {
            this.contexto = contexto;
            this.DefinirConexao(contexto);
        }

        public MultiConexaoSybase Contexto
        {
            get { return this.contexto; }
        }

        public void Registrar(string mensagem, bool erro)
        {
            this.DefinirCodigoAcao(0L);
            this.GravarLog(mensagem, erro ? GravaLog.ERRO : GravaLog.NORMAL, 0L, SolutionCodes.None);
        }

        public void Registrar(Nota nota, string mensagem, bool erro)
        {
            this.DefinirCodigoAcao((long)nota.ID);
            this.GravarLog(mensagem, erro ? GravaLog.ERRO : GravaLog.NORMAL, 0L, SolutionCodes.None);
        }
    }
}
