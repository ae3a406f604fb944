/*
 * XmlSerializer shapes for two error formats. The first is a lowercase errorresponse root wrapping
 * an error element, with an int code and a message. The second is a capitalized Error root with
 * Code, Message, Resource and RequestId, all strings. Element names are matched case-sensitively,
 * so each class binds only to its own spelling.
 */
using System.Xml;
using System.Xml.Serialization;

namespace 꾈
{
    [XmlRoot(ElementName = "error")]
    public class ErrorDetail
    {
        /// <summary>
        /// Bound to an int, so a code element whose text is not an integer makes deserialization
        /// fail.
        /// </summary>
        private int _errorCode;

        private string _message;

        [XmlElement(ElementName = "code")]
        public int Code
        {
            get { return this._errorCode; }
            set { this._errorCode = value; }
        }

        [XmlElement(ElementName = "message")]
        public string Message
        {
            get { return this._message; }
            set { this._message = value; }
        }
    }
    [XmlRoot(ElementName = "errorresponse")]
    public class ErrorResponse
    {
        private ErrorDetail _error;

        [XmlElement(ElementName = "error")]
        public ErrorDetail Error
        {
            get { return this._error; }
            set { this._error = value; }
        }
    }

    /// <summary>
    /// Keeps its code as a string, so non-numeric codes deserialize here.
    /// </summary>
    [XmlRoot(ElementName = "Error")]
    public class ServiceError
    {
        private string _code;

        private string _message;

        private string _resource;

        private string _requestId;

        [XmlElement(ElementName = "Code")]
        public string Code
        {
            get { return this._code; }
            set { this._code = value; }
        }

        [XmlElement(ElementName = "Message")]
        public string Message
        {
            get { return this._message; }
            set { this._message = value; }
        }

        [XmlElement(ElementName = "Resource")]
        public string Resource
        {
            get { return this._resource; }
            set { this._resource = value; }
        }

        [XmlElement(ElementName = "RequestId")]
        public string RequestId
        {
            get { return this._requestId; }
            set { this._requestId = value; }
        }
    }

}
