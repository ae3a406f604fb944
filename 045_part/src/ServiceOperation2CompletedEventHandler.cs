namespace 쌔 {
  using System.Web.Services;
  using System.Xml.Serialization;
  
  
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.36415")]
  public delegate void ServiceOperation2CompletedEventHandler(object sender, ServiceOperation2CompletedEventArgs e);
}
