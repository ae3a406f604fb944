/*
 * Describes one payroll item inclusion for a worker, identified by company, client and CPF, for a
 * given competence. Json.NET maps each property to the camel-case name in its JsonProperty
 * attribute, and the status and operation enums go through dedicated converters. The
 * DataAnnotations attributes take effect only when a validator is run on the object; plain
 * deserialization does not check them.
 */
using Newtonsoft.Json;
using atendimento.Transmissao.Threads.Folha.Rubricas.Enum;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace OrchestratorApiData
{
    /// <summary>
    /// Required on a value type such as DateTime, int or an enum passes for any value, including
    /// the default, so only Range checks actually reject unset numbers here.
    /// </summary>
    public class PayslipItemInclusion
    {
        private string _payslipItemInclusionId;
        private string _companyId;
        private string _clientId;
        private string _cpf;
        private string _esocialCode;
        private int _esocialCategoryCode;
        private DateTime _admissionDate;
        private DateTime _competence;
        private int _payslipItemCode;
        private decimal _reference;
        private List<DateTime> _missedDays;
        private DateTime _createDate;
        private PayslipItemStatusEnum _status;
        private OperationTypeEnum _operationType;

        [JsonProperty("payslipItemInclusionId")]
        [Required]
        public string PayslipItemInclusionId
        {
            get { return _payslipItemInclusionId; }
            set { _payslipItemInclusionId = value; }
        }

        [JsonProperty("companyId")]
        [Required]
        public string CompanyId
        {
            get { return _companyId; }
            set { _companyId = value; }
        }

        [JsonProperty("clientId")]
        [Required]
        public string ClientId
        {
            get { return _clientId; }
            set { _clientId = value; }
        }

        /// <summary>
        /// Only the length is checked, not the characters: "12345678909" passes, while the
        /// punctuated form "123.456.789-09" has 14 characters and fails.
        /// </summary>
        [JsonProperty("cpf")]
        [Required]
        [StringLength(11, MinimumLength = 11, ErrorMessage = "CPF deve conter exatamente 11 dígitos")]
        public string Cpf
        {
            get { return _cpf; }
            set { _cpf = value; }
        }

        [JsonProperty("esocialCode")]
        public string EsocialCode
        {
            get { return _esocialCode; }
            set { _esocialCode = value; }
        }

        [JsonProperty("esocialCategoryCode")]
        public int EsocialCategoryCode
        {
            get { return _esocialCategoryCode; }
            set { _esocialCategoryCode = value; }
        }

        [JsonProperty("admissionDate")]
        public DateTime AdmissionDate
        {
            get { return _admissionDate; }
            set { _admissionDate = value; }
        }

        [JsonProperty("competence")]
        [Required]
        public DateTime Competence
        {
            get { return _competence; }
            set { _competence = value; }
        }

        [JsonProperty("payslipItemCode")]
        [Required]
        [Range(1, int.MaxValue, ErrorMessage = "Código do rubricas deve ser maior que zero")]
        public int PayslipItemCode
        {
            get { return _payslipItemCode; }
            set { _payslipItemCode = value; }
        }

        [JsonProperty("reference")]
        [Range(0, double.MaxValue, ErrorMessage = "Referência deve ser um valor positivo")]
        public decimal Reference
        {
            get { return _reference; }
            set { _reference = value; }
        }

        [JsonProperty("missedDays")]
        public List<DateTime> MissedDays
        {
            get { return _missedDays; }
            set { _missedDays = value; }
        }

        [JsonProperty("createDate")]
        [Required]
        public DateTime CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }

        [JsonProperty("status")]
        [JsonConverter(typeof(PayslipItemStatusEnumConverter))]
        [Required]
        public PayslipItemStatusEnum Status
        {
            get { return _status; }
            set { _status = value; }
        }

        [JsonProperty("operationType")]
        [JsonConverter(typeof(OperationTypeEnumConverter))]
        [Required]
        public OperationTypeEnum OperationType
        {
            get { return _operationType; }
            set { _operationType = value; }
        }

        /// <summary>
        /// Starting with an empty list means a payload without missedDays leaves MissedDays empty
        /// instead of null.
        /// </summary>
        public PayslipItemInclusion()
        {
            MissedDays = new List<DateTime>();
        }
    }
}
