using System;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
namespace Renrator.Escrita.Tax.Planning
{
	/// <summary>
	///     <para>The imposto class.</para>
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	public class Imposto
	{
		/// <summary>
		///     <para>Gets or sets the codigo imposto.</para>
		/// </summary>
		/// <value>A <see cref="T:System.Int64">long</see>.</value>
		public long CodigoImposto { get; set; }

		/// <summary>
		///     <para>Gets or sets the competencia.</para>
		/// </summary>
		/// <value>A <see cref="T:System.String">string</see>.</value>
		public string Competencia { get; set; }

		/// <summary>
		///     <para>Gets or sets the aliquota.</para>
		/// </summary>
		/// <value>A <see cref="T:System.Decimal">decimal</see>.</value>
		public decimal Aliquota { get; set; }

		/// <summary>
		///     <para>Initializes a new instance of the <see cref="Imposto"/> class.</para>
		/// </summary>
		public Imposto()
		{
			// Defaults to "FEDERAL"; the rate is expected to be set by the caller before
			// calculating.
			this.Competencia = "FEDERAL";
			// Aliquota is a whole percentage; the calculations divide it by 100.
			this.Aliquota = new decimal(99.9);
		}

		/// <summary>
		/// Converts to jsontring.
		/// </summary>
		/// <returns>o que será retornado.</returns>
		public string ToJson()
		{ 
			return JsonConvert.SerializeObject(this);
		}
	}
}
