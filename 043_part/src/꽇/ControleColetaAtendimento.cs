using System;
using ConexoesDBODBC.Sybase;

namespace 꽇
{
    /// <summary>
    /// The control of ColetaAtendimento, written from that caller: whether the month was already
    /// collected (Verificar), whether a set was already sent this month (Registrar(objeto, data)) and
    /// the record of a send (Registrar(objeto, data, enviado)), the record of the month or of a
    /// backup (VerificarPendencia(data)), and the backup status (ObterNome) and its reset
    /// (VerificarPendencia()). The product's control table and SQL are not in the project: each
    /// member fails plainly.
    /// </summary>
    public class ControleColetaAtendimento : atendimento.Compartilhados.Interfaces.IAcompanhadorAtendimento
    {
        private readonly MultiConexaoSybase conexao;

        public ControleColetaAtendimento(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public string ObterNome()
        {
            throw Ausente();
        }

        public bool Verificar(DateTime dataHora)
        {
            throw Ausente();
        }

        public bool Registrar(꽒.ObjetoColeta informacoes, DateTime dataHora)
        {
            throw Ausente();
        }

        public bool Registrar(꽒.ObjetoColeta informacoes, DateTime dataHora, bool forcar)
        {
            throw Ausente();
        }

        public bool VerificarPendencia(DateTime dataHora)
        {
            throw Ausente();
        }

        public bool VerificarPendencia()
        {
            throw Ausente();
        }

        private static NotSupportedException Ausente()
        {
            return new NotSupportedException("A tabela e o SQL do controle da coleta de informações do atendimento não fazem parte do projeto.");
        }
    }
}
