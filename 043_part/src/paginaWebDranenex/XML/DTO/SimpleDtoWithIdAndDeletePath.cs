/*
 * Extends SimpleDtoWithId with a DeletePath, a numeric WarningCode and a CoreId; the inherited Id
 * and PathRegistry elements are serialised alongside them under this root.
 */
using System.Xml.Serialization;
using dranenex.DTO;

namespace paginaWebDranenex.XML.DTO {
  [XmlRoot("SimpleDtoWithIdAndDeletePath")]
  public class SimpleDtoWithIdAndDeletePath : SimpleDtoWithId
  {
    private string XmlDeletePath;
    [XmlElement(ElementName = "DeletePath")]
    public string XmlDeletePathDranenex
    {
      get { return XmlDeletePath; }
      set { XmlDeletePath = value; }
    }

    /// <summary>
    /// An absent WarningCode element deserialises as 0.
    /// </summary>
    private int xmlWarningCode;
    [XmlElement(ElementName = "WarningCode")]
    public int XmlWarningCodeDranenex
    {
      get { return xmlWarningCode; }
      set { xmlWarningCode = value; }
    }

    private string xmlCoreId;
    [XmlElement(ElementName = "CoreId")]
    public string XmlCoreIdDranenex
    {
      get { return xmlCoreId; }
      set { xmlCoreId = value; }
    }
  }
}
