using System;

namespace 꽀
{
    /// <summary>
    /// The file an upload is working on: its table and owner, the attachment, its name, the record
    /// it refers to and where it came from, its date, when it was taken and its parent.
    /// </summary>
    public class ArquivoUpload
    {
        private string tabela;
        private long dono;
        private long anexo;
        private string nome;
        private long referencia;
        private long origem;
        private DateTime dataArquivo;
        private DateTime dataRegistro;
        private long? pai;

        public void DefinirTabela(string tabela) { this.tabela = tabela; }
        public string Tabela() { return this.tabela; }
        public void DefinirDono(long dono) { this.dono = dono; }
        public long Dono() { return this.dono; }
        public void DefinirAnexo(long anexo) { this.anexo = anexo; }
        public long Anexo() { return this.anexo; }
        public void DefinirNome(string nome) { this.nome = nome; }
        public string Nome() { return this.nome; }
        public void DefinirReferencia(long referencia) { this.referencia = referencia; }
        public long Referencia() { return this.referencia; }
        public void DefinirOrigem(long origem) { this.origem = origem; }
        public long Origem() { return this.origem; }
        public void DefinirDataArquivo(DateTime dataArquivo) { this.dataArquivo = dataArquivo; }
        public void DefinirDataRegistro(DateTime dataRegistro) { this.dataRegistro = dataRegistro; }
        public DateTime DataRegistro() { return this.dataRegistro; }
        public void DefinirPai(long? pai) { this.pai = pai; }
        public long? Pai() { return this.pai; }
    }
}
