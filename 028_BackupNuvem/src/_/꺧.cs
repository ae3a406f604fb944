namespace 꺢
{
    /// <summary>
    /// One part of a file sent in parts (written from its callers in the upload thread 꺡): its
    /// number (from 1), the offset where it starts and its length in bytes.
    /// </summary>
    public class 꺧
    {
        private readonly int numero;
        private readonly long inicio;
        private readonly int tamanho;

        public 꺧(int numero, long inicio, int tamanho)
        {
            this.numero = numero;
            this.inicio = inicio;
            this.tamanho = tamanho;
        }

        public int 꺢() { return numero; }

        public long 껙() { return inicio; }

        public int 꺼() { return tamanho; }
    }
}
