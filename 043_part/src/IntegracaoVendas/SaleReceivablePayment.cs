/*
 * Records a payment against one receivable of a sale: the ids linking sale, receivable and bank
 * account, the date and amount paid, fiscal document references, and nested country data. Optional
 * values are nullable, so a missing key reads as null rather than as a zero or a minimum date.
 */
using System;
using Newtonsoft.Json;

namespace IntegracaoVendas
{
  public class SaleReceivablePayment
  {

    /// <summary>
    /// None of the three Guid ids is nullable; when a key is absent it stays Guid.Empty.
    /// </summary>
    [JsonProperty("SaleId")]
    public Guid SaleId
    {
      get { return saleId; }
      set { saleId = value; }
    }
    private Guid saleId;

    [JsonProperty("SaleReceivableId")]
    public Guid SaleReceivableId
    {
      get { return saleReceivableId; }
      set { saleReceivableId = value; }
    }
    private Guid saleReceivableId;

    [JsonProperty("BankAccountId")]
    public Guid BankAccountId
    {
      get { return bankAccountId; }
      set { bankAccountId = value; }
    }
    private Guid bankAccountId;

    [JsonProperty("DatePaid")]
    public DateTime? DatePaid
    {
      get { return datePaid; }
      set { datePaid = value; }
    }
    private DateTime? datePaid;

    /// <summary>
    /// AmountReceived is a decimal, so it is 0 when the key is missing and money values keep exact
    /// base-10 digits.
    /// </summary>
    [JsonProperty("AmountReceived")]
    public decimal AmountReceived
    {
      get { return amountReceived; }
      set { amountReceived = value; }
    }
    private decimal amountReceived;

    [JsonProperty("NfeModel")]
    public int? NfeModel
    {
      get { return nfeModel; }
      set { nfeModel = value; }
    }
    private int? nfeModel;

    [JsonProperty("FiscalDocumentSeries")]
    public int? FiscalDocumentSeries
    {
      get { return fiscalDocumentSeries; }
      set { fiscalDocumentSeries = value; }
    }
    private int? fiscalDocumentSeries;

    [JsonProperty("SubSeries")]
    public int? SubSeries
    {
      get { return subSeries; }
      set { subSeries = value; }
    }
    private int? subSeries;

    [JsonProperty("CustomerNationalIdentity")]
    public string CustomerNationalIdentity
    {
      get { return customerNationalIdentity; }
      set { customerNationalIdentity = value; }
    }
    private string customerNationalIdentity;

    /// <summary>
    /// NfeNumber is a long? while the series fields are int?, so a missing number stays null rather
    /// than 0.
    /// </summary>
    [JsonProperty("NfeNumber")]
    public long? NfeNumber
    {
      get { return nfeNumber; }
      set { nfeNumber = value; }
    }
    private long? nfeNumber;

    [JsonProperty("DueDate")]
    public DateTime? DueDate
    {
      get { return dueDate; }
      set { dueDate = value; }
    }
    private DateTime? dueDate;

    /// <summary>
    /// Uses the variant without a fine; under Newtonsoft's default settings a fine key in the
    /// incoming payment fields is ignored.
    /// </summary>
    [JsonProperty("CountrySpecificData")]
    public CountrySpecificData CountrySpecificData
    {
      get { return countrySpecificData; }
      set { countrySpecificData = value; }
    }
    private CountrySpecificData countrySpecificData;

  }

}
