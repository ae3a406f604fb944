/*
 * Contract that reads a spreadsheet described by connection information over a Sybase connection.
 */
using ConexoesDBODBC.Sybase;

namespace atendimento.Compartilhados.Interfaces
{
    public interface ILeituraPlanilha
    {
        void Ler(IPlanilhaInformacoes informacoes, MultiConexaoSybase conexao);
    }
}
