using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace 꽀
{
    /// <summary>
    /// Transfers the records an action selects into the transfer queue: the base of the transfer
    /// processes, which hold the action (꼨꽎) and the connection (꼨꽃) and run the command of the
    /// records to transfer (꽀).
    /// </summary>
    public abstract class ProcessoTransferenciaBase
    {
        public DadosAcaoServico 꼨꽎;
        public MultiConexaoSybase 꼨꽃;

        /// <summary>Transfers the records the command selects.</summary>
        protected abstract GeneralReturns 꽀(string comando);
    }
}
