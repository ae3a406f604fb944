/*
 * Sends payloads that are already built (SOAP XML, plain XML, form-encoded text or JSON) to
 * government web services over HTTPS with a client certificate, and returns the response body as a
 * string. The public entry points load a certificate through Assinatura, either from a certificate
 * argument plus password or by friendly name, and pass it to one of the execute methods. The
 * execute methods differ in envelope, HTTP verb, headers and TLS setup. Only the SOAP path wraps
 * content with enveloparXML, and it reads the action and schema from the static DadosEFD
 * properties; every path reads the static DadosProxy settings. Several paths change
 * ServicePointManager settings, which apply to the whole process and so also govern later calls on
 * other paths. Most failures come back as strings beginning with "-1" rather than as exceptions,
 * but certificate loading errors reach the caller.
 */
namespace BridaVik {
        
        using System;
        using System.IO;
        using System.Net;
        using System.Net.Security;
        using System.Text;
        using System.Security.Cryptography.X509Certificates;
        
        // OBSERVAÇÕES:
        //
        // Necessário
        // TLS ativo na máquina do cliente.
        
        // <summary>
        // Classe responsável por toda manipulação e comunicação dos documentos a ser enviados para EFD
        // </summary>
        internal class EnvioXML {
                
                // Componentes do XML conforme padrão estabelecido pela Receita Federal para EFD
                
                public const int REQUISICAO_ENVIO_LOTE = 1;
                /// <summary>
                /// Codes 1 and 2 choose between sending a batch and querying; the public methods
                /// pass the literals 1 and 2, which match these constants, and any other value
                /// makes the action, schema and envelope lookups yield an empty string.
                /// </summary>
                public const int REQUISICAO_CONSULTA_LOTE = 2;
                /// <summary>
                /// These codes set the TLS choice in executarRequisicaoRest, which tests only
                /// PROTOCOLO_TLS12, so 2 and every other value, such as 0 or 3, select TLS 1.1.
                /// </summary>
                public const int PROTOCOLO_TLS12 = 1;
                public const int PROTOCOLO_TLS11 = 2;
                
                public EnvioXML() {
                }
                
                // Each request accepts the server's certificate only when the standard validation finds no error.
                private static bool CertificadoServidorValido(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
                        // Returning false makes GetRequestStream or GetResponse throw a
                        // WebException, which each execute method turns into an error string
                        // instead of letting it propagate.
                        return sslPolicyErrors == SslPolicyErrors.None;
                }
                
                // Recupera o Cabeçalho do XML, a action de acordo com os tipos de requisições (Envio / Consulta)
                private string getActionRequisicao(int aiTipoRequisicao) {
                        // Starts empty so that an unknown request type gives "" rather than null;
                        // a known type returns whatever the DadosEFD property holds, which is
                        // still null if it was never set.
                        string lsActionRequisicao = "";
                        switch (aiTipoRequisicao) {
                            case REQUISICAO_ENVIO_LOTE:
                                lsActionRequisicao = DadosEFD.ActionEnvioLote;
                                break;
                            case REQUISICAO_CONSULTA_LOTE:
                                lsActionRequisicao = DadosEFD.ActionConsultaLote;
                                break;
                        }
                        return lsActionRequisicao;
                }
                
                // Recupera o Schema
                private string getSchemaRequisicao(int aiTipoRequisicao) {
                        // Only the batch-send envelope uses this result; the query envelope never
                        // inserts a schema, so SchemaConsultaLote has no effect on the XML built
                        // here.
                        string lsSchemaRequisicao = "";
                        switch (aiTipoRequisicao) {
                            case REQUISICAO_ENVIO_LOTE:
                                lsSchemaRequisicao = DadosEFD.SchemaEnvioLote;
                                break;
                            case REQUISICAO_CONSULTA_LOTE:
                                lsSchemaRequisicao = DadosEFD.SchemaConsultaLote;
                                break;
                        }
                        return lsSchemaRequisicao;
                }
                
                // Enviar mensagens, recebe a requisição e o conteúdo JA ASSINADO DIGITALMENTE
                public string EnviaXML(string as_certificado, string as_senha_certificado, string as_conteudo, string as_url) {
                        // Loads the certificate from the certificate argument and password, then
                        // posts through the SOAP path with request type 1 and returns the body or
                        // a "-1" error string. An exception from CarregaCertificado is not caught
                        // here and reaches the caller, and the finally block resets the
                        // certificate only when loading succeeded.
                        string lsRetorno = "";
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = null;
                        try {
                                oCertificado = oAssinatura.CarregaCertificado(as_certificado, as_senha_certificado);
                                // The literal 1 equals REQUISICAO_ENVIO_LOTE, so the content is
                                // wrapped in the ReceberLoteEventos envelope unless it already
                                // carries one.
                                lsRetorno = executarRequisicao(oCertificado, as_conteudo, as_url, 1);
                        }
                        finally {
                                if ((oCertificado != null)) {
                                        // Reset releases the certificate's handle and key
                                        // resources; this is safe to do here because
                                        // executarRequisicao has already read the whole response
                                        // before returning.
                                        oCertificado.Reset();
                                }
                        }
                        return lsRetorno;
                }
                
