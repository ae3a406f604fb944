/*
 * Describes a customer as a flat set of JSON-mapped properties: identity, contact details and a
 * three-line address. Each property only stores and returns its backing field, so no value is
 * checked or normalized here.
 */
using Newtonsoft.Json;

namespace IntegracaoVendas
{
  public class Customer
  {
    /// <summary>
    /// Virtual, like Notes, so a subclass can override it; when the key is absent from the JSON it
    /// stays false.
    /// </summary>
    [JsonProperty("Active")]
    public virtual bool Active
    {
      get { return active; }
      set { active = value; }
    }
    private bool active;

    [JsonProperty("Notes")]
    public virtual string Notes
    {
      get { return notes; }
      set { notes = value; }
    }
    private string notes;

    [JsonProperty("CompanyName")]
    public string CompanyName
    {
      get { return companyName; }
      set { companyName = value; }
    }
    private string companyName;

    [JsonProperty("DisplayAs")]
    public string DisplayAs
    {
      get { return displayAs; }
      set { displayAs = value; }
    }
    private string displayAs;

    /// <summary>
    /// Both this id and NationalIdentity are plain strings, so formatting, punctuation and leading
    /// zeros pass through unchanged.
    /// </summary>
    [JsonProperty("NationalIdentityKindId")]
    public string NationalIdentityKindId
    {
      get { return nationalIdentityKindId; }
      set { nationalIdentityKindId = value; }
    }
    private string nationalIdentityKindId;

    [JsonProperty("NationalIdentity")]
    public string NationalIdentity
    {
      get { return nationalIdentity; }
      set { nationalIdentity = value; }
    }
    private string nationalIdentity;

    [JsonProperty("Email")]
    public string Email
    {
      get { return email; }
      set { email = value; }
    }
    private string email;

    /// <summary>
    /// PhoneNumber and PhoneType are separate strings, and nothing here links one to the other.
    /// </summary>
    [JsonProperty("PhoneNumber")]
    public string PhoneNumber
    {
      get { return phoneNumber; }
      set { phoneNumber = value; }
    }
    private string phoneNumber;

    [JsonProperty("PhoneType")]
    public string PhoneType
    {
      get { return phoneType; }
      set { phoneType = value; }
    }
    private string phoneType;

    /// <summary>
    /// The three address lines are independent, and any of them is left null when its key is absent
    /// from the JSON.
    /// </summary>
    [JsonProperty("AddressLine1")]
    public string AddressLine1
    {
      get { return addressLine1; }
      set { addressLine1 = value; }
    }
    private string addressLine1;

    [JsonProperty("AddressLine2")]
    public string AddressLine2
    {
      get { return addressLine2; }
      set { addressLine2 = value; }
    }
    private string addressLine2;

    [JsonProperty("AddressLine3")]
    public string AddressLine3
    {
      get { return addressLine3; }
      set { addressLine3 = value; }
    }
    private string addressLine3;

    /// <summary>
    /// Zip is a string, so any leading zeros and separators survive a round trip.
    /// </summary>
    [JsonProperty("Zip")]
    public string Zip
    {
      get { return zip; }
      set { zip = value; }
    }
    private string zip;

    /// <summary>
    /// StateProvince, City and County are stored as given, with no lookup or casing change.
    /// </summary>
    [JsonProperty("StateProvince")]
    public string StateProvince
    {
      get { return stateProvince; }
      set { stateProvince = value; }
    }
    private string stateProvince;

    [JsonProperty("City")]
    public string City
    {
      get { return city; }
      set { city = value; }
    }
    private string city;

    [JsonProperty("County")]
    public string County
    {
      get { return county; }
      set { county = value; }
    }
    private string county;
  }
}
