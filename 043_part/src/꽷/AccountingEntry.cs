/*
 * Holds one accounting entry as plain strings: date, debit and credit accounts, amount, history
 * code, history text and document. No member carries a JsonProperty attribute, so Newtonsoft uses
 * the property names as keys. AccountingContent collects these entries in a list.
 */
namespace 꽷
{
    public class AccountingEntry
    {
        /// <summary>
        /// Kept as text; no date format is checked or parsed here.
        /// </summary>
        private string _date;
        private string _debitAccount;
        private string _creditAccount;
        /// <summary>
        /// Stored as a string, so decimal separator and precision are whatever the caller supplies.
        /// </summary>
        private string _amount;
        /// <summary>
        /// Independent of History; nothing here keeps the code and the text consistent.
        /// </summary>
        private string _historyCode;
        private string _history;
        private string _document;

        public string Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
            }
        }

        public string DebitAccount
        {
            get
            {
                return _debitAccount;
            }
            set
            {
                _debitAccount = value;
            }
        }

        public string CreditAccount
        {
            get
            {
                return _creditAccount;
            }
            set
            {
                _creditAccount = value;
            }
        }

        public string Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                _amount = value;
            }
        }

        public string HistoryCode
        {
            get
            {
                return _historyCode;
            }
            set
            {
                _historyCode = value;
            }
        }

        public string History
        {
            get
            {
                return _history;
            }
            set
            {
                _history = value;
            }
        }

        public string Document
        {
            get
            {
                return _document;
            }
            set
            {
                _document = value;
            }
        }
    }
}