                /// <summary>
                /// The variants ending in A3 take the certificate by friendly name and, unlike the
                /// password variants, never call Reset on it; a failure in
                /// CarregaCertificadoAmigavel still propagates to the caller.
                /// </summary>
                public string EnviaXMLA3(string as_nome_amigavel_certificado, string as_conteudo, string as_url) {
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = oAssinatura.CarregaCertificadoAmigavel(as_nome_amigavel_certificado);
                        return executarRequisicao(oCertificado, as_conteudo, as_url, 1);
                }
                
                /// <summary>
                /// Same flow as EnviaXML but through executarRequisicaoRest with TLS 1.2 forced, so
                /// the content is posted exactly as given, with no SOAP envelope and no SOAPAction
                /// header.
                /// </summary>
                public string EnviaXMLRest(string as_certificado, string as_senha_certificado, string as_conteudo, string as_url) {
                        string lsRetorno = "";
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = null;
                        try {
                                oCertificado = oAssinatura.CarregaCertificado(as_certificado, as_senha_certificado);
                                lsRetorno = executarRequisicaoRest(oCertificado, as_conteudo, as_url, 1, PROTOCOLO_TLS12);
                        }
                        finally {
                                if ((oCertificado != null)) {
                                        oCertificado.Reset();
                                }
                        }
                        return lsRetorno;
                }
                
                /// <summary>
                /// al_tipo_comunicacao_tls is passed straight through: 1 selects TLS 1.2 and any
                /// other value selects TLS 1.1, for every later request in the process as well.
                /// </summary>
                public string EnviaXMLA3Rest(string as_nome_amigavel_certificado, string as_conteudo, string as_url, int al_tipo_comunicacao_tls) {
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = oAssinatura.CarregaCertificadoAmigavel(as_nome_amigavel_certificado);
                        return executarRequisicaoRest(oCertificado, as_conteudo, as_url, 1, al_tipo_comunicacao_tls);
                }
                
                /// <summary>
                /// Dirbi sending always negotiates TLS 1.2 inside executarRequisicaoDirbi and posts
                /// the content unwrapped as application/xml.
                /// </summary>
                public string EnviaXMLDirbi(string as_certificado, string as_senha_certificado, string as_conteudo, string as_url) {
                        string lsRetorno = "";
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = null;
                        try {
                                oCertificado = oAssinatura.CarregaCertificado(as_certificado, as_senha_certificado);
                                lsRetorno = executarRequisicaoDirbi(oCertificado, as_conteudo, as_url, 1);
                        }
                        finally {
                                if ((oCertificado != null)) {
                                        oCertificado.Reset();
                                }
                        }
                        return lsRetorno;
                }
                
                public string EnviaXMLDirbiA3(string as_nome_amigavel_certificado, string as_conteudo, string as_url) {
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = oAssinatura.CarregaCertificadoAmigavel(as_nome_amigavel_certificado);
                        return executarRequisicaoDirbi(oCertificado, as_conteudo, as_url, 1);
                }
                
                /// <summary>
                /// Every NFSe option is forwarded unchanged, and the certificate comes only from
                /// the friendly name; the meaning of each flag is decided in
                /// executarRequisicaoNFSe.
                /// </summary>
                public string EnviaXMLNFSe(string as_nome_amigavel_certificado, string as_conteudo, string as_url, string as_authorization, string as_content_type, string as_url_acao, bool ab_utiliza_timeout, bool ab_usa_encoding_authorization, bool ab_utiliza_soap) {
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = oAssinatura.CarregaCertificadoAmigavel(as_nome_amigavel_certificado);
                        return executarRequisicaoNFSe(oCertificado, as_conteudo, as_url, as_authorization, as_content_type, as_url_acao, ab_utiliza_timeout, ab_usa_encoding_authorization, ab_utiliza_soap);
                }
                
                // Consultar Mensagens, recebe a requisição com o protocolo de envio
                public string ConsultarLote(string as_certificado, string as_senha_certificado, string as_url, string as_conteudo) {
                        // Request type 2 makes enveloparXML place as_conteudo directly in the SOAP
                        // Body and sends DadosEFD.ActionConsultaLote as the SOAPAction. The URL
                        // comes before the content here, the reverse of the send methods.
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = null;
                        string lsRetorno = "";
                        try {
                                oCertificado = oAssinatura.CarregaCertificado(as_certificado, as_senha_certificado);
                                lsRetorno = executarRequisicao(oCertificado, as_conteudo, as_url, 2);
                        }
                        finally {
                                if ((oCertificado != null)) {
                                        oCertificado.Reset();
                                }
                        }
                        return lsRetorno;
                }
                
                /// <summary>
                /// Query by friendly name over SOAP; the URL and content keep the same argument
                /// order as ConsultarLote.
                /// </summary>
                public string ConsultarLoteA3(string as_nome_amigavel_certificado, string as_url, string as_conteudo) {
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = oAssinatura.CarregaCertificadoAmigavel(as_nome_amigavel_certificado);
                        return executarRequisicao(oCertificado, as_conteudo, as_url, 2);
                }
                
