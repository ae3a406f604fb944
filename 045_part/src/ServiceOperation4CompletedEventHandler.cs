namespace 쌔 {
  using System.Web.Services;
  using System.Xml.Serialization;
  
  
  [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
  public delegate void ServiceOperation4CompletedEventHandler(object sender, ServiceOperation4CompletedEventArgs e);
}
