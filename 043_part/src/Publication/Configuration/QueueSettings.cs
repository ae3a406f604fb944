namespace Configuration
{
    /// <summary>
    /// The settings of a publication queue (OnvioPublicationProcessor): its options, and the release
    /// of the queue when a pass ends (through the repository it was read from).
    /// </summary>
    public class QueueSettings
    {
        private readonly QueueSettingsRepository repository;
        private readonly string key;
        private readonly QueueOptions options;

        public QueueSettings(QueueSettingsRepository repository, string key, QueueOptions options)
        {
            this.repository = repository;
            this.key = key;
            this.options = options;
        }

        public QueueOptions Options()
        {
            return this.options;
        }

        public void Release()
        {
            this.repository.Release(this.key);
        }
    }
}