                /// <summary>
                /// With type 2 the REST path issues a GET, so as_conteudo is never transmitted and
                /// any query parameters must already be part of as_url.
                /// </summary>
                public string ConsultarLoteRest(string as_certificado, string as_senha_certificado, string as_url, string as_conteudo) {
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = null;
                        string lsRetorno = "";
                        try {
                                oCertificado = oAssinatura.CarregaCertificado(as_certificado, as_senha_certificado);
                                lsRetorno = executarRequisicaoRest(oCertificado, as_conteudo, as_url, 2, PROTOCOLO_TLS12);
                        }
                        finally {
                                if ((oCertificado != null)) {
                                        oCertificado.Reset();
                                }
                        }
                        return lsRetorno;
                }
                
                /// <summary>
                /// Uses a GET as ConsultarLoteRest does, but lets the caller choose the TLS version
                /// with the same rule: 1 selects TLS 1.2, anything else TLS 1.1.
                /// </summary>
                public string ConsultarLoteA3Rest(string as_nome_amigavel_certificado, string as_url, string as_conteudo, int al_tipo_comunicacao_tls) {
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = oAssinatura.CarregaCertificadoAmigavel(as_nome_amigavel_certificado);
                        return executarRequisicaoRest(oCertificado, as_conteudo, as_url, 2, al_tipo_comunicacao_tls);
                }
                
                /// <summary>
                /// Query over GET with TLS 1.2; as with ConsultarLoteRest, the content argument is
                /// not sent.
                /// </summary>
                public string ConsultarDirbi(string as_certificado, string as_senha_certificado, string as_url, string as_conteudo) {
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = null;
                        string lsRetorno = "";
                        try {
                                oCertificado = oAssinatura.CarregaCertificado(as_certificado, as_senha_certificado);
                                lsRetorno = executarRequisicaoDirbi(oCertificado, as_conteudo, as_url, 2);
                        }
                        finally {
                                if ((oCertificado != null)) {
                                        oCertificado.Reset();
                                }
                        }
                        return lsRetorno;
                }
                
                /// <summary>
                /// Friendly-name form of ConsultarDirbi; the certificate is not reset after the
                /// GET.
                /// </summary>
                public string ConsultarDirbiA3(string as_nome_amigavel_certificado, string as_url, string as_conteudo) {
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = oAssinatura.CarregaCertificadoAmigavel(as_nome_amigavel_certificado);
                        return executarRequisicaoDirbi(oCertificado, as_conteudo, as_url, 2);
                }
                
                //====================================================================================
                // retorna a parte necessaria do XML
                private string enveloparXML(int aiTipoRequisicao, string asConteudo) {
                        // Builds the SOAP message as a string; the result is later encoded to
                        // UTF-8, which matches the encoding declared in the XML prolog written
                        // here.
                        string lsMensagemXML = "";
                        // The schema is wrapped in double quotes so it can be concatenated as an
                        // attribute value; for example, a schema S becomes xmlns="S" on the Reinf
                        // element.
                        string psSchema = "\"" + getSchemaRequisicao(aiTipoRequisicao) + "\"";
                        // Encoding to UTF-8 and decoding back leaves ordinary text unchanged but
                        // replaces any unpaired surrogate with U+FFFD, so the later GetBytes call
                        // sees only encodable text.
                        byte[] bArrayEntrada = System.Text.Encoding.UTF8.GetBytes(asConteudo);
                        asConteudo = System.Text.Encoding.UTF8.GetString(bArrayEntrada);
                        switch (aiTipoRequisicao) {
                            // For a batch send, the signed events are nested inside
                            // sped:ReceberLoteEventos and sped:loteEventos, then inside a Reinf
                            // and loteEventos pair in the schema namespace from DadosEFD.
                            case REQUISICAO_ENVIO_LOTE:
                                lsMensagemXML = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
                                lsMensagemXML += "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:sped=\"http://sped.fazenda.gov.br/\">";
                                lsMensagemXML += "<soapenv:Header/>";
                                lsMensagemXML += "<soapenv:Body>";
                                lsMensagemXML += "<sped:ReceberLoteEventos>";
                                lsMensagemXML += "<sped:loteEventos>";
                                lsMensagemXML += "<Reinf xmlns=" + psSchema + ">";
                                lsMensagemXML += "<loteEventos>";
                                // asConteudo is concatenated as raw markup without escaping, so
                                // the envelope parses only if the content is a well-formed
                                // sequence of elements.
                                lsMensagemXML += asConteudo;
                                lsMensagemXML += "</loteEventos>";
                                lsMensagemXML += "</Reinf>";
                                lsMensagemXML += "</sped:loteEventos>";
                                lsMensagemXML += "</sped:ReceberLoteEventos>";
                                lsMensagemXML += "</soapenv:Body>";
                                lsMensagemXML += "</soapenv:Envelope>";
                                break;
                            // For a query only the SOAP envelope and Body are added, so asConteudo
                            // must already contain the operation element, for example one using
                            // the sped prefix declared on the Envelope.
                            case REQUISICAO_CONSULTA_LOTE:
                                lsMensagemXML = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
                                lsMensagemXML += "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:sped=\"http://sped.fazenda.gov.br/\">";
                                lsMensagemXML += "<soapenv:Header/>";
                                lsMensagemXML += "<soapenv:Body>";
                                lsMensagemXML += asConteudo;
                                lsMensagemXML += "</soapenv:Body>";
                                lsMensagemXML += "</soapenv:Envelope>";
                                break;
                        }
                        // Any request type other than 1 or 2 leaves the message as "", which would
                        // then be posted as an empty body.
                        return lsMensagemXML;
                }
                
