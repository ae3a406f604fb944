/*
 * Holds the reply of an asynchronous batch query: a CostItemBatchResultStatus status and a list of
 * errors, each giving a description and the itemId it concerns.
 */
namespace dranenex.DTO {
  using atendimento.Enums;
  using System.Collections.Generic;
  using System.Xml.Serialization;

  [XmlRoot("SimpleDtoConsultaAssincrona")]
  public class SimpleDtoConsultaAssincrona
  {
    private CostItemBatchResultStatus XmlStatus;
    [XmlElement(ElementName = "status")]
    public CostItemBatchResultStatus XmlStatusDranenex
    {
      get { return XmlStatus; }
      set { XmlStatus = value; }
    }

    /// <summary>
    /// With XmlElement rather than XmlArray, each error appears as its own errors element directly
    /// under the root, with no wrapping container element.
    /// </summary>
    private List<Error> XmlError;
    [XmlElement(ElementName = "errors")]
    public List<Error> XmlErrorDranenex
    {
      get { return XmlError; }
      set { XmlError = value; }
    }


    [XmlRoot("Error")]
    public class Error
    {
      private string XmlDescription;
      [XmlElement(ElementName = "description")]
      public string XmlDescriptionDranenex
      {
        get { return XmlDescription; }
        set { XmlDescription = value; }
      }

      private string XmlItemId;
      [XmlElement(ElementName = "itemId")]
      public string XmlItemIdDranenex
      {
        get { return XmlItemId; }
        set { XmlItemId = value; }
      }
    }
  }
}
