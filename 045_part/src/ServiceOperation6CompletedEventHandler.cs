namespace 쌔 {
  using System.Web.Services;
  using System.Xml.Serialization;
  
  
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.36415")]
  public delegate void ServiceOperation6CompletedEventHandler(object sender, ServiceOperation6CompletedEventArgs e);
}
