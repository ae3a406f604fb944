/*
 * Extends the vendor payable shape with invoice-only JSON keys for Newtonsoft.Json, so a
 * serialized InvoiceDto carries every inherited key plus these four. The nullable ints stay null
 * when the payload omits them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TorreTro.RecebimentoPedido;

namespace TorreTro.RecebimentoPedido.NotasFiscais
{
	public class InvoiceDto : VendorPayableDto
	{
		private string accessKey;
		private int? fiscalDocumentSeries;
		private int? shipmentModel;
		private IList<InvoiceProductDto> products;
		[JsonProperty("AccessKey")]
		public string AccessKey
		{
			get
			{
				return accessKey;
			}
			set
			{
				accessKey = value;
			}
		}
		[JsonProperty("FiscalDocumentSeries")]
		public int? FiscalDocumentSeries
		{
			get
			{
				return fiscalDocumentSeries;
			}
			set
			{
				fiscalDocumentSeries = value;
			}
		}
		[JsonProperty("ShipmentModel")]
		public int? ShipmentModel
		{
			get
			{
				return shipmentModel;
			}
			set
			{
				shipmentModel = value;
			}
		}
		/// <summary>
		/// A null list and an empty list stay distinct after a round trip.
		/// </summary>
		[JsonProperty("Products")]
		public IList<InvoiceProductDto> Products
		{
			get
			{
				return products;
			}
			set
			{
				products = value;
			}
		}
	}
}
