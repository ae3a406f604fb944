/*
 * Configures the global thread service at construction with a BaseConfigurations processor and a
 * global request client.
 */
using Ninject.Modules;
using 꽀;
using 꽷;

namespace 꽋
{
    public class Bootstraper : ThreadAcaoOnvioGlobalServico
    {
        public Bootstraper()
        {
            this.DefinirProcessarAcao((ProcessarAcaoServico)new 꽇.BaseConfigurations());
            this.DefinirClienteServico((RequisicaoOnvioServico)new RequisicaoOnvioGlobalServico());
        }
    }
}
