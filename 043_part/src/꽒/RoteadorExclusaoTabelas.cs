/*
 * Sends the deletion of one table's data for a company to a processor chosen by the table's name.
 * The seven processors are built once in the constructor on the same connection and reused for
 * every call. The name is compared with fixed strings from a.gv, and any name that matches none of
 * them goes to the related-table default processor. If cancellation was already requested, the
 * call returns before a processor is chosen.
 */
namespace 꽒
{
    public class RoteadorExclusaoTabelas
    {
        private readonly ConexoesDBODBC.Sybase.MultiConexaoSybase _connection;
        /// <summary>
        /// Each processor instance is held for the router's lifetime and shared by every call, so
        /// any state it keeps carries over between tables.
        /// </summary>
        private readonly 꽇.ExclusaoTabelaRelacionada _defaultProcessor;
        private readonly 꽋.꽋꽃 _firstProcessor;
        private readonly 꽋.꽋꽮 _secondProcessor;
        private readonly 꽋.ExclusaoLoteCancJustifInutiliza _thirdProcessor;
        private readonly 꽋.꽋꽗 _fourthProcessor;
        private readonly 꽋.ExclusaoNotasComunsWS _fifthProcessor;
        private readonly 꽋.꽋꽣 _sixthProcessor;

        public RoteadorExclusaoTabelas(ConexoesDBODBC.Sybase.MultiConexaoSybase connection)
        {
            _connection = connection;
            _defaultProcessor = new 꽇.ExclusaoTabelaRelacionada(_connection);
            _firstProcessor = new 꽋.꽋꽃(_connection);
            _secondProcessor = new 꽋.꽋꽮(_connection);
            _thirdProcessor = new 꽋.ExclusaoLoteCancJustifInutiliza(_connection);
            _fourthProcessor = new 꽋.꽋꽗(_connection);
            _fifthProcessor = new 꽋.ExclusaoNotasComunsWS(_connection);
            _sixthProcessor = new 꽋.꽋꽣(_connection);
        }

        public void 꽀(HistoricoExclusaoEmpresa item, NomeTabela task, System.Threading.CancellationToken cancellationToken)
        {
            // Cancellation is checked once here. After that the chosen processor receives the
            // token and handles any later cancellation itself.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            // The item, the table entry and the token are passed unchanged, so the processor sees
            // the same request the router received.
            this.SelectProcessor(task).꽀(item, task, cancellationToken);
        }

        private IProcessadorTabelaExclusao SelectProcessor(NomeTabela task)
        {
            // Matching uses string ==, an ordinal and case-sensitive comparison, so a name that
            // differs only in case falls through to the default processor.
            string key = task.Nome;
            switch (key)
            {
                // Case guards run top to bottom and the first match wins. A name listed in two
                // groups would therefore always go to the earlier group.
                case var _ when key == a.gv.꾔꽂():
                    return _firstProcessor;
                // All ten names in this group share the second processor.
                case var _ when key == a.gv.꾔꼬():
                case var _ when key == a.gv.꾔꽭():
                case var _ when key == a.gv.꽢꽀():
                case var _ when key == a.gv.꾔꽱():
                case var _ when key == a.gv.꾔꾎():
                case var _ when key == a.gv.꾔꾌():
                case var _ when key == a.gv.꾔꼞():
                case var _ when key == a.gv.꾔꾏():
                case var _ when key == a.gv.꽢꽫():
                    return _secondProcessor;
                // These five names go to the batch, cancellation, justification and inutilization
                // processor.
                case var _ when key == a.gv.꾔꽈():
                case var _ when key == a.gv.꽢꽒():
                case var _ when key == a.gv.꽢꾈():
                case var _ when key == a.gv.꽢꽷():
                case var _ when key == a.gv.꽢꽋():
                    return _thirdProcessor;
                // This group returns the sixth processor and comes before the larger
                // fourth-processor group, which matters only if a name appears in both.
                case var _ when key == a.gv.꽢꾅():
                case var _ when key == a.gv.꽢꼲():
                case var _ when key == a.gv.꽢꽿():
                    return _sixthProcessor;
                // The largest group: every name from here down to the next return is handled by
                // the fourth processor.
                case var _ when key == a.gv.꽢꽄():
                case var _ when key == a.gv.꽢꼠():
                case var _ when key == a.gv.꽢꽗():
                case var _ when key == a.gv.꽢꽮():
                case var _ when key == a.gv.꽢꽣():
                case var _ when key == a.gv.꽢꽃():
                case var _ when key == a.gv.꽢꽦():
                case var _ when key == a.gv.꽢꽎():
                case var _ when key == a.gv.꽢꽼():
                case var _ when key == a.gv.꾔꾄():
                case var _ when key == a.gv.꾂꼣():
                case var _ when key == a.gv.꾔꾖():
                case var _ when key == a.gv.꾔꼤():
                case var _ when key == a.gv.꾔꽙():
                case var _ when key == a.gv.꾔꾀():
                case var _ when key == a.gv.꾔꽺():
                case var _ when key == a.gv.꾔꼢():
                case var _ when key == a.gv.꾔꾓():
                case var _ when key == a.gv.꽢꼻():
                case var _ when key == a.gv.꽢꼨():
                case var _ when key == a.gv.꼫꽑():
                case var _ when key == a.gv.꽢꽇():
                case var _ when key == a.gv.꼲꽗():
                case var _ when key == a.gv.꽢꽰():
                case var _ when key == a.gv.꽢꾉():
                case var _ when key == a.gv.꽢꼵():
                case var _ when key == a.gv.꽢꾐():
                case var _ when key == a.gv.꽢꽪():
                case var _ when key == a.gv.꽢꼰():
                case var _ when key == a.gv.꽢꾃():
                case var _ when key == a.gv.꽢꽩():
                case var _ when key == a.gv.꽢꽍():
                case var _ when key == a.gv.꽢꼴():
                    return _fourthProcessor;
                // Only this single name goes to the common-notes web-service processor.
                case var _ when key == a.gv.꾈꾐():
                    return _fifthProcessor;
                // Every other name, including any newly added table, gets the related-table
                // processor; a table that needs different handling must be given its own case
                // above.
                default:
                    return _defaultProcessor;
            }
        }
    }
}