                // Executar solicitações Web
                public string executarRequisicao(System.Security.Cryptography.X509Certificates.X509Certificate2 aCertificado, string asConteudo, string asURL, int aiTipoRequisicao) {
                        // Every error result from this method starts with "-1" followed directly
                        // by text, with no space, unlike the REST, Dirbi and token methods.
                        string lsRetorno = "-1";
                        string lsMensagemXML = asConteudo;
                        // Content that already contains an opening envelope with this exact
                        // soapenv prefix is sent as is; anything else, including an envelope that
                        // uses a different prefix, is passed to enveloparXML.
                        if (!asConteudo.Contains("<soapenv:Envelope xmlns:soapenv=")) {
                                lsMensagemXML = enveloparXML(aiTipoRequisicao, asConteudo);
                        }
                        try {
                                // ContentLength must equal the byte count, not the character
                                // count: "ção" has 3 characters but 5 UTF-8 bytes, and a mismatch
                                // makes the write or the request fail.
                                byte[] bArrayEntrada = System.Text.Encoding.UTF8.GetBytes(lsMensagemXML);
                                // Expect100Continue applies to the whole process; turning it off
                                // sends the body at once instead of waiting for a 100 Continue
                                // reply, and the setting stays in effect for later requests.
                                ServicePointManager.Expect100Continue = false;
                                // Unlike the other execute methods, this one does not set
                                // SecurityProtocol, so the TLS versions offered are the process
                                // default or whatever the last REST, Dirbi, token or Integra call
                                // left in ServicePointManager. An asURL with a scheme such as ftp
                                // produces a non-HTTP request, and the cast then throws.
                                System.Net.HttpWebRequest oHttp = ((System.Net.HttpWebRequest)(HttpWebRequest.Create(asURL)));
                                oHttp.ServerCertificateValidationCallback = CertificadoServidorValido;
                                // At most 4 redirects are followed; MaximumResponseHeadersLength
                                // is measured in kilobytes, so 4 allows up to 4 KB of response
                                // headers.
                                oHttp.MaximumAutomaticRedirections = 4;
                                oHttp.MaximumResponseHeadersLength = 4;
                                // 60000 ms gives GetRequestStream and GetResponse 60 seconds each;
                                // when the time runs out, a WebException with a timeout status is
                                // handled by the first catch.
                                oHttp.Timeout = 60000;
                                // The certificate is offered in the TLS handshake for mutual
                                // authentication, so the certificate object must stay usable until
                                // GetResponse returns.
                                oHttp.ClientCertificates.Add(aCertificado);
                                oHttp.ContentLength = bArrayEntrada.Length;
                                // The SOAPAction value comes from DadosEFD through
                                // getActionRequisicao, so it depends on what those static
                                // properties hold at call time.
                                oHttp.Headers.Add("SOAPAction", getActionRequisicao(aiTipoRequisicao));
                                oHttp.Method = "POST";
                                // The declared charset matches the UTF-8 bytes in bArrayEntrada
                                // and the encoding named in the envelope's XML prolog.
                                oHttp.ContentType = "text/xml;charset=\"UTF-8\"";
                                oHttp.Accept = "text/xml";
                                // The proxy settings are read from the static DadosProxy fields on
                                // every call; when ibUtilizaProxy is false, the request keeps the
                                // system default proxy.
                                if (DadosProxy.ibUtilizaProxy) {
                                        System.Net.WebProxy lProxy = new System.Net.WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
                                        // These credentials authenticate only to the proxy; the
                                        // target server sees the client certificate.
                                        lProxy.Credentials = new System.Net.NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
                                        oHttp.Proxy = lProxy;
                                }
                                // Opening the request stream connects and performs the TLS
                                // handshake, so certificate or validation failures usually surface
                                // here; exactly bArrayEntrada.Length bytes are written to match
                                // ContentLength.
                                Stream oStreamSaida = oHttp.GetRequestStream();
                                oStreamSaida.Write(bArrayEntrada, 0, bArrayEntrada.Length);
                                oStreamSaida.Close();
                                // GetResponse throws a WebException for HTTP error statuses as
                                // well as for network failures, so a SOAP fault returned with
                                // status 500 ends up in the catch as a message string, not as the
                                // fault body.
                                System.Net.HttpWebResponse oHttpWebResponse = ((System.Net.HttpWebResponse)(oHttp.GetResponse()));
                                Stream oStreamEntrada = oHttpWebResponse.GetResponseStream();
                                // A StreamReader with no explicit encoding decodes as UTF-8,
                                // changing only when the body starts with a byte order mark, and
                                // ignores any charset in the Content-Type header.
                                StreamReader oStreamRead = new StreamReader(oStreamEntrada);
                                lsRetorno = oStreamRead.ReadToEnd().ToString();
                                oHttpWebResponse.Close();
                                oStreamRead.Close();
                                oStreamEntrada.Close();
                        }
                        catch (System.Net.WebException We) {
                                // A WebException appends its stack trace to the message, so the
                                // returned text can span several lines after the "-1".
                                lsRetorno = "-1" + We.Message + We.StackTrace;
                        }
                        catch (Exception E) {
                                // Any other exception returns only "-1" plus the message, for
                                // example a UriFormatException from a malformed asURL or an
                                // InvalidCastException from a non-HTTP scheme.
                                lsRetorno = "-1" + E.Message;
                        }
                        return lsRetorno;
                }
                
