namespace 쌔 {
  using System.Web.Services;
  using System.Xml.Serialization;
  
  
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
  public delegate void ServiceOperation7CompletedEventHandler(object sender, ServiceOperation7CompletedEventArgs e);
}
