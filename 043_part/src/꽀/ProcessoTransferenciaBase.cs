using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace 꽀
{
    /// <summary>
    /// Transfers the records an action selects into the transfer queue: the base of the transfer
    /// processes, which hold the action (Acao) and the connection (Conexao) and run the command of the
    /// records to transfer (TransferirRegistros).
    /// </summary>
    public abstract class ProcessoTransferenciaBase
    {
        public DadosAcaoServico Acao;
        public MultiConexaoSybase Conexao;

        /// <summary>Transfers the records the command selects.</summary>
        protected abstract GeneralReturns TransferirRegistros(string comando);
    }
}
