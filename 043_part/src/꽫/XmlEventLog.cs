using System.Threading;
using System.Xml;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (IntegrationXmlLoader): writes an XML document to the service's
    /// log under the given source (꽀.EventLogServico, the service's event log).
    /// </summary>
    public static class XmlEventLog
    {
        public static void 꽀(string origem, XmlDocument documento)
        {
            global::꽀.EventLogServico.IncluirLog(documento.OuterXml, Thread.CurrentThread.Name, origem, a.gv.꼣(), null);
        }
    }
}
