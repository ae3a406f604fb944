using System.Security.Cryptography.X509Certificates;

namespace EnvioAutomatico
{
    /// <summary>
    /// A certificate of a pending message (ProcessadorAtendimento.ObterCertificado): the note
    /// client's certificate data (EnvioNotas.DadosCertificado: its code, type, description, file
    /// path, password and loaded certificate) under the names the automatic send uses (its id,
    /// origin type, name, ...), plus the name of the store entry a certificate of the user's store
    /// is found by.
    /// </summary>
    public class DadosCertificado : EnvioNotas.DadosCertificado
    {
        private string nomeRepositorio;

        public int Id() => this.Codigo;

        public void DefinirId(int valor) => this.Codigo = valor;

        /// <summary>1: a file kept in the database; any other: an entry of the user's store.</summary>
        public int TipoOrigem() => this.Tipo;

        public void DefinirTipoOrigem(int valor) => this.Tipo = valor;

        public string Nome() => this.Descricao;

        public void DefinirNome(string valor) => this.Descricao = valor;

        public new string Senha() => base.Senha;

        public void DefinirSenha(string valor) => base.Senha = valor;

        public new string Caminho() => base.Caminho;

        public void DefinirCaminho(string valor) => base.Caminho = valor;

        public new X509Certificate2 Certificado() => base.Certificado;

        public void DefinirCertificado(X509Certificate2 valor) => base.Certificado = valor;

        public string NomeRepositorio() => this.nomeRepositorio;

        public void DefinirNomeRepositorio(string valor) => this.nomeRepositorio = valor;
    }
}
