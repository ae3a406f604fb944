namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
	using System;

	/// <summary>
	/// PaymentExportDataBRV1Dto
	/// </summary>
	public class PaymentExportDataBRV1Dto
	{
		/// <summary>
		/// Availability Date. Used by Samba in payment export.
		/// </summary>
		public DateTime? AvailableAt
		{
			// Null when no availability date is sent.
			get;
			set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PaymentExportDataBRV1Dto"/> class.
		/// </summary>
		public PaymentExportDataBRV1Dto()
		{
		}
	}
}