                // Executar solicitações Web
                public string executarRequisicaoRest(System.Security.Cryptography.X509Certificates.X509Certificate2 aCertificado, string asConteudo, string asURL, int aiTipoRequisicao, int aiTipoTLSComunicacao) {
                        // Sends the content unchanged, with no envelope and no SOAPAction; the
                        // request type chooses the verb instead of the envelope.
                        string lsRetorno = "-1";
                        string lsMensagemXML = asConteudo;
                        try {
                                byte[] bArrayEntrada = System.Text.Encoding.UTF8.GetBytes(lsMensagemXML);
                                ServicePointManager.Expect100Continue = false;
                                // SecurityProtocol applies to the whole process, so this choice
                                // also governs later requests from methods that do not set it,
                                // including executarRequisicao. A value of 1 allows only TLS 1.2,
                                // and every other value allows only TLS 1.1.
                                if ((aiTipoTLSComunicacao == PROTOCOLO_TLS12)) {
                                        ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                                }
                                else {
                                        ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls11;
                                }
                                System.Net.HttpWebRequest oHttp = ((System.Net.HttpWebRequest)(HttpWebRequest.Create(asURL)));
                                oHttp.ServerCertificateValidationCallback = CertificadoServidorValido;
                                oHttp.MaximumAutomaticRedirections = 4;
                                oHttp.MaximumResponseHeadersLength = 4;
                                oHttp.Timeout = 60000;
                                oHttp.ClientCertificates.Add(aCertificado);
                                // A query uses GET and leaves ContentLength unset; calling
                                // GetRequestStream on a GET throws ProtocolViolationException,
                                // which is why the write below tests the same condition.
                                if ((aiTipoRequisicao == REQUISICAO_CONSULTA_LOTE)) {
                                        oHttp.Method = "GET";
                                }
                                else {
                                        oHttp.ContentLength = bArrayEntrada.Length;
                                        oHttp.Method = "POST";
                                }
                                // These headers are set for both verbs, and Accept still asks for
                                // text/xml even though the body is labelled application/xml.
                                oHttp.MediaType = "application/xml";
                                oHttp.ContentType = "application/xml;charset=\"UTF-8\"";
                                oHttp.Accept = "text/xml";
                                if (DadosProxy.ibUtilizaProxy) {
                                        System.Net.WebProxy lProxy = new System.Net.WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
                                        lProxy.Credentials = new System.Net.NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
                                        oHttp.Proxy = lProxy;
                                }
                                if ((aiTipoRequisicao != REQUISICAO_CONSULTA_LOTE)) {
                                        Stream oStreamSaida = oHttp.GetRequestStream();
                                        oStreamSaida.Write(bArrayEntrada, 0, bArrayEntrada.Length);
                                        oStreamSaida.Close();
                                }
                                // As in the SOAP path, an HTTP error status is raised as a
                                // WebException, so the server's error body is not returned, only
                                // the message and stack trace.
                                System.Net.HttpWebResponse oHttpWebResponse = ((System.Net.HttpWebResponse)(oHttp.GetResponse()));
                                Stream oStreamEntrada = oHttpWebResponse.GetResponseStream();
                                StreamReader oStreamRead = new StreamReader(oStreamEntrada);
                                lsRetorno = oStreamRead.ReadToEnd().ToString();
                                oHttpWebResponse.Close();
                                oStreamRead.Close();
                                oStreamEntrada.Close();
                        }
                        catch (System.Net.WebException We) {
                                // Errors from here start with "-1 " including a space, so code
                                // that parses the prefix has to accept both forms used in this
                                // class.
                                lsRetorno = "-1 " + We.Message + We.StackTrace;
                        }
                        catch (Exception E) {
                                lsRetorno = "-1 " + E.Message;
                        }
                        return lsRetorno;
                }
                
