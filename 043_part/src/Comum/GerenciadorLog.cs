using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace Comum
{
    /// <summary>
    /// The log of the automatic send (EnvioAutomatico) and of the note client (EnvioNotas): the
    /// service's group log 꽀.LogGrupo (GEATENDIMENTOLOG rows, through Nucleo.RegistroLog's Registrar),
    /// configured with its connection, the identifier and description of the run and the id of its
    /// process, which the run reads back as its instance id. A message logged for a note's context
    /// with seConcatenaResponse set is also kept as that context's response, as RegistroAtendimento
    /// does for a run's messages. Written from its callers.
    /// </summary>
    public class GerenciadorLog : Nucleo.RegistroLog
    {
        private int identificador;
        private string descricao;
        private long idProcesso;

        public void Configurar(MultiConexaoSybase conexao)
        {
            this.DefinirConexao(conexao);
        }

        public void Configurar(int identificador)
        {
            this.identificador = identificador;
        }

        public void Configurar(string descricao)
        {
            this.descricao = descricao;
        }

        public void Configurar(long idProcesso)
        {
            this.idProcesso = idProcesso;
        }

        public int Identificador()
        {
            return this.identificador;
        }

        public string Descricao()
        {
            return this.descricao;
        }

        public long IdProcesso()
        {
            return this.idProcesso;
        }

        public void Registrar(EnvioNotas.Contexto contexto, string mensagem, bool seConcatenaResponse)
        {
            this.Registrar(contexto, mensagem, SolutionCodes.None, seConcatenaResponse);
        }

        public void Registrar(EnvioNotas.Contexto contexto, string mensagem, SolutionCodes solucao, bool seConcatenaResponse)
        {
            this.Registrar(mensagem, 1L, 0L, solucao);
            if (seConcatenaResponse && contexto != null)
            {
                contexto.Resposta = mensagem;
            }
        }
    }
}
