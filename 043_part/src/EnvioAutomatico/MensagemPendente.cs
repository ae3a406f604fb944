using System.Collections.Generic;

namespace EnvioAutomatico
{
    /// <summary>
    /// A message waiting to be sent (ProcessadorAtendimento.ListarMensagensPendentes): its id,
    /// template and subject, the company it is about, its type and codes, the attempts so far, how
    /// it goes out, and the certificates that go with it (principal, secondary, alternative).
    /// Written from its callers.
    /// </summary>
    public class MensagemPendente
    {
        private int id;
        private int idModelo;
        private string assunto;
        private int idEmpresa;
        private int tipo;
        private List<int> codigos = new List<int>();
        private int tentativas;
        private TipoEnvio tipoEnvio;
        private DadosCertificado certificadoPrincipal;
        private DadosCertificado certificadoSecundario;
        private DadosCertificado certificadoAlternativo;

        public int Id() => this.id;

        public void DefinirId(int valor) => this.id = valor;

        public int IdModelo() => this.idModelo;

        public void DefinirIdModelo(int valor) => this.idModelo = valor;

        public string Assunto() => this.assunto;

        public void DefinirAssunto(string valor) => this.assunto = valor;

        public int IdEmpresa() => this.idEmpresa;

        public void DefinirIdEmpresa(int valor) => this.idEmpresa = valor;

        public int Tipo() => this.tipo;

        public void DefinirTipo(int valor) => this.tipo = valor;

        public List<int> Codigos() => this.codigos;

        public void DefinirCodigos(List<int> valor) => this.codigos = valor;

        public int Tentativas() => this.tentativas;

        public void DefinirTentativas(int valor) => this.tentativas = valor;

        public TipoEnvio TipoEnvio() => this.tipoEnvio;

        public void DefinirTipoEnvio(TipoEnvio valor) => this.tipoEnvio = valor;

        public DadosCertificado CertificadoPrincipal() => this.certificadoPrincipal;

        public void DefinirCertificadoPrincipal(DadosCertificado valor) => this.certificadoPrincipal = valor;

        public DadosCertificado CertificadoSecundario() => this.certificadoSecundario;

        public void DefinirCertificadoSecundario(DadosCertificado valor) => this.certificadoSecundario = valor;

        public DadosCertificado CertificadoAlternativo() => this.certificadoAlternativo;

        public void DefinirCertificadoAlternativo(DadosCertificado valor) => this.certificadoAlternativo = valor;
    }
}
