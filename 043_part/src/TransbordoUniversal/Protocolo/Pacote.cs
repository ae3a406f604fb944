using atendimento.Enums;

namespace TransbordoUniversal
{
    /// <summary>
    /// A package of the universal transfer (Transbordo.pacote(), ExecutorProtocolo), written from
    /// its callers in the form of Transbordo: its execution group, transfer table and destination
    /// system, whether it goes by candidates (with their column) and by the package's protocol
    /// (delete-load or query-keys), the protocol column, its subject and its history.
    /// </summary>
    public class Pacote
    {
        public HistoricoPacote objHistorico = new HistoricoPacote();

        ExecutionGroup _tipoExecucao;
        public ExecutionGroup tipoExecucao() { return this._tipoExecucao; }
        public void tipoExecucao(ExecutionGroup tipoExecucao) { this._tipoExecucao = tipoExecucao; }

        TransferTables _tabelaTransferencia;
        public TransferTables tabelaTransferencia() { return this._tabelaTransferencia; }
        public void tabelaTransferencia(TransferTables tabelaTransferencia) { this._tabelaTransferencia = tabelaTransferencia; }

        string _nomeSistemaDestino = string.Empty;
        public string nomeSistemaDestino() { return this._nomeSistemaDestino; }
        public void nomeSistemaDestino(string nomeSistemaDestino) { this._nomeSistemaDestino = nomeSistemaDestino; }

        bool _possuiCandidatos;
        public bool possuiCandidatos() { return this._possuiCandidatos; }
        public void possuiCandidatos(bool possuiCandidatos) { this._possuiCandidatos = possuiCandidatos; }

        string _nomeColunaCandidatos = string.Empty;
        public string nomeColunaParaSelecionarCandidatos() { return this._nomeColunaCandidatos; }
        public void nomeColunaParaSelecionarCandidatos(string nomeColuna) { this._nomeColunaCandidatos = nomeColuna; }

        string _protocoloId = string.Empty;
        public string PROTOCOLO_ID() { return this._protocoloId; }
        public void PROTOCOLO_ID(string nomeColuna) { this._protocoloId = nomeColuna; }

        bool _deleteLoadOrQueryKeys;
        public bool isDeleteLoadOrQueryKeys() { return this._deleteLoadOrQueryKeys; }
        public void isDeleteLoadOrQueryKeys(bool deleteLoadOrQueryKeys) { this._deleteLoadOrQueryKeys = deleteLoadOrQueryKeys; }

        string _assunto = string.Empty;
        public string assunto() { return this._assunto; }
        public void assunto(string assunto) { this._assunto = assunto; }
    }
}
