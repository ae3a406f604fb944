/*
 * Represents one line of a sale as JSON-mapped properties: product identity, quantity and price,
 * extra charges, and tax bases, rates and amounts. Every property only reads or writes its backing
 * field, so no total or tax is computed here and values from the JSON are kept as sent.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Windows.Forms;

namespace IntegracaoVendas
{
 public class SaleItem
 {
  [Newtonsoft.Json.JsonProperty("InternalCode")]
  public string InternalCode
  {
   get => internalCode;
   set => internalCode = value;
  }
  private string internalCode;

  [Newtonsoft.Json.JsonProperty("Name")]
  public string Name
  {
   get => name;
   set => name = value;
  }
  private string name;

  /// <summary>
  /// Ncm and Cest are ints, so they serialize as JSON numbers, and a JSON null for either fails
  /// deserialization under Newtonsoft's default settings.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("Ncm")]
  public int Ncm
  {
   get => ncm;
   set => ncm = value;
  }
  private int ncm;

  [Newtonsoft.Json.JsonProperty("Cest")]
  public int Cest
  {
   get => cest;
   set => cest = value;
  }
  private int cest;

  [Newtonsoft.Json.JsonProperty("MeasureUnit")]
  public string MeasureUnit
  {
   get => measureUnit;
   set => measureUnit = value;
  }
  private string measureUnit;

  /// <summary>
  /// Quantity is a long and holds whole units only, while the money and rate fields below are
  /// decimals that keep base-10 values such as 0.1 exact.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("Quantity")]
  public long Quantity
  {
   get => quantity;
   set => quantity = value;
  }
  private long quantity;

  [Newtonsoft.Json.JsonProperty("Rate")]
  public decimal Rate
  {
   get => rate;
   set => rate = value;
  }
  private decimal rate;

  [Newtonsoft.Json.JsonProperty("Discount")]
  public decimal Discount
  {
   get => discount;
   set => discount = value;
  }
  private decimal discount;

  /// <summary>
  /// ShipmentAmount, InsuranceAmount and OtherExpensesAmount are separate decimals, and none is
  /// folded into Rate or Discount here.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("ShipmentAmount")]
  public decimal ShipmentAmount
  {
   get => shipmentAmount;
   set => shipmentAmount = value;
  }
  private decimal shipmentAmount;

  [Newtonsoft.Json.JsonProperty("InsuranceAmount")]
  public decimal InsuranceAmount
  {
   get => insuranceAmount;
   set => insuranceAmount = value;
  }
  private decimal insuranceAmount;

  [Newtonsoft.Json.JsonProperty("OtherExpensesAmount")]
  public decimal OtherExpensesAmount
  {
   get => otherExpensesAmount;
   set => otherExpensesAmount = value;
  }
  private decimal otherExpensesAmount;

  /// <summary>
  /// Cfop is a string while Csosn is an int, so only Cfop keeps its text form and can be null.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("Cfop")]
  public string Cfop
  {
   get => cfop;
   set => cfop = value;
  }
  private string cfop;

  [Newtonsoft.Json.JsonProperty("Csosn")]
  public int Csosn
  {
   get => csosn;
   set => csosn = value;
  }
  private int csosn;

  /// <summary>
  /// ICMS carries only a base and a rate here, with no stored amount, unlike IPI and ICMS-ST below.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("BasisCalculationIcms")]
  public decimal BasisCalculationIcms
  {
   get => basisCalculationIcms;
   set => basisCalculationIcms = value;
  }
  private decimal basisCalculationIcms;

  [Newtonsoft.Json.JsonProperty("IcmsRate")]
  public decimal IcmsRate
  {
   get => icmsRate;
   set => icmsRate = value;
  }
  private decimal icmsRate;

  /// <summary>
  /// IpiCst is a string and can be null when absent, unlike the numeric fields, which default to 0.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("IpiCst")]
  public string IpiCst
  {
   get => ipiCst;
   set => ipiCst = value;
  }
  private string ipiCst;

  [Newtonsoft.Json.JsonProperty("BasisCalculationIpi")]
  public decimal BasisCalculationIpi
  {
   get => basisCalculationIpi;
   set => basisCalculationIpi = value;
  }
  private decimal basisCalculationIpi;

  [Newtonsoft.Json.JsonProperty("IpiRate")]
  public decimal IpiRate
  {
   get => ipiRate;
   set => ipiRate = value;
  }
  private decimal ipiRate;

  /// <summary>
  /// Ipi is stored as sent, not derived from BasisCalculationIpi times IpiRate, so nothing keeps
  /// the three consistent; IcmsSt works the same way.
  /// </summary>
  [Newtonsoft.Json.JsonProperty("Ipi")]
  public decimal Ipi
  {
   get => ipi;
   set => ipi = value;
  }
  private decimal ipi;

  [Newtonsoft.Json.JsonProperty("BasisCalculationIcmsSt")]
  public decimal BasisCalculationIcmsSt
  {
   get => basisCalculationIcmsSt;
   set => basisCalculationIcmsSt = value;
  }
  private decimal basisCalculationIcmsSt;

  [Newtonsoft.Json.JsonProperty("IcmsStRate")]
  public decimal IcmsStRate
  {
   get => icmsStRate;
   set => icmsStRate = value;
  }
  private decimal icmsStRate;

  [Newtonsoft.Json.JsonProperty("IcmsSt")]
  public decimal IcmsSt
  {
   get => icmsSt;
   set => icmsSt = value;
  }
  private decimal icmsSt;
 }
}
