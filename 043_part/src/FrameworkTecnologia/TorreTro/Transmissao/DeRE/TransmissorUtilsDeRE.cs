using System;
using ConexoesDBODBC.Sybase;

namespace FrameworkTecnologia.TorreTro.Transmissao.DeRE
{
    /// <summary>
    /// The DeRE submission a transmitter sends for: the service's 꼻.EnvioDeRE (read once from the
    /// database for the job's period) under the names the DeRE framework uses: the lot is its
    /// record code, the company its identifier.
    /// </summary>
    public class TransmissorUtilsDeRE : 꼻.EnvioDeRE
    {
        public TransmissorUtilsDeRE(MultiConexaoSybase conexao, DateTime? periodo)
            : base(conexao, periodo)
        {
        }

        public int iCdLote
        {
            get { return this.꽀(); }
        }

        public int iIdEmpresa
        {
            get { return this.꽫(); }
        }
    }
}
