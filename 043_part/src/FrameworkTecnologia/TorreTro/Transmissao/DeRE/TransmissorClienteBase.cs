using ConexoesDBODBC.Sybase;
using FrameworkTecnologia.TorreTro.Entidades.Parametros;

namespace FrameworkTecnologia.TorreTro.Transmissao.DeRE
{
    /// <summary>
    /// Base of the DeRE transmitters: the integration workers' service client 꽷.RequisicaoOnvioServico under the
    /// names the DeRE framework uses. The worker hands it the connection and the log (꽫.ClienteRestIntegracaoBase's);
    /// its parameters are the job's message (꽷.DadosAcaoOnvioServico, the REST clients' 꽿꾆).
    /// </summary>
    public class TransmissorClienteBase : 꽷.RequisicaoOnvioServico
    {
        public ParametrosTransmissor oParametros
        {
            get { return this.꽿꾆 == null ? null : new ParametrosTransmissor(this.꽿꾆); }
            set { this.꽿꾆 = value == null ? null : value.Mensagem; }
        }

        public MultiConexaoSybase FncConexao()
        {
            return this.꽰();
        }

        public void FncSetConexao(MultiConexaoSybase value)
        {
            this.꽀(value);
        }

        public 꽀.LogGrupo FncLogDB()
        {
            return this.꼲();
        }

        public void FncSetLogDB(꽀.LogGrupo value)
        {
            this.꽀(value);
        }
    }
}
