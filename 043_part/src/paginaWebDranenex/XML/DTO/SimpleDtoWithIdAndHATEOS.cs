/*
 * Extends SimpleDtoWithId with a list of EndPointHATEOS links, written as repeated HATEOS elements
 * in XML but as a single links array in JSON.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using dranenex.DTO;

namespace paginaWebDranenex.XML.DTO {
  [XmlRoot("SimpleDtoWithIdAndHATEOS")]
  public class SimpleDtoWithIdAndHATEOS : SimpleDtoWithId
  {
    private List<EndPointHATEOS> _Hateos;
    [XmlElement(ElementName = "HATEOS")]
    [Newtonsoft.Json.JsonProperty(PropertyName = "links")]
    public List<EndPointHATEOS> XmlHateosDranenex
    {
      get { return _Hateos; }
      set { _Hateos = value; }
    }
  }
}
