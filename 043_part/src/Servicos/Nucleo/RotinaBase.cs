using System.Xml;
using ConexoesDBODBC.Sybase;

namespace Nucleo
{
    /// <summary>
    /// Base of the configured routines of the service framework (RotinaGravacaoItens). Written from
    /// its callers: a routine is built on a connection, a log, its XML configuration and the context
    /// of its execution, and does its work in Executar.
    /// </summary>
    public abstract class RotinaBase
    {
        private readonly MultiConexaoSybase conexao;
        private readonly RegistroLog log;
        private readonly XmlNode configuracao;
        private readonly ContextoRotina contexto;

        protected RotinaBase(MultiConexaoSybase conexao, RegistroLog log, XmlNode configuracao, ContextoRotina contexto)
        {
            this.conexao = conexao;
            this.log = log;
            this.configuracao = configuracao;
            this.contexto = contexto;
        }

        public abstract bool Executar();

        protected MultiConexaoSybase ObterConexao()
        {
            return conexao;
        }

        protected RegistroLog ObterLog()
        {
            return log;
        }

        protected XmlNode ObterConfiguracao()
        {
            return configuracao;
        }

        protected ContextoRotina ObterExecucao()
        {
            return contexto;
        }
    }
}
