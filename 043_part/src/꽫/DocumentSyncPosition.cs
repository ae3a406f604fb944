using System;

namespace 꽫
{
    /// <summary>
    /// Where a paged document feed of GarveLia stopped: the date and position to ask the next page
    /// from, kept by IntegrationSynchronizer as the feed's new state.
    /// </summary>
    public class DocumentSyncPosition
    {
        private DateTime? data;
        private int? posicao;

        public void 꽀(DateTime? data) => this.data = data;

        public void 꽀(int? posicao) => this.posicao = posicao;

        public DateTime? 꽀() => this.data;

        public int? 꽫() => this.posicao;
    }
}
