namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// The message repository several repositories share (ReceitaIntegraMessageRepository's
    /// MultiRepositoryMessage): a failed call that should be retried flags a connection error on
    /// it. Written from its caller.
    /// </summary>
    public class MultiRepositoryMessage
    {
        private bool connectionError;

        public bool ConnectionError()
        {
            return this.connectionError;
        }

        public void SetConnectionError(bool value)
        {
            this.connectionError = value;
        }
    }
}
