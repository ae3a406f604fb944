/*
 * XML shape of the product information reply, read by XmlSerializer into two fields.
 */
using System;
using System.Xml.Serialization;

namespace TorreTro.Vigencia
{
    [XmlRoot("informacaoProduto")]
    public class DominioVigenciaModelo
    {
        private Boolean _permiteAcesso;

        private String _codigoCliente;

        [XmlElement("permiteAcesso")]
        public Boolean PermiteAcesso
        {
            get { return _permiteAcesso; }
            set { _permiteAcesso = value; }
        }

        [XmlElement("codigoCliente")]
        public String CodigoCliente
        {
            get { return _codigoCliente; }
            set { _codigoCliente = value; }
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; an absent permiteAcesso element
        /// stays false, so a reply without it is treated as access denied.
        /// </summary>
        public DominioVigenciaModelo()
        {
            PermiteAcesso = false;
            CodigoCliente = System.String.Empty;
        }
    }
}
