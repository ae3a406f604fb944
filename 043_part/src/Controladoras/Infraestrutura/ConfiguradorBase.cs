using System.Collections.Generic;

namespace Infraestrutura
{
    /// <summary>
    /// Base of the configurators (ConfiguradorAtendimento): the handlers, in the order added.
    /// Written from its callers.
    /// </summary>
    public abstract class ConfiguradorBase
    {
        private readonly List<ManipuladorPadrao> manipuladores = new List<ManipuladorPadrao>();

        protected void Adicionar(ManipuladorPadrao manipulador)
        {
            manipuladores.Add(manipulador);
        }
    }
}
