/*
 * One hypermedia link, made of a type and an href, read and written by both XmlSerializer and
 * Newtonsoft.Json under the lowercase names type and href.
 */
namespace dranenex.DTO
{
  using Newtonsoft.Json;
  using System.Xml.Serialization;

  [XmlRoot("EndPointHATEOS")]
  public class EndPointHATEOS
  {

    private string XmlType;
    [XmlElement(ElementName = "type")]
    [JsonProperty(PropertyName = "type")]
    public string XmlTypeDranenex
    {
      get { return XmlType; }
      set { XmlType = value; }
    }

    private string XmlHref;
    [XmlElement(ElementName = "href")]
    [JsonProperty(PropertyName = "href")]
    public string XmlHrefDranenex
    {
      get { return XmlHref; }
      set { XmlHref = value; }
    }
  }
}