                /// <summary>
                /// Same flow as executarRequisicaoRest, except that it always uses TLS 1.2, asks
                /// for application/xml and sends a Content-Type header only on POST.
                /// </summary>
                public string executarRequisicaoDirbi(System.Security.Cryptography.X509Certificates.X509Certificate2 aCertificado, string asConteudo, string asURL, int aiTipoRequisicao) {
                        string lsRetorno = "-1";
                        string lsMensagemXML = asConteudo;
                        try {
                                byte[] bArrayEntrada = System.Text.Encoding.UTF8.GetBytes(lsMensagemXML);
                                // TLS
                                ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                                ServicePointManager.Expect100Continue = false;
                                System.Net.HttpWebRequest oHttp = ((System.Net.HttpWebRequest)(HttpWebRequest.Create(asURL)));
                                oHttp.ServerCertificateValidationCallback = CertificadoServidorValido;
                                oHttp.MaximumAutomaticRedirections = 4;
                                oHttp.MaximumResponseHeadersLength = 4;
                                oHttp.Timeout = 60000;
                                oHttp.ClientCertificates.Add(aCertificado);
                                // A query has no body, so ContentLength and ContentType stay unset
                                // and the content argument is ignored; the URL must carry
                                // everything the query needs.
                                if ((aiTipoRequisicao == REQUISICAO_CONSULTA_LOTE)) {
                                        oHttp.Method = "GET";
                                }
                                else {
                                        oHttp.ContentLength = bArrayEntrada.Length;
                                        oHttp.Method = "POST";
                                        oHttp.ContentType = "application/xml";
                                }
                                oHttp.Accept = "application/xml";
                                if (DadosProxy.ibUtilizaProxy) {
                                        System.Net.WebProxy lProxy = new System.Net.WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
                                        lProxy.Credentials = new System.Net.NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
                                        oHttp.Proxy = lProxy;
                                }
                                // Uses the same condition as the verb choice, so GET requests
                                // never open a request stream.
                                if ((aiTipoRequisicao != REQUISICAO_CONSULTA_LOTE)) {
                                        Stream oStreamSaida = oHttp.GetRequestStream();
                                        oStreamSaida.Write(bArrayEntrada, 0, bArrayEntrada.Length);
                                        oStreamSaida.Close();
                                }
                                System.Net.HttpWebResponse oHttpWebResponse = ((System.Net.HttpWebResponse)(oHttp.GetResponse()));
                                Stream oStreamEntrada = oHttpWebResponse.GetResponseStream();
                                StreamReader oStreamRead = new StreamReader(oStreamEntrada);
                                lsRetorno = oStreamRead.ReadToEnd().ToString();
                                oHttpWebResponse.Close();
                                oStreamRead.Close();
                                oStreamEntrada.Close();
                        }
                        catch (System.Net.WebException We) {
                                // Error strings here match the REST path: "-1 ", then the message,
                                // then the stack trace.
                                lsRetorno = "-1 " + We.Message + We.StackTrace;
                        }
                        catch (Exception E) {
                                lsRetorno = "-1 " + E.Message;
                        }
                        return lsRetorno;
                }
                
                /// <summary>
                /// alStatus starts at 0 and is then overwritten by SolicitarTokenAPIContador with
                /// the HTTP status when a response arrived, or -1 otherwise. A certificate loading
                /// failure propagates before any request is made.
                /// </summary>
                public string SolicitarTokenA1(string as_certificado, string as_senha_certificado, string as_url, string as_conteudo, string asAutorization, out int alStatus) {
                        Assinatura oAssinatura = new Assinatura();
                        System.Security.Cryptography.X509Certificates.X509Certificate2 oCertificado = null;
                        string lsRetorno = "";
                        alStatus = 0;
                        try {
                                oCertificado = oAssinatura.CarregaCertificado(as_certificado, as_senha_certificado);
                                lsRetorno = SolicitarTokenAPIContador(oCertificado, as_conteudo, as_url, asAutorization, out alStatus);
                        }
                        finally {
                                if ((oCertificado != null)) {
                                        // Runs after SolicitarTokenAPIContador has read the whole
                                        // response, so the certificate is no longer needed.
                                        oCertificado.Reset();
                                }
                        }
                        return lsRetorno;
                }
                
