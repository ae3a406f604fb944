namespace 꽀
{
    /// <summary>
    /// Each property reads and writes only its own backing field, with no validation, conversion or
    /// change notification. A new instance therefore starts with every int at 0 and every bool at
    /// false until a caller assigns it.
    /// </summary>
    public class ConfiguracaoServico
    {
        private int xmlPriorityCodeValor;
        private bool useBackupUserUpdateValor;
        private bool useOptionalInvoiceIdValor;
        private bool enforceOutboundCallRetryValor;
        private int loopDelayValor;
        private bool additionalFlagValor;
        private int additionalValueValor;
        private bool extraFlagValor;
        public int xmlPriorityCode
        {
            get
            {
                return this.xmlPriorityCodeValor;
            }
            set
            {
                this.xmlPriorityCodeValor = value;
            }
        }
        public bool useBackupUserUpdate
        {
            get
            {
                return this.useBackupUserUpdateValor;
            }
            set
            {
                this.useBackupUserUpdateValor = value;
            }
        }
        public bool useOptionalInvoiceId
        {
            get
            {
                return this.useOptionalInvoiceIdValor;
            }
            set
            {
                this.useOptionalInvoiceIdValor = value;
            }
        }
        public bool enforceOutboundCallRetry
        {
            get
            {
                return this.enforceOutboundCallRetryValor;
            }
            set
            {
                this.enforceOutboundCallRetryValor = value;
            }
        }
        /// <summary>
        /// The setter stores any int as given, including zero or negative values. Nothing in this
        /// class limits the range, so code that reads loopDelay must handle such values itself.
        /// </summary>
        public int loopDelay
        {
            get
            {
                return this.loopDelayValor;
            }
            set
            {
                this.loopDelayValor = value;
            }
        }
        public bool additionalFlag
        {
            get
            {
                return this.additionalFlagValor;
            }
            set
            {
                this.additionalFlagValor = value;
            }
        }
        public int additionalValue
        {
            get
            {
                return this.additionalValueValor;
            }
            set
            {
                this.additionalValueValor = value;
            }
        }
        public bool extraFlag
        {
            get
            {
                return this.extraFlagValor;
            }
            set
            {
                this.extraFlagValor = value;
            }
        }
    }
}
