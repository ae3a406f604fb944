using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Web.Services.Protocols;

namespace atendimento.com.ixletix.www {
    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void ImportCompletedEventHandler(object sender, ImportCompletedEventArgs e);
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void ConfigFixedTablesCompletedEventHandler(object sender, ConfigFixedTablesCompletedEventArgs e);
}
