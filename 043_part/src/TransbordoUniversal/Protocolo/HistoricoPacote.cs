namespace TransbordoUniversal
{
    /// <summary>The history of a package (Transbordo.mensagemRetorno): the quantity of protocols it went with.</summary>
    public class HistoricoPacote
    {
        private long quantidade;

        public long quantidadeAtualizada()
        {
            return this.quantidade;
        }

        public void atualizarQuantidade(long quantidade)
        {
            this.quantidade = quantidade;
        }
    }
}
