/*
 * Holds plain JSON shapes for Newtonsoft.Json: a wrapper that nests one country-specific block
 * under a fixed key, a single optional availability timestamp, and the line-item record that
 * InvoiceDto.Products lists. No member validates, computes or converts, so totals, rates and tax
 * bases arrive and leave exactly as the payload states them. Each JsonProperty name matches its
 * property, so renaming a property keeps the wire key unless the attribute is changed too.
 */
using System;
using Newtonsoft.Json;

namespace TorreTro.RecebimentoPedido
{
	/// <summary>
	/// Only the nested block travels, under the key BRSambaPayableFields. A payload without that
	/// key leaves it null, and under default settings a null block is written as JSON null.
	/// </summary>
	public class PayableCountrySpecificDataDto
	{
		private BRSambaPayableFieldsDto brSambaPayableFields;
		[JsonProperty("BRSambaPayableFields")]
		public BRSambaPayableFieldsDto BRSambaPayableFields
		{
			get
			{
				return brSambaPayableFields;
			}
			set
			{
				brSambaPayableFields = value;
			}
		}
	}
	/// <summary>
	/// A missing key or a JSON null both leave AvailableAt null rather than a default date.
	/// </summary>
	public class PayableAvailabilityDto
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
	/// One invoice line. Its Amount belongs to the line and is separate from
	/// VendorPayableDto.Amount, and nothing here ties it to Quantity times Rate.
	/// </summary>
	public class InvoiceProductDto
	{
		private string id;
		private string internalCode;
		private string name;
		/// <summary>
		/// The code fields are strings, so a value such as "0102" keeps its leading zero, which an
		/// int property would drop.
		/// </summary>
		private string ncm;
		private string cest;
		private string measureUnit;
		/// <summary>
		/// Quantity, Rate, Amount and Discount are decimal while the shipment, insurance and
		/// other-expense amounts are double. C# has no implicit conversion between the two, so sums
		/// need a cast, as in Amount + (decimal)ShipmentAmount.
		/// </summary>
		private decimal quantity;
		private decimal rate;
		private decimal amount;
		private decimal discount;
		private double shipmentAmount;
		private double insuranceAmount;
		private double otherExpensesAmount;
		private string cfop;
		private string csosn;
		/// <summary>
		/// From here on the tax figures are nullable double, so an absent figure stays null and is
		/// distinct from 0.0. In C#, adding a null double? to any number yields null.
		/// </summary>
		private double? basisCalculationIcms;
		private double? icms;
		private double? icmsRate;
		private string ipiCst;
		private double? basisCalculationIpi;
		private double? ipiRate;
		private double? ipi;
		private double? basisCalculationIcmsSt;
		private double? icmsStRate;
		private double? icmsSt;
		[JsonProperty("Id")]
		public string Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}
		[JsonProperty("InternalCode")]
		public string InternalCode
		{
			get
			{
				return internalCode;
			}
			set
			{
				internalCode = value;
			}
		}
		[JsonProperty("Name")]
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		[JsonProperty("Ncm")]
		public string Ncm
		{
			get
			{
				return ncm;
			}
			set
			{
				ncm = value;
			}
		}
		[JsonProperty("Cest")]
		public string Cest
		{
			get
			{
				return cest;
			}
			set
			{
				cest = value;
			}
		}
		[JsonProperty("MeasureUnit")]
		public string MeasureUnit
		{
			get
			{
				return measureUnit;
			}
			set
			{
				measureUnit = value;
			}
		}
		[JsonProperty("Quantity")]
		public decimal Quantity
		{
			get
			{
				return quantity;
			}
			set
			{
				quantity = value;
			}
		}
		[JsonProperty("Rate")]
		public decimal Rate
		{
			get
			{
				return rate;
			}
			set
			{
				rate = value;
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
		[JsonProperty("ShipmentAmount")]
		public double ShipmentAmount
		{
			get
			{
				return shipmentAmount;
			}
			set
			{
				shipmentAmount = value;
			}
		}
		[JsonProperty("InsuranceAmount")]
		public double InsuranceAmount
		{
			get
			{
				return insuranceAmount;
			}
			set
			{
				insuranceAmount = value;
			}
		}
		[JsonProperty("OtherExpensesAmount")]
		public double OtherExpensesAmount
		{
			get
			{
				return otherExpensesAmount;
			}
			set
			{
				otherExpensesAmount = value;
			}
		}
		[JsonProperty("Cfop")]
		public string Cfop
		{
			get
			{
				return cfop;
			}
			set
			{
				cfop = value;
			}
		}
		[JsonProperty("Csosn")]
		public string Csosn
		{
			get
			{
				return csosn;
			}
			set
			{
				csosn = value;
			}
		}
		[JsonProperty("BasisCalculationIcms")]
		public double? BasisCalculationIcms
		{
			get
			{
				return basisCalculationIcms;
			}
			set
			{
				basisCalculationIcms = value;
			}
		}
		[JsonProperty("Icms")]
		public double? Icms
		{
			get
			{
				return icms;
			}
			set
			{
				icms = value;
			}
		}
		[JsonProperty("IcmsRate")]
		public double? IcmsRate
		{
			get
			{
				return icmsRate;
			}
			set
			{
				icmsRate = value;
			}
		}
		[JsonProperty("IpiCst")]
		public string IpiCst
		{
			get
			{
				return ipiCst;
			}
			set
			{
				ipiCst = value;
			}
		}
		[JsonProperty("BasisCalculationIpi")]
		public double? BasisCalculationIpi
		{
			get
			{
				return basisCalculationIpi;
			}
			set
			{
				basisCalculationIpi = value;
			}
		}
		[JsonProperty("IpiRate")]
		public double? IpiRate
		{
			get
			{
				return ipiRate;
			}
			set
			{
				ipiRate = value;
			}
		}
		[JsonProperty("Ipi")]
		public double? Ipi
		{
			get
			{
				return ipi;
			}
			set
			{
				ipi = value;
			}
		}
		[JsonProperty("BasisCalculationIcmsSt")]
		public double? BasisCalculationIcmsSt
		{
			get
			{
				return basisCalculationIcmsSt;
			}
			set
			{
				basisCalculationIcmsSt = value;
			}
		}
		[JsonProperty("IcmsStRate")]
		public double? IcmsStRate
		{
			get
			{
				return icmsStRate;
			}
			set
			{
				icmsStRate = value;
			}
		}
		[JsonProperty("IcmsSt")]
		public double? IcmsSt
		{
			get
			{
				return icmsSt;
			}
			set
			{
				icmsSt = value;
			}
		}
	}
}
