/*
 * Declares four plain data holders for invoice and company data: an invoice event keyed by numeric
 * company, branch, document and sequence codes, two string-only company DTOs, and a registration
 * model whose properties carry Json.NET names. None has logic or shared state. Each property only
 * stores and returns its backing field, so values are kept exactly as assigned, with no trimming,
 * parsing or validation.
 */
namespace Communication {
    /// <summary>
    /// Stores one invoice event as given. The codes use long, so values beyond the int range are
    /// accepted; key, type, description, protocol, date and XML stay text.
    /// </summary>
    public class InvoiceEvent {
        private long id;
        private long companyCode;
        private long branchCode;
        private long documentNumber;
        private long sequence;
        private string accessKey;
        private string eventType;
        private string description;
        private string protocol;
        /// <summary>
        /// Kept as a string rather than a DateTime, so the date is stored unparsed in whatever
        /// format the source supplies, and any comparison or sort on it is textual.
        /// </summary>
        private string eventDate;
        /// <summary>
        /// Holds the XML payload as raw text; nothing in this class checks that it is well-formed.
        /// </summary>
        private string xml;

        public long Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        public long CompanyCode {
            get {
                return companyCode;
            }
            set {
                companyCode = value;
            }
        }

        public long BranchCode {
            get {
                return branchCode;
            }
            set {
                branchCode = value;
            }
        }

        public long DocumentNumber {
            get {
                return documentNumber;
            }
            set {
                documentNumber = value;
            }
        }

        public long Sequence {
            get {
                return sequence;
            }
            set {
                sequence = value;
            }
        }

        public string AccessKey {
            get {
                return accessKey;
            }
            set {
                accessKey = value;
            }
        }

        public string EventType {
            get {
                return eventType;
            }
            set {
                eventType = value;
            }
        }

        public string Description {
            get {
                return description;
            }
            set {
                description = value;
            }
        }

        public string Protocol {
            get {
                return protocol;
            }
            set {
                protocol = value;
            }
        }

        public string EventDate {
            get {
                return eventDate;
            }
            set {
                eventDate = value;
            }
        }

        public string Xml {
            get {
                return xml;
            }
            set {
                xml = value;
            }
        }
    }

    /// <summary>
    /// Carries company data with every field as a string, including the identifiers that
    /// CompanyCommunication types as Guid. Moving values between the two needs a parse, and a
    /// malformed id only fails at that point.
    /// </summary>
    public class CompanyInvoiceCommunicationDto {
        private string companyId;
        private string clientId;
        private string cnpj;
        private string legalName;
        private string address;
        private string zipCode;
        private string city;
        private string state;
        private string status;

        public string CompanyId {
            get {
                return companyId;
            }
            set {
                companyId = value;
            }
        }

        public string ClientId {
            get {
                return clientId;
            }
            set {
                clientId = value;
            }
        }

        /// <summary>
        /// Stored as a string, so digits, punctuation and leading zeros are kept exactly as
        /// received.
        /// </summary>
        public string Cnpj {
            get {
                return cnpj;
            }
            set {
                cnpj = value;
            }
        }

        public string LegalName {
            get {
                return legalName;
            }
            set {
                legalName = value;
            }
        }

        public string Address {
            get {
                return address;
            }
            set {
                address = value;
            }
        }

        public string ZipCode {
            get {
                return zipCode;
            }
            set {
                zipCode = value;
            }
        }

        public string City {
            get {
                return city;
            }
            set {
                city = value;
            }
        }

        public string State {
            get {
                return state;
            }
            set {
                state = value;
            }
        }

        public string Status {
            get {
                return status;
            }
            set {
                status = value;
            }
        }
    }

    /// <summary>
    /// Has the same six fields as CompanyRegistration but no JSON name attributes, so the two
    /// classes can differ in key naming; nothing here converts one into the other.
    /// </summary>
    public class CompanyRegistrationDto {
        private string status;
        private string legalName;
        private string address;
        private string zipCode;
        private string city;
        private string state;

        public string Status {
            get {
                return status;
            }
            set {
                status = value;
            }
        }

        public string LegalName {
            get {
                return legalName;
            }
            set {
                legalName = value;
            }
        }

        public string Address {
            get {
                return address;
            }
            set {
                address = value;
            }
        }

        public string ZipCode {
            get {
                return zipCode;
            }
            set {
                zipCode = value;
            }
        }

        public string City {
            get {
                return city;
            }
            set {
                city = value;
            }
        }

        public string State {
            get {
                return state;
            }
            set {
                state = value;
            }
        }
    }

    /// <summary>
    /// Each property carries an explicit JSON key, so the JSON shape doesn't depend on the C#
    /// member names or on serializer naming settings.
    /// </summary>
    public class CompanyRegistration {
        private string status;
        private string legalName;
        private string address;
        private string zipCode;
        private string city;
        private string state;

        [Newtonsoft.Json.JsonProperty("status")]
        public string Status {
            get {
                return status;
            }
            set {
                status = value;
            }
        }

        [Newtonsoft.Json.JsonProperty("legalName")]
        public string LegalName {
            get {
                return legalName;
            }
            set {
                legalName = value;
            }
        }

        [Newtonsoft.Json.JsonProperty("address")]
        public string Address {
            get {
                return address;
            }
            set {
                address = value;
            }
        }

        [Newtonsoft.Json.JsonProperty("zipCode")]
        public string ZipCode {
            get {
                return zipCode;
            }
            set {
                zipCode = value;
            }
        }

        [Newtonsoft.Json.JsonProperty("city")]
        public string City {
            get {
                return city;
            }
            set {
                city = value;
            }
        }

        /// <summary>
        /// State is bound to the JSON key "uf", not "state". Renaming the property leaves the JSON
        /// unchanged, but changing the attribute alters the key that is read and written.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("uf")]
        public string State {
            get {
                return state;
            }
            set {
                state = value;
            }
        }
    }
}
