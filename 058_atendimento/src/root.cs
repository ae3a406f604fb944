using System;
using System.Xml.Serialization;

/// <summary>
/// Root element of the server's XML replies (&lt;root&gt;&lt;retorno numero="..."&gt;...), the
/// element that the generated rootRetorno classes of CadastroAssunto.cs sit under.
/// </summary>
[Serializable()]
[XmlRoot(Namespace = "", IsNullable = false)]
public class root
{
    [XmlElement("retorno", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public rootRetorno[] Items { get; set; }
}
