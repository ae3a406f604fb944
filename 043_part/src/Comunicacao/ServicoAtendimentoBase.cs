/*
 * Reads the inherited Site as an attendance configuration and loads the session stored under its
 * context code.
 */
namespace Comunicacao
{
    public class ServicoAtendimentoBase : Servicos.ServicoBase
    {
        protected ConfiguracaoSiteAtendimento SiteAtendimento()
        {
            return (ConfiguracaoSiteAtendimento)Site;
        }

        protected virtual SessaoAtendimento ObterSessaoSite()
        {
            return this.ObterSessao(this.SiteAtendimento().CodigoContexto());
        }
    }
}