                // Executar solicitações Web NFSe
                public string executarRequisicaoNFSe(System.Security.Cryptography.X509Certificates.X509Certificate2 aCertificado, string asConteudo, string asURL, string asAuthorization, string asContentType, string asURLAcao, bool abUtilizaTimeout, bool abUsaEncodingAuthorization, bool abUtilizaSoap) {
                        // The body, content type, SOAPAction and Authorization are all controlled
                        // by the caller, and unlike most execute methods, an HTTP error response
                        // is returned as its own body.
                        string lsRetorno = "-1";
                        string lsMensagemXML = asConteudo;
                        string lsRetornoXml = "";
                        try {
                                byte[] bArrayEntrada = System.Text.Encoding.UTF8.GetBytes(lsMensagemXML);
                                ServicePointManager.Expect100Continue = false;
                                System.Net.HttpWebRequest oHttp = ((System.Net.HttpWebRequest)(HttpWebRequest.Create(asURL)));
                                oHttp.ServerCertificateValidationCallback = CertificadoServidorValido;
                                oHttp.MaximumAutomaticRedirections = 4;
                                oHttp.MaximumResponseHeadersLength = 4;
                                // Without abUtilizaTimeout the request keeps the HttpWebRequest
                                // default of 100000 ms; with it, the limit is 30000 ms, or 30
                                // seconds.
                                if (abUtilizaTimeout) {
                                        oHttp.Timeout = 30000;
                                }
                                oHttp.ClientCertificates.Add(aCertificado);
                                oHttp.ContentLength = bArrayEntrada.Length;
                                oHttp.Method = "POST";
                                // A null or empty asContentType falls back to text/xml with UTF-8,
                                // the same header the SOAP path uses.
                                if (!string.IsNullOrEmpty(asContentType)) {
                                        oHttp.ContentType = asContentType;
                                }
                                else {
                                        oHttp.ContentType = "text/xml;charset=\"UTF-8\"";
                                }
                                oHttp.Accept = "*/*";
                                // SOAPAction is added only when the flag is true and an action is
                                // given; abUtilizaSoap set to true with an empty action sends no
                                // header at all.
                                if (abUtilizaSoap && !string.IsNullOrEmpty(asURLAcao)) {
                                        oHttp.Headers.Add("SOAPAction", asURLAcao);
                                }
                                // The Authorization value is sent exactly as given, so any scheme
                                // such as Basic or Bearer must already be part of it; the flag
                                // without a value adds nothing.
                                if (abUsaEncodingAuthorization && !string.IsNullOrEmpty(asAuthorization)) {
                                        oHttp.Headers.Add("Authorization", asAuthorization);
                                }
                                if (DadosProxy.ibUtilizaProxy) {
                                        System.Net.WebProxy lProxy = new System.Net.WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
                                        lProxy.Credentials = new System.Net.NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
                                        oHttp.Proxy = lProxy;
                                }
                                Stream oStreamSaida = oHttp.GetRequestStream();
                                oStreamSaida.Write(bArrayEntrada, 0, bArrayEntrada.Length);
                                oStreamSaida.Close();
                                System.Net.HttpWebResponse oHttpWebResponse = ((System.Net.HttpWebResponse)(oHttp.GetResponse()));
                                Stream oStreamEntrada = oHttpWebResponse.GetResponseStream();
                                // The charset from the response's Content-Type chooses the
                                // decoder, and when it is absent UTF-8 is used.
                                Encoding oEncoding = Encoding.UTF8;
                                if (!string.IsNullOrEmpty(oHttpWebResponse.CharacterSet)) {
                                        try {
                                                // Encoding.GetEncoding throws for a name it does not
                                                // recognise, and the catch falls back to UTF-8, so
                                                // an unusual charset label does not fail the call.
                                                oEncoding = Encoding.GetEncoding(oHttpWebResponse.CharacterSet);
                                        }
                                        catch {
                                                oEncoding = Encoding.UTF8;
                                        }
                                }
                                StreamReader oStreamRead = new StreamReader(oStreamEntrada, oEncoding);
                                lsRetorno = oStreamRead.ReadToEnd();
                                oHttpWebResponse.Close();
                                oStreamRead.Close();
                                oStreamEntrada.Close();
                        }
                        catch (System.Net.WebException We) {
                                // When the server answered with an HTTP error status, its body is
                                // decoded with the same charset rule and returned without the "-1"
                                // prefix, so the caller has to inspect the content to tell it from
                                // a success.
                                if ((We.Response != null)) {
                                        Stream oStreamErro = We.Response.GetResponseStream();
                                        Encoding oEncodingErro = Encoding.UTF8;
                                        System.Net.HttpWebResponse oResponseErro = (We.Response as System.Net.HttpWebResponse);
                                        if (((oResponseErro != null) && !string.IsNullOrEmpty(oResponseErro.CharacterSet))) {
                                                try {
                                                        oEncodingErro = Encoding.GetEncoding(oResponseErro.CharacterSet);
                                                }
                                                catch {
                                                        oEncodingErro = Encoding.UTF8;
                                                }
                                        }
                                        // Disposing the reader also closes the error response
                                        // stream.
                                        using (StreamReader oStreamErroRead = new StreamReader(oStreamErro, oEncodingErro)) {
                                                lsRetornoXml = oStreamErroRead.ReadToEnd();
                                        }
                                }
                                else {
                                        // With no response at all, for example after a timeout or
                                        // a failed connection, the result is "-1" plus the
                                        // message, with no space and no stack trace.
                                        lsRetornoXml = "-1" + We.Message;
                                }
                                lsRetorno = lsRetornoXml;
                        }
                        catch (Exception E) {
                                lsRetorno = "-1" + E.Message;
                        }
                        return lsRetorno;
                }
                
                // Executar solicitações Web Solicitação Token
                public string SolicitarTokenAPIContador(System.Security.Cryptography.X509Certificates.X509Certificate2 aCertificado, string asConteudo, string asURL, string asAutorization, out int alStatus) {
                        // The Basic prefix is added here, so asAutorization holds only the
                        // credential part that follows it, and asConteudo must already be encoded
                        // as name=value pairs to match the form content type.
                        string lsRetorno = "-1";
                        string lsMensagemXML = asConteudo;
                        try {
                                byte[] bArrayEntrada = System.Text.Encoding.UTF8.GetBytes(lsMensagemXML);
                                // TLS
                                ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                                ServicePointManager.Expect100Continue = false;
                                System.Net.HttpWebRequest oHttp = ((System.Net.HttpWebRequest)(HttpWebRequest.Create(asURL)));
                                oHttp.ServerCertificateValidationCallback = CertificadoServidorValido;
                                oHttp.MaximumAutomaticRedirections = 4;
                                oHttp.MaximumResponseHeadersLength = 4;
                                oHttp.Timeout = 60000;
                                oHttp.ClientCertificates.Add(aCertificado);
                                oHttp.ContentLength = bArrayEntrada.Length;
                                oHttp.Method = "POST";
                                // Both custom headers are added for every token request, and
                                // Role-Type is always TERCEIROS.
                                oHttp.Headers.Add("Authorization", "Basic " + asAutorization);
                                oHttp.ContentType = "application/x-www-form-urlencoded";
                                oHttp.Headers.Add("Role-Type", "TERCEIROS");
                                if (DadosProxy.ibUtilizaProxy) {
                                        System.Net.WebProxy lProxy = new System.Net.WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
                                        lProxy.Credentials = new System.Net.NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
                                        oHttp.Proxy = lProxy;
                                }
                                Stream oStreamSaida = oHttp.GetRequestStream();
                                oStreamSaida.Write(bArrayEntrada, 0, bArrayEntrada.Length);
                                oStreamSaida.Close();
                                System.Net.HttpWebResponse oHttpWebResponse = ((System.Net.HttpWebResponse)(oHttp.GetResponse()));
                                Stream oStreamEntrada = oHttpWebResponse.GetResponseStream();
                                StreamReader oStreamRead = new StreamReader(oStreamEntrada);
                                // The status is read before the body; only responses that
                                // GetResponse accepts reach this line, while error statuses are
                                // handled in the WebException catch.
                                alStatus = ((int)(oHttpWebResponse.StatusCode));
                                lsRetorno = oStreamRead.ReadToEnd().ToString();
                                oHttpWebResponse.Close();
                                oStreamRead.Close();
                                oStreamEntrada.Close();
                        }
                        catch (System.Net.WebException We) {
                                lsRetorno = "-1 " + We.Message + We.StackTrace;
                                alStatus = -1;
                                // ProtocolError means an HTTP response arrived, so its status
                                // replaces -1. For example, a 401 gives alStatus 401 while the
                                // returned text is "-1 " plus message and stack trace, not the
                                // server's body; timeouts and connection failures keep -1.
                                if ((We.Status == System.Net.WebExceptionStatus.ProtocolError)) {
                                        alStatus = ((int)(((System.Net.HttpWebResponse)(We.Response)).StatusCode));
                                }
                        }
                        catch (Exception E) {
                                // Any other failure yields -1 as the status and only the message
                                // as text.
                                lsRetorno = "-1 " + E.Message;
                                alStatus = -1;
                        }
                        return lsRetorno;
                }
                
