namespace Configuration
{
    /// <summary>The options of a publication queue: whether its aborted sends count as attempts.</summary>
    public class QueueOptions
    {
        private readonly bool ignoreRetries;

        public QueueOptions(bool ignoreRetries)
        {
            this.ignoreRetries = ignoreRetries;
        }

        public bool IgnoreRetries()
        {
            return this.ignoreRetries;
        }
    }
}
