/*
 * JSON model of the body of a voucher contract message. It holds organization and contract
 * details, the listed benefits, payment figures and a competence date, plus each employee with
 * their products.
 */
using Newtonsoft.Json;
using System;

namespace TorreTro_cSharp
{
    public class MessagePayload
    {
        /// <summary>
        /// Guid and DateTime properties are not nullable, so a missing key leaves Guid.Empty or
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("voucherContractId")]
        public Guid VoucherContractId { get; set; }
        [JsonProperty("voucherContractPartnerId")]
        public string VoucherContractPartnerId { get; set; }
        [JsonProperty("voucherPartnerName")]
        public string VoucherPartnerName { get; set; }
        [JsonProperty("organizationId")]
        public Guid OrganizationId { get; set; }
        [JsonProperty("organizationDocumentType")]
        public string OrganizationDocumentType { get; set; }
        [JsonProperty("organizationDocumentNumber")]
        public string OrganizationDocumentNumber { get; set; }
        [JsonProperty("contractStartDate")]
        public DateTime ContractStartDate { get; set; }
        [JsonProperty("benefits")]
        public Benefit[] Benefits { get; set; }
        [JsonProperty("isPatOptant")]
        public bool IsPatOptant { get; set; }
        [JsonProperty("isActive")]
        public bool IsActive { get; set; }
        /// <summary>
        /// Amounts arrive as strings and are not converted to numbers here.
        /// </summary>
        [JsonProperty("amountPaid")]
        public string AmountPaid { get; set; }
        [JsonProperty("calculationType")]
        public string CalculationType { get; set; }
        [JsonProperty("competenceDate")]
        public DateTime CompetenceDate { get; set; }
        [JsonProperty("employees")]
        public EmployeePayload[] Employees { get; set; }

    }
}
