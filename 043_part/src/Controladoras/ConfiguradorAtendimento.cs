/*
 * Registers the default and the atendimento handlers, in that order.
 */
namespace Controladoras
{
    using Infraestrutura;

    public class ConfiguradorAtendimento : ConfiguradorBase
    {
        public ConfiguradorAtendimento()
        {
            this.Adicionar(new ManipuladorPadrao());
            this.Adicionar(new ManipuladorAtendimento());
        }
    }
}
