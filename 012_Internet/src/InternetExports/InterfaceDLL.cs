/*
 * Static string-in, string-out entry points that wrap Internet.Requisicao. Each builds a request
 * from a URL, a method name, a body and a header string, runs it, and returns the result as
 * indented JSON. Headers arrive as one string: entries are separated by CRLF, and each name and
 * value by tab, colon, tab. Uploads keep their Requisicao in a static field so that
 * fechaProgressao can later close its progress display. The class also forwards proxy settings to
 * DadosProxy and JSON or XML lookups to the helper classes.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using static Internet.Download;

namespace InternetExports {
    public class InterfaceDLL {
        /// <summary>
        /// (char)58 is ':', so an entry looks like "Accept\t:\tapplication/json".
        /// </summary>
        private static string SEPARADOR_HEADER_VALOR = $"\t{(char)58}\t";
        private static string SEPARADOR_HEADERS = "\r\n";
        /// <summary>
        /// Holds only the most recent upload, and each upload call replaces it. It stays null until
        /// the first upload, so fechaProgressao must not be called before one.
        /// </summary>
        private static Internet.Requisicao requisicaoUpload;

        /// <summary>
        /// Writes into the static DadosProxy, so the settings apply process-wide to any code that
        /// later calls getWebProxy.
        /// </summary>
        public static void setDadosProxy(bool abUtilizaProxy, string asEndereco, int aiPorta, string asUsuario, string asSenha) {
            Internet.DadosProxy.ibUtilizaProxy = abUtilizaProxy;
            Internet.DadosProxy.isEndereco = asEndereco;
            Internet.DadosProxy.iiPorta = aiPorta;
            Internet.DadosProxy.isUsuario = asUsuario;
            Internet.DadosProxy.isSenha = asSenha;

        }

        public static string enviarRequisicao(string asUrl, string asMetodo, string asConteudo, string asHeaders, string asEncodingPost = "iso-8859-1", int aiTempoTimeout = 120000) {
            // Passes empty certificate arguments, and fixes the response encoding at iso-8859-1.
            return enviarRequest(asUrl, asMetodo, asConteudo, asHeaders, "", "", "", asEncodingPost, aiTempoTimeout, "iso-8859-1");
        }

        public static string enviarRequisicaoCertificado(string asUrl, string asMetodo, string asConteudo, string asHeaders, string certjficateType, string certificate, string password, string asEncodingPost = "iso-8859-1", int aiTempoTimeout = 120000, string asEncodingResponse = "iso-8859-1") {
            return enviarRequest(asUrl, asMetodo, asConteudo, asHeaders, certjficateType, certificate, password, asEncodingPost, aiTempoTimeout, asEncodingResponse);
        }

        private static string enviarRequest(string asUrl, string asMetodo, string asConteudo, string asHeaders, string certjficateType, string certificate, string password, string asEncodingPost = "iso-8859-1", int aiTempoTimeout = 120000, string asEncodingResponse = "iso-8859-1") {
            string retorno;

            Internet.Requisicao lRequisicao = new Internet.Requisicao(asUrl);
            // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not in
            // EMethod.
            lRequisicao.Method = (Internet.Requisicao.EMethod)Enum.Parse(typeof(Internet.Requisicao.EMethod), asMetodo);
            lRequisicao.PostData = asConteudo;
            lRequisicao.EncodingPost = asEncodingPost;
            lRequisicao.EncodingResponse = asEncodingResponse;
            lRequisicao.iiTempoTimeout = aiTempoTimeout;

            // A client certificate is added only when the certificate string is not null or empty.
            // The type and password are passed through unchanged.
            if (!string.IsNullOrEmpty(certificate)) {
                lRequisicao.addClientCertificate(certjficateType, certificate, password);
            }

            parseHeaderCollection(lRequisicao, asHeaders);

            retorno = JsonConvert.SerializeObject(lRequisicao.ExecutaRequisicao(true, false), Formatting.Indented);

            return retorno;
        }

        public static string uploadArquivo(string asUrl, string asArquivo, string asHeaders, bool abMostrarProgressao) {
            requisicaoUpload = new Internet.Requisicao(asUrl);

            parseHeaderCollection(requisicaoUpload, asHeaders);
            
            // The four upload entry points differ only in the arguments they pass. This one sends
            // no extra header content or fields, uses "us-ascii" body encoding and POST.
            string retorno = JsonConvert.SerializeObject(requisicaoUpload.ExecutaUpload(asArquivo, 0, abMostrarProgressao, "", "", "us-ascii", "POST"), Formatting.Indented);
            
            return retorno;
        }

        public static string uploadArquivoAddHeaderConteudo(string asUrl, string asArquivo, string asHeaders, bool abMostrarProgressao, string asHeaderConteudo) {
            requisicaoUpload = new Internet.Requisicao(asUrl);

            parseHeaderCollection(requisicaoUpload, asHeaders);

            string retorno = JsonConvert.SerializeObject(requisicaoUpload.ExecutaUpload(asArquivo, 0, abMostrarProgressao, asHeaderConteudo, "", "us-ascii", "POST"), Formatting.Indented);

            return retorno;
        }

        public static string uploadArquivoAddHeadersConteudoCampos(string asUrl, string asArquivo, string asHeaders, bool abMostrarProgressao, string asHeaderConteudo, string asHeadersCampos, string asEncodingBody) {
            requisicaoUpload = new Internet.Requisicao(asUrl);

            parseHeaderCollection(requisicaoUpload, asHeaders);

            string retorno = JsonConvert.SerializeObject(requisicaoUpload.ExecutaUpload(asArquivo, 0, abMostrarProgressao, asHeaderConteudo, asHeadersCampos, asEncodingBody, "POST"), Formatting.Indented);

            return retorno;
        }

        public static string uploadArquivoAddHeadersConteudoCamposMetodo(string asUrl, string asArquivo, string asHeaders, bool abMostrarProgressao, string asHeaderConteudo, string asHeadersCampos, string asEncodingBody, string asMethod) {
            requisicaoUpload = new Internet.Requisicao(asUrl);

            parseHeaderCollection(requisicaoUpload, asHeaders);

            string retorno = JsonConvert.SerializeObject(requisicaoUpload.ExecutaUpload(asArquivo, 0, abMostrarProgressao, asHeaderConteudo, asHeadersCampos, asEncodingBody, asMethod), Formatting.Indented);

            return retorno;
        }

        public static string getValorJSON(string asJson, string asPropriedade) {
           return JsonUtils.getValorJSON(asJson, asPropriedade);
        }

        public static string getValorJSONSemFormatacao(string asJson, string asPropriedade) {
            return JsonUtils.getValorJSONSemFormatacao(asJson, asPropriedade);
        }

        public static string getValorJSONByPath(string asJson, string asPath) {
            return JsonUtils.getValorJSONByPath(asJson, asPath);
        }

        public static string getValorXML(string asXML, string asPropriedade) {
            return XmlUtils.getValorXML(asXML, asPropriedade);
        }
        /// <summary>
        /// Splits on CRLF and drops blank lines, so an empty string adds nothing, but a null string
        /// throws. Entries that do not split into exactly two parts are skipped without notice, for
        /// example an empty value or a value that contains the separator.
        /// </summary>
        private static void parseHeaderCollection(Internet.Requisicao requisicao, string asHeaders) {
            string[] headers = asHeaders.Split(new string[] { SEPARADOR_HEADERS }, StringSplitOptions.RemoveEmptyEntries);

            string[] header;

            foreach (string item in headers) {
                header = item.Split(new string[] { SEPARADOR_HEADER_VALOR }, StringSplitOptions.RemoveEmptyEntries);

                if (header.Length == 2) {
                    // Accept, Content-Type and User-Agent go to their own properties. Every other
                    // name goes through addHeader.
                    switch (header[0]) {
                        case "Accept":
                            requisicao.Accept = header[1];
                            break;
                        case "Content-Type":
                            requisicao.ContentType = header[1];
                            break;
                        case "User-Agent":
                            requisicao.UserAgent = header[1];
                            break;
                        default:
                            requisicao.addHeader(header[0], header[1]);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the progress display of the last upload and always returns 1.
        /// </summary>
        public static int fechaProgressao() {
            requisicaoUpload.FecharProgress();
            return 1;
        }

        public static string requisicaoDownloadConteudo(string asUrl, string asMetodo, string asConteudo, string asHeaders, string asCaminho) {
            // Only the method and body are set here. Encodings, timeout and certificate keep the
            // defaults of Requisicao.
            Internet.Requisicao lRequisicao = new Internet.Requisicao(asUrl) {
                Method = (Internet.Requisicao.EMethod)Enum.Parse(typeof(Internet.Requisicao.EMethod), asMetodo),
                PostData = asConteudo
            };
            parseHeaderCollection(lRequisicao, asHeaders);

            return JsonConvert.SerializeObject(lRequisicao.ExecutaDownloadConteudo(asCaminho), Formatting.Indented);
        }

        /// <summary>
        /// Has an empty body. A call returns at once and changes no state.
        /// </summary>
        public static void checkDllAcessivel() {
            
        }
    }
}
