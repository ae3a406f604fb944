namespace EnvioAutomatico
{
    /// <summary>
    /// How a pending message goes out (ProcessadorAtendimento.ObterTipoEnvio): by e-mail and/or SMS,
    /// to the client, the accountant and/or the responsible person, with its priority. Written from
    /// its callers.
    /// </summary>
    public class TipoEnvio
    {
        private int id;
        private int idModelo;
        private bool enviaEmail;
        private bool enviaSms;
        private bool enviaCliente;
        private bool enviaContador;
        private bool enviaResponsavel;
        private int prioridade;

        public int Id() => this.id;

        public void DefinirId(int valor) => this.id = valor;

        public int IdModelo() => this.idModelo;

        public void DefinirIdModelo(int valor) => this.idModelo = valor;

        public bool EnviaEmail() => this.enviaEmail;

        public void DefinirEnviaEmail(bool valor) => this.enviaEmail = valor;

        public bool EnviaSms() => this.enviaSms;

        public void DefinirEnviaSms(bool valor) => this.enviaSms = valor;

        public bool EnviaCliente() => this.enviaCliente;

        public void DefinirEnviaCliente(bool valor) => this.enviaCliente = valor;

        public bool EnviaContador() => this.enviaContador;

        public void DefinirEnviaContador(bool valor) => this.enviaContador = valor;

        public bool EnviaResponsavel() => this.enviaResponsavel;

        public void DefinirEnviaResponsavel(bool valor) => this.enviaResponsavel = valor;

        public int Prioridade() => this.prioridade;

        public void DefinirPrioridade(int valor) => this.prioridade = valor;
    }
}
