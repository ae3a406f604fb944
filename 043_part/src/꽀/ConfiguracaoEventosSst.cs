namespace 꽀
{
    /// <summary>
    /// Which eSocial health-and-safety events the office sends: the sending itself and each of the
    /// events S-2210, S-2240, S-2220 and S-2221, the mode the value of an event is chosen by (1 or 2
    /// pick the event's first or second option, any other its default) and the value configured
    /// (0 when none).
    /// </summary>
    public class ConfiguracaoEventosSst
    {
        private readonly bool habilitado;
        private readonly bool evento2210;
        private readonly bool evento2240;
        private readonly bool evento2220;
        private readonly bool evento2221;
        private readonly int modo;
        private readonly long valor;

        public ConfiguracaoEventosSst(bool habilitado, bool evento2210, bool evento2240, bool evento2220, bool evento2221, int modo, long valor)
        {
            this.habilitado = habilitado;
            this.evento2210 = evento2210;
            this.evento2240 = evento2240;
            this.evento2220 = evento2220;
            this.evento2221 = evento2221;
            this.modo = modo;
            this.valor = valor;
        }

        public bool Habilitado() { return this.habilitado; }
        public bool Evento2210() { return this.evento2210; }
        public bool Evento2240() { return this.evento2240; }
        public bool Evento2220() { return this.evento2220; }
        public bool Evento2221() { return this.evento2221; }
        public int Modo() { return this.modo; }
        public long Valor() { return this.valor; }
    }
}
