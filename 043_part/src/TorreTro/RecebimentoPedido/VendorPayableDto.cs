/*
 * Defines a payable, its installments, a payment against one installment, and the country-specific
 * blocks each may carry, as JSON shapes for Newtonsoft.Json. A VendorPayableDto nests a vendor, a
 * fiscal document type, two installment lists and a country block, and InvoiceDto derives from it,
 * inheriting all of those keys. A PayablePaymentDto refers to its payable and installment only by
 * Guid. Nothing here checks that those records exist or that payments and installments add up to
 * the payable Amount.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorreTro.RecebimentoPedido
{
	/// <summary>
	/// The Guid, decimal, DateTime and bool members are value types. A payload without their key
	/// leaves the type's default value, and a JSON null for one of them makes Newtonsoft.Json throw
	/// during deserialization.
	/// </summary>
	public class VendorPayableDto
	{
		private Guid vendorId;
		private Guid contactId;
		private Guid categoryId;
		private string description;
		private decimal amount;
		private DateTime entryDate;
		private string invoiceNumber;
		private FiscalDocumentTypeDto fiscalDocumentType;
		private VendorDto vendor;
		/// <summary>
		/// PayableInstallments and Installments both hold installment lists, the second wrapped one
		/// level deeper under the key Installment. They map to separate keys and nothing here
		/// copies one into the other, so a payload may fill either or both.
		/// </summary>
		private IList<PayableInstallmentDto> payableInstallments;
		private InstallmentsDto installments;
		/// <summary>
		/// PaidInFull is stored as given and is not derived from the installments.
		/// </summary>
		private bool paidInFull;
		private PayableCountrySpecificDataDto countrySpecificData;
		[JsonProperty("VendorId")]
		public Guid VendorId
		{
			get
			{
				return vendorId;
			}
			set
			{
				vendorId = value;
			}
		}
		[JsonProperty("ContactId")]
		public Guid ContactId
		{
			get
			{
				return contactId;
			}
			set
			{
				contactId = value;
			}
		}
		[JsonProperty("CategoryId")]
		public Guid CategoryId
		{
			get
			{
				return categoryId;
			}
			set
			{
				categoryId = value;
			}
		}
		[JsonProperty("Description")]
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}
		[JsonProperty("Amount")]
		public decimal Amount
		{
			get
			{
				return amount;
			}
			set
			{
				amount = value;
			}
		}
		[JsonProperty("EntryDate")]
		public DateTime EntryDate
		{
			get
			{
				return entryDate;
			}
			set
			{
				entryDate = value;
			}
		}
		[JsonProperty("InvoiceNumber")]
		public string InvoiceNumber
		{
			get
			{
				return invoiceNumber;
			}
			set
			{
				invoiceNumber = value;
			}
		}
		[JsonProperty("FiscalDocumentType")]
		public FiscalDocumentTypeDto FiscalDocumentType
		{
			get
			{
				return fiscalDocumentType;
			}
			set
			{
				fiscalDocumentType = value;
			}
		}
		[JsonProperty("Vendor")]
		public VendorDto Vendor
		{
			get
			{
				return vendor;
			}
			set
			{
				vendor = value;
			}
		}
		[JsonProperty("PayableInstallments")]
		public IList<PayableInstallmentDto> PayableInstallments
		{
			get
			{
				return payableInstallments;
			}
			set
			{
				payableInstallments = value;
			}
		}
		[JsonProperty("Installments")]
		public InstallmentsDto Installments
		{
			get
			{
				return installments;
			}
			set
			{
				installments = value;
			}
		}
		[JsonProperty("PaidInFull")]
		public bool PaidInFull
		{
			get
			{
				return paidInFull;
			}
			set
			{
				paidInFull = value;
			}
		}
		[JsonProperty("CountrySpecificData")]
		public PayableCountrySpecificDataDto CountrySpecificData
		{
			get
			{
				return countrySpecificData;
			}
			set
			{
				countrySpecificData = value;
			}
		}
	}
	/// <summary>
	/// InstallmentNumber is a plain int with no range or uniqueness check here, so duplicates and
	/// gaps pass through unchanged.
	/// </summary>
	public class PayableInstallmentDto
	{
		private Guid payableId;
		private int installmentNumber;
		private DateTime dueDate;
		private decimal amount;
		[JsonProperty("PayableId")]
		public Guid PayableId
		{
			get
			{
				return payableId;
			}
			set
			{
				payableId = value;
			}
		}
		[JsonProperty("InstallmentNumber")]
		public int InstallmentNumber
		{
			get
			{
				return installmentNumber;
			}
			set
			{
				installmentNumber = value;
			}
		}
		[JsonProperty("DueDate")]
		public DateTime DueDate
		{
			get
			{
				return dueDate;
			}
			set
			{
				dueDate = value;
			}
		}
		[JsonProperty("Amount")]
		public decimal Amount
		{
			get
			{
				return amount;
			}
			set
			{
				amount = value;
			}
		}
	}
	/// <summary>
	/// PayableId is nullable, so a JSON null is accepted for it, while a JSON null for
	/// PayableInstallmentId throws.
	/// </summary>
	public class PayablePaymentDto
	{
		private Guid? payableId;
		private Guid payableInstallmentId;
		private DateTime entryDate;
		private decimal amount;
		/// <summary>
		/// Discount, Interest and Fine are stored beside Amount and no member combines them. For
		/// example, Amount 100 with Discount 5 still reads back as 100.
		/// </summary>
		private decimal discount;
		private decimal interest;
		private decimal fine;
		private Guid accountId;
		private string entryNumber;
		private PaymentCountrySpecificDataDto countrySpecificData;
		[JsonProperty("PayableId")]
		public Guid? PayableId
		{
			get
			{
				return payableId;
			}
			set
			{
				payableId = value;
			}
		}
		[JsonProperty("PayableInstallmentId")]
		public Guid PayableInstallmentId
		{
			get
			{
				return payableInstallmentId;
			}
			set
			{
				payableInstallmentId = value;
			}
		}
		[JsonProperty("EntryDate")]
		public DateTime EntryDate
		{
			get
			{
				return entryDate;
			}
			set
			{
				entryDate = value;
			}
		}
		[JsonProperty("Amount")]
		public decimal Amount
		{
			get
			{
				return amount;
			}
			set
			{
				amount = value;
			}
		}
		[JsonProperty("Discount")]
		public decimal Discount
		{
			get
			{
				return discount;
			}
			set
			{
				discount = value;
			}
		}
		[JsonProperty("Interest")]
		public decimal Interest
		{
			get
			{
				return interest;
			}
			set
			{
				interest = value;
			}
		}
		[JsonProperty("Fine")]
		public decimal Fine
		{
			get
			{
				return fine;
			}
			set
			{
				fine = value;
			}
		}
		[JsonProperty("AccountId")]
		public Guid AccountId
		{
			get
			{
				return accountId;
			}
			set
			{
				accountId = value;
			}
		}
		[JsonProperty("EntryNumber")]
		public string EntryNumber
		{
			get
			{
				return entryNumber;
			}
			set
			{
				entryNumber = value;
			}
		}
		[JsonProperty("CountrySpecificData")]
		public PaymentCountrySpecificDataDto CountrySpecificData
		{
			get
			{
				return countrySpecificData;
			}
			set
			{
				countrySpecificData = value;
			}
		}
	}
	/// <summary>
	/// Adds one nesting level, so the list serializes as {"Installment": [...]} inside the parent's
	/// Installments key.
	/// </summary>
	public class InstallmentsDto
	{
		private IList<PayableInstallmentDto> installment;
		[JsonProperty("Installment")]
		public IList<PayableInstallmentDto> Installment
		{
			get
			{
				return installment;
			}
			set
			{
				installment = value;
			}
		}
	}
	/// <summary>
	/// Has the same single nullable key as PayableAvailabilityDto but is a separate type, so a
	/// value of one type can't be assigned where the other is expected without copying.
	/// </summary>
	public class BRSambaPaymentFieldsDto
	{
		private DateTime? availableAt;
		[JsonProperty("AvailableAt")]
		public DateTime? AvailableAt
		{
			get
			{
				return availableAt;
			}
			set
			{
				availableAt = value;
			}
		}
	}
	/// <summary>
	/// Mirrors PayableCountrySpecificDataDto for payments, under the key BRSambaPaymentFields.
	/// Under default settings a null block is written as JSON null.
	/// </summary>
	public class PaymentCountrySpecificDataDto
	{
		private BRSambaPaymentFieldsDto brSambaPaymentFields;
		[JsonProperty("BRSambaPaymentFields")]
		public BRSambaPaymentFieldsDto BRSambaPaymentFields
		{
			get
			{
				return brSambaPaymentFields;
			}
			set
			{
				brSambaPaymentFields = value;
			}
		}
	}
}
