/*
 * Maps two small XML documents for XmlSerializer, each as its own root type with string-only
 * elements. tokenCriptografado carries an id and a creation timestamp. versaoTabelas carries an id
 * and one timestamp each for areas, assuntos, perguntas and solucoes. Values are kept as raw text,
 * and nothing is parsed or checked.
 */
using System.Xml.Serialization;

namespace GerenciadorChamadosSac
{
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "tokenCriptografado")]
    public class TokenCriptografado
    {

        private string idField;

        private string dataHoraCriacaoField;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "id")]
        public string Id
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        /// <summary>
        /// DataHoraCriacao is stored verbatim, so any age or expiry check has to parse it first. An
        /// absent element leaves it null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataHoraCriacao")]
        public string DataHoraCriacao
        {
            get { return this.dataHoraCriacaoField; }
            set { this.dataHoraCriacaoField = value; }
        }
    }
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "versaoTabelas")]
    public class VersaoTabelas
    {

        private string idField;

        /// <summary>
        /// Each DataHora field is text. Comparing it as a string with a maiorDataHoraVersao value
        /// from the DTO types follows time order only when both share the same fixed-width format.
        /// </summary>
        private string dataHoraAreasField;

        private string dataHoraAssuntosField;

        private string dataHoraPerguntasField;

        private string dataHoraSolucoesField;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "id")]
        public string Id
        {
            get { return this.idField; }
            set { this.idField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataHoraAreas")]
        public string DataHoraAreas
        {
            get { return this.dataHoraAreasField; }
            set { this.dataHoraAreasField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataHoraAssuntos")]
        public string DataHoraAssuntos
        {
            get { return this.dataHoraAssuntosField; }
            set { this.dataHoraAssuntosField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataHoraPerguntas")]
        public string DataHoraPerguntas
        {
            get { return this.dataHoraPerguntasField; }
            set { this.dataHoraPerguntasField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "dataHoraSolucoes")]
        public string DataHoraSolucoes
        {
            get { return this.dataHoraSolucoesField; }
            set { this.dataHoraSolucoesField = value; }
        }
    }
}
