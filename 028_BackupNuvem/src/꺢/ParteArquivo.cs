namespace 꺢
{
    /// <summary>
    /// One part of a file sent in parts (written from its callers in the upload thread ThreadEnvio): its
    /// number (from 1), the offset where it starts and its length in bytes.
    /// </summary>
    public class ParteArquivo
    {
        private readonly int numero;
        private readonly long inicio;
        private readonly int tamanho;

        public ParteArquivo(int numero, long inicio, int tamanho)
        {
            this.numero = numero;
            this.inicio = inicio;
            this.tamanho = tamanho;
        }

        public int Numero() { return numero; }

        public long Inicio() { return inicio; }

        public int Tamanho() { return tamanho; }
    }
}
