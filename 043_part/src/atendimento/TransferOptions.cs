/*
 * Holds the settings for one transfer as a mutable set of properties, each backed by a private
 * field with no validation. The constructor fills in defaults for some settings through the
 * property setters; the others keep the language defaults for their types until a caller assigns
 * them.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using atendimento.Enums;

namespace atendimento
{
    public class TransferOptions
    {
        private ExecutionGroup group;
        private TransferTables tables;
        private int identifier;
        private string description;
        /// <summary>
        /// Initialized here so a new instance exposes an empty list rather than null.
        /// </summary>
        private List<string> items = new List<string>();
        private string sourcePath;
        private string targetPath;
        private bool enabled;
        private int attempts;
        private int timeout;
        /// <summary>
        /// Holds a reference to a Windows Forms control; it starts as null, so code that writes to
        /// it must allow for no control being attached.
        /// </summary>
        private RichTextBox log;
        private bool verbose;
        private int batchSize;
        private int priority;

        /// <summary>
        /// Attempts and BatchSize start at 1 and Enabled starts true, while Identifier and Priority
        /// are not set here and stay 0.
        /// </summary>
        public TransferOptions()
        {
            this.Verbose = false;
            this.Log = null;
            this.Timeout = 0;
            this.Attempts = 1;
            this.Enabled = true;
            this.BatchSize = 1;
        }

        public ExecutionGroup Group
        {
            get { return this.group; }
            set { this.group = value; }
        }

        public TransferTables Tables
        {
            get { return this.tables; }
            set { this.tables = value; }
        }

        public int Identifier
        {
            get { return this.identifier; }
            set { this.identifier = value; }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public string SourcePath
        {
            get { return this.sourcePath; }
            set { this.sourcePath = value; }
        }

        public string TargetPath
        {
            get { return this.targetPath; }
            set { this.targetPath = value; }
        }

        public bool Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        public int Attempts
        {
            get { return this.attempts; }
            set { this.attempts = value; }
        }

        /// <summary>
        /// The getter returns the stored list itself, so a caller that adds to it changes this
        /// instance; the setter replaces it with any list, including null.
        /// </summary>
        public List<string> Items
        {
            get { return this.items; }
            set { this.items = value; }
        }

        public int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }

        public RichTextBox Log
        {
            get { return this.log; }
            set { this.log = value; }
        }

        public bool Verbose
        {
            get { return this.verbose; }
            set { this.verbose = value; }
        }

        public int BatchSize
        {
            get { return this.batchSize; }
            set { this.batchSize = value; }
        }

        /// <summary>
        /// Not given a value by the constructor, so it reads 0 until assigned.
        /// </summary>
        public int Priority
        {
            get { return this.priority; }
            set { this.priority = value; }
        }
    }
}
