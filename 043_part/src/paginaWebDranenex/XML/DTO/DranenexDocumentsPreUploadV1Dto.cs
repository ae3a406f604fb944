using System.Xml.Serialization;

namespace paginaWebDranenex.XML.DTO {
  /// <summary>
  /// The root name carries no trailing space; XmlSerializer encodes spaces in root names
  /// rather than matching them literally.
  /// </summary>
  [XmlRoot("DranenexDocumentsPreUploadV1Dto")]
  public class DranenexDocumentsPreUploadV1Dto : dranenex.DTO.ContabilArquivosDtoPreUploadV1
  {

  }
}
