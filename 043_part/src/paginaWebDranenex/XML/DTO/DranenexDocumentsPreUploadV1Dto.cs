using System.Xml.Serialization;

namespace paginaWebDranenex.XML.DTO {
  /// <summary>
  /// The root name keeps its trailing space exactly as written; XmlSerializer matches root names
  /// literally.
  /// </summary>
  [XmlRoot("DranenexDocumentsPreUploadV1Dto ")]
  public class DranenexDocumentsPreUploadV1Dto : dranenex.DTO.ContabilArquivosDtoPreUploadV1
  {

  }
}
