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

        public void 꽀(string tabela) { this.tabela = tabela; }
        public string 꽰() { return this.tabela; }
        public void 꼻(long dono) { this.dono = dono; }
        public long 꼻() { return this.dono; }
        public void 꾈(long anexo) { this.anexo = anexo; }
        public long 꽋() { return this.anexo; }
        public void 꽫(string nome) { this.nome = nome; }
        public string 꾅() { return this.nome; }
        public void 꽋(long referencia) { this.referencia = referencia; }
        public long 꾉() { return this.referencia; }
        public void 꽷(long origem) { this.origem = origem; }
        public long 꼲() { return this.origem; }
        public void 꼨(DateTime dataArquivo) { this.dataArquivo = dataArquivo; }
        public void 꼻(DateTime dataRegistro) { this.dataRegistro = dataRegistro; }
        public DateTime 꼵() { return this.dataRegistro; }
        public void 꽀(long? pai) { this.pai = pai; }
        public long? 꽀() { return this.pai; }
    }
}
