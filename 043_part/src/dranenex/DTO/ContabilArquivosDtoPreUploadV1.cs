/*
 * Describes a file's state before upload: its folder and file ids, whether it already exists or is
 * locked, whether access to its path was denied, an optional warning text and a notify flag.
 * XmlSerializer writes each public property as an element named after its private field without
 * the Xml prefix, under the given root.
 */
namespace dranenex.DTO
{
  using System.Xml.Serialization;

  [XmlRoot("ContabilDocumentsPreUploadV1Dto")]
  public class ContabilArquivosDtoPreUploadV1
    {

    #region CampoDranenex
    private string XmlFolderId;
    [XmlElement(ElementName = "FolderId")]
    public string XmlFolderIdDranenex
    {
      get { return XmlFolderId; }
      set { XmlFolderId = value; }
    }

    private string XmlFileId;
    [XmlElement(ElementName = "FileId")]
    public string XmlFileIdDranenex
    {
      get { return XmlFileId; }
      set { XmlFileId = value; }
    }

    /// <summary>
    /// The bool elements default to false when absent, so a missing FileExists reads as not
    /// existing.
    /// </summary>
    private bool XmlFileExists;
    [XmlElement(ElementName = "FileExists")]
    public bool XmlFileExistsDranenex
    {
      get { return XmlFileExists; }
      set { XmlFileExists = value; }
    }

    private bool XmlFileLocked;
    [XmlElement(ElementName = "FileLocked")]
    public bool XmlFileLockedDranenex
    {
      get { return XmlFileLocked; }
      set { XmlFileLocked = value; }
    }
    private bool XmlPathAccessDenied;
    [XmlElement(ElementName = "PathAccessDenied")]
    public bool XmlPathAccessDeniedDranenex
    {
      get { return XmlPathAccessDenied; }
      set { XmlPathAccessDenied = value; }
    }

    private string XmlWarningMessage;
    [XmlElement(ElementName = "WarningMessage")]
    public string XmlWarningMessageDranenex
    {
      get { return XmlWarningMessage; }
      set { XmlWarningMessage = value; }
    }

    private bool XmlNotify;
    [XmlElement(ElementName = "Notify")]
    public bool XmlNotifyDranenex
    {
      get { return XmlNotify; }
      set { XmlNotify = value; }
    }
    #endregion
  }
}
