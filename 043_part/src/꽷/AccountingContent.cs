/*
 * Models a JSON body that pairs one transaction content object with a list of accounting entries.
 * Newtonsoft maps them to the "content" and "accounting_entry" keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace 꽷
{
    public class AccountingContent
    {
        private 꼨.ConteudoTransacao _content;
        /// <summary>
        /// Not allocated by default, so it stays null until assigned or filled by deserialization.
        /// </summary>
        private List<AccountingEntry> _accountingEntries;

        /// <summary>
        /// Content
        /// </summary>
        [JsonProperty(PropertyName = "content")]
        public 꼨.ConteudoTransacao Content
        {
            get
            {
                return this._content;
            }
            set
            {
                this._content = value;
            }
        }

        /// <summary>
        /// AccountingEntry
        /// </summary>
        [JsonProperty(PropertyName = "accounting_entry")]
        public List<AccountingEntry> AccountingEntries
        {
            get
            {
                return this._accountingEntries;
            }
            set
            {
                this._accountingEntries = value;
            }
        }
    }
}
