namespace 쌔 {
  using System.Web.Services;
  using System.Xml.Serialization;
  
  
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.36373")]
  public delegate void ServiceOperation9CompletedEventHandler(object sender, ServiceOperation9CompletedEventArgs e);
}