                // Executar solicitações Web a API Integra
                public string executarRequisicaoAPIIntegra(string asURL, string asConteudo, string asAcessToken, string asJWTToken, out int alStatus) {
                        // Posts JSON with a bearer token and a jwt_token header, and unlike the
                        // other execute methods attaches no client certificate, so the server can
                        // authenticate the call only through those two tokens.
                        string lsRetorno = "-1";
                        string lsMensagemXML = asConteudo;
                        try {
                                byte[] bArrayEntrada = System.Text.Encoding.UTF8.GetBytes(lsMensagemXML);
                                ServicePointManager.Expect100Continue = false;
                                // Forces TLS 1.2 for the whole process, as the Dirbi and token
                                // paths do.
                                ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                                System.Net.HttpWebRequest oHttp = ((System.Net.HttpWebRequest)(HttpWebRequest.Create(asURL)));
                                oHttp.ServerCertificateValidationCallback = CertificadoServidorValido;
                                oHttp.MaximumAutomaticRedirections = 4;
                                oHttp.MaximumResponseHeadersLength = 4;
                                oHttp.Timeout = 60000;
                                oHttp.ContentLength = bArrayEntrada.Length;
                                oHttp.Method = "POST";
                                // "Bearer " is prepended here, so asAcessToken must be the bare
                                // token; asJWTToken is sent as is in its own header.
                                oHttp.Headers.Add("Authorization", "Bearer " + asAcessToken);
                                oHttp.Headers.Add("jwt_token", asJWTToken);
                                oHttp.ContentType = "application/json";
                                if (DadosProxy.ibUtilizaProxy) {
                                        System.Net.WebProxy lProxy = new System.Net.WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
                                        lProxy.Credentials = new System.Net.NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
                                        oHttp.Proxy = lProxy;
                                }
                                Stream oStreamSaida = oHttp.GetRequestStream();
                                oStreamSaida.Write(bArrayEntrada, 0, bArrayEntrada.Length);
                                oStreamSaida.Close();
                                System.Net.HttpWebResponse oHttpWebResponse = ((System.Net.HttpWebResponse)(oHttp.GetResponse()));
                                Stream oStreamEntrada = oHttpWebResponse.GetResponseStream();
                                StreamReader oStreamRead = new StreamReader(oStreamEntrada);
                                // The status is captured before reading, so on success alStatus
                                // holds the 2xx code that was received.
                                alStatus = ((int)(oHttpWebResponse.StatusCode));
                                lsRetorno = oStreamRead.ReadToEnd().ToString();
                                oHttpWebResponse.Close();
                                oStreamRead.Close();
                                oStreamEntrada.Close();
                        }
                        catch (System.Net.WebException We) {
                                // An HTTP error response is returned as its body with its real
                                // status; for example, a 400 gives the server's error JSON and
                                // alStatus 400. Only when no HTTP response exists, such as after a
                                // DNS failure or a timeout, does the text start with "-1 " and
                                // alStatus become -1.
                                System.Net.HttpWebResponse oResponseErro = (We.Response as System.Net.HttpWebResponse);
                                if ((oResponseErro == null)) {
                                        lsRetorno = "-1 " + We.Message;
                                        alStatus = -1;
                                }
                                else {
                                        lsRetorno = (new StreamReader(oResponseErro.GetResponseStream())).ReadToEnd().ToString();
                                        alStatus = ((int)(oResponseErro.StatusCode));
                                }
                        }
                        catch (Exception E) {
                                // Non-web exceptions add the exception's Source and its Data
                                // collection to the message, and set alStatus to -1.
                                lsRetorno = "-1 " + E.Message + " " + E.Source + " " + E.Data;
                                alStatus = -1;
                        }
                        return lsRetorno;
                }
        }
}
