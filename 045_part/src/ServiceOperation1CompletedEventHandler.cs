namespace 쌔 {
  using System.Web.Services;
  using System.Xml.Serialization;
  
  
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.36415")]
  public delegate void ServiceOperation1CompletedEventHandler(object sender, ServiceOperation1CompletedEventArgs e);
}
