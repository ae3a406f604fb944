namespace 꽫
{
    /// <summary>
    /// Written from its callers (꽫꽍.cs, 꽫꽍's static helpers): an eSocial event to send, with
    /// its code (꼨(): 2210, 2220, 2221, 2240, ...) and the settings it is sent under (꼲()).
    /// </summary>
    public class EventoEsocialEnvio
    {
        private readonly int codigo;
        private readonly EventoEsocialEnvio.Parametros parametros;

        public EventoEsocialEnvio(int codigo, EventoEsocialEnvio.Parametros parametros)
        {
            this.codigo = codigo;
            this.parametros = parametros;
        }

        public int 꼨()
        {
            return this.codigo;
        }

        public EventoEsocialEnvio.Parametros 꼲()
        {
            return this.parametros;
        }

        /// <summary>
        /// The settings of an event: the two ids compared to decide whether the value is read from
        /// the database (꽀(), 꼨()), the event configuration (꽋()) and the three value options
        /// chosen by its mode (꽇() mode 1, 꾈() the default, 꽷() mode 2).
        /// </summary>
        public class Parametros
        {
            private readonly int id;
            private readonly int idReferencia;
            private readonly global::꽀.ConfiguracaoEventosSst configuracao;
            private readonly OpcaoValorEvento opcao1;
            private readonly OpcaoValorEvento opcaoPadrao;
            private readonly OpcaoValorEvento opcao2;

            public Parametros(int id, int idReferencia, global::꽀.ConfiguracaoEventosSst configuracao, OpcaoValorEvento opcao1, OpcaoValorEvento opcaoPadrao, OpcaoValorEvento opcao2)
            {
                this.id = id;
                this.idReferencia = idReferencia;
                this.configuracao = configuracao;
                this.opcao1 = opcao1;
                this.opcaoPadrao = opcaoPadrao;
                this.opcao2 = opcao2;
            }

            public int 꽀()
            {
                return this.id;
            }

            public int 꼨()
            {
                return this.idReferencia;
            }

            public global::꽀.ConfiguracaoEventosSst 꽋()
            {
                return this.configuracao;
            }

            public OpcaoValorEvento 꽇()
            {
                return this.opcao1;
            }

            public OpcaoValorEvento 꾈()
            {
                return this.opcaoPadrao;
            }

            public OpcaoValorEvento 꽷()
            {
                return this.opcao2;
            }
        }
    }
}
