namespace ConsoleIntegracaoAppSegurador.Historico
{
    using System;

    /// <summary>An XML the import could not save (DAOEspecialista.GravarXml), with the time it was refused.</summary>
    public class XmlRejeitado
    {
        public XmlRejeitado(DateTime data, string xml)
        {
            this.Data = data;
            this.Xml = xml;
        }

        public DateTime Data { get; private set; }

        public string Xml { get; private set; }
    }
}
