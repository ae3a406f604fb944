/*
 * Contract that builds connection information from a Sybase multi-connection and reports its class
 * name.
 */
using ConexoesDBODBC.Sybase;

namespace atendimento.Compartilhados.Interfaces
{
    public interface IConstrutorClasses
    {
        IPlanilhaInformacoes Construir(MultiConexaoSybase conexao);
        string ObterNomeClasse();
    }
}
