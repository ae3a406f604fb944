/*
 * Base DTO with an Id and a PathRegistry string, written under the same element and JSON names by
 * XmlSerializer and Newtonsoft.Json; other DTOs derive from it to add fields.
 */
namespace dranenex.DTO {
  using Newtonsoft.Json;
  using System.Xml.Serialization;

  [XmlRoot("SimpleDtoWithId")]
  public class SimpleDtoWithId
  {

    private string XmlId;

    [JsonProperty("Id")]
    [XmlElement(ElementName = "Id")]
    public string XmlIdDranenex
    {
      get { return XmlId; }
      set { XmlId = value; }
    }

    private string XmlPathRegistry;
    [JsonProperty("PathRegistry")]
    [XmlElement(ElementName = "PathRegistry")]
    public string XmlPathRegistryDranenex
    {
      get { return XmlPathRegistry; }
      set { XmlPathRegistry = value; }
    }
  }
}
