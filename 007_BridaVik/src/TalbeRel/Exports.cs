/*
 * Exposes the library as static methods, each of which creates a new BridaVik worker object per
 * call and returns its result unchanged. Settings live in static classes shared by all calls:
 * SetProxy fills DadosProxy, SetDadosEFD fills DadosEFD and SetDadosAssinatura fills
 * DadosAssinatura. The eFD send methods and the lot-query methods fill any empty action or schema
 * with DadosEFD defaults, and the lot-signing method does the same for DadosAssinatura. Because
 * these defaults are written into the shared fields, they persist for later calls until a setter
 * replaces them. A setter must therefore run before the operation it should affect.
 */
using System;
using System.Runtime.InteropServices;

namespace TalbeRel
{
    /// <summary>
    /// Has no instance state; every member is static.
    /// </summary>
    public class Exports
    {

        #region "Assinatura de Arquivos eFD"



        /// <param name="asArquivoCertificado">Local e nome do arquivo do Certificado</param>
        /// <param name="asSenha">Senha do Certificado</param>
        /// <param name="asTag">TAG onde será colocada a assinatura EX: Reinf</param>
        /// <param name="asXml">XML que será assinado</param>
        /// <param name="asDigest">Algoritimo Digest para a assinatura</param>
        /// <param name="asSignature">Algoritimo Signature para a assinatura</param>
        /// <param name="asCanonicalization">Algoritimo Canonicalization para a assinatura</param>
        /// <returns>Retorna uma String com o arquivo Assinado, caso não consiga assinar retornar a mensagem de erro com o início -1.</returns>
        public static string AssinarXml(string asArquivoCertificado, string asSenha, string asTag, string asXml, string asDigest, string asSignature, string asCanonicalization)
        {
            // The algorithms come from the arguments here, not from DadosAssinatura, so
            // SetDadosAssinatura has no effect on this call; failures arrive as text starting with
            // "-1 ".
            BridaVik.Assinatura assinatura = new BridaVik.Assinatura();
            return assinatura.AssinarXml(asArquivoCertificado, asSenha, asTag, asXml, asDigest, asSignature, asCanonicalization);
        }

        

        /// <returns>Retorna o XML Assinado com o certificado CNPJ A3</returns>
        public static string AssinarXmlA3(string asnome_amigavel, string asTag, string asXml, string asDigest, string asSignature, string asCanonicalization)
        {
            // Same contract as AssinarXml, except the certificate is looked up by asnome_amigavel
            // in the current user's store instead of read from a file, so no password is passed.
            BridaVik.Assinatura assinatura = new BridaVik.Assinatura();
            return assinatura.AssinarXmlA3(asnome_amigavel, asTag, asXml, asDigest, asSignature, asCanonicalization);
        }

        #endregion

        #region "DADOS"        

        /// <summary>
        /// SetProxy (Parametros Proxy)
        /// </summary>
        /// <param name="abUtilizaProxy">boleano representando se necessita de proxy na maquina para acessos externos</param>
        /// <param name="asEnderecoProxy">endereco do proxy a ser utilizado</param>
        /// <param name="aiPorta">porta do proxy</param>
        /// <param name="asUsuario">usuario do proxy</param>
        /// <param name="asSenha">senha do proxy</param>
        /// <returns>retorg um 1 caso a execução foi concluida</returns>
        public static int SetProxy(bool abUtilizaProxy, string asEnderecoProxy, int aiPorta, string asUsuario, string asSenha)
        {
            // Only stores the values in DadosProxy, with no validation or connection here; the
            // password stays in a static field until the next call, and the method always returns
            // 1.
            BridaVik.DadosProxy.ibUtilizaProxy = abUtilizaProxy;
            BridaVik.DadosProxy.isEnderecoProxy = asEnderecoProxy;
            BridaVik.DadosProxy.iiPorta = aiPorta;
            BridaVik.DadosProxy.isUsuario = asUsuario;
            BridaVik.DadosProxy.isSenha = asSenha;

            return 1;

        }

        #endregion

        #region "Envio Arquivos eFD"


        public static string EnviaXMLEFD(string asCertificado, string asSenhaCertificado, string asConteudo, string asURL)
        {

            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();

            // Only values that are still empty are filled, so an earlier SetDadosEFD takes
            // precedence; once a default is filled in, it stays in DadosEFD for every later call.
            if (string.IsNullOrEmpty(BridaVik.DadosEFD.ActionEnvioLote))
            {
                BridaVik.DadosEFD.ActionEnvioLote = BridaVik.DadosEFD.ACTION_PADRAO_ENVIO_LOTE;
            }
            if (string.IsNullOrEmpty(BridaVik.DadosEFD.SchemaEnvioLote))
            {
                BridaVik.DadosEFD.SchemaEnvioLote = BridaVik.DadosEFD.SCHEMA_PADRAO_ENVIO_LOTE;
            }
            return envioXML.EnviaXML(asCertificado, asSenhaCertificado, asConteudo, asURL);

        }





        public static string EnviaXMLEFDA3(string as_nome_amigavel_certificado, string asConteudo, string asURL)
        {

            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();

            // Same defaulting as EnviaXMLEFD; the certificate is found by name, so no password is
            // taken.
            if (string.IsNullOrEmpty(BridaVik.DadosEFD.ActionEnvioLote))
            {
                BridaVik.DadosEFD.ActionEnvioLote = BridaVik.DadosEFD.ACTION_PADRAO_ENVIO_LOTE;
            }
            if (string.IsNullOrEmpty(BridaVik.DadosEFD.SchemaEnvioLote))
            {
                BridaVik.DadosEFD.SchemaEnvioLote = BridaVik.DadosEFD.SCHEMA_PADRAO_ENVIO_LOTE;
            }
            return envioXML.EnviaXMLA3(as_nome_amigavel_certificado, asConteudo, asURL);

        }



        public static string EnviaXMLEFDRest(string asCertificado, string asSenhaCertificado, string asConteudo, string asURL)
        {

            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();

            // Same defaulting, then the content goes to EnviaXMLRest instead of EnviaXML.
            if (string.IsNullOrEmpty(BridaVik.DadosEFD.ActionEnvioLote))
            {
                BridaVik.DadosEFD.ActionEnvioLote = BridaVik.DadosEFD.ACTION_PADRAO_ENVIO_LOTE;
            }
            if (string.IsNullOrEmpty(BridaVik.DadosEFD.SchemaEnvioLote))
            {
                BridaVik.DadosEFD.SchemaEnvioLote = BridaVik.DadosEFD.SCHEMA_PADRAO_ENVIO_LOTE;
            }
            return envioXML.EnviaXMLRest(asCertificado, asSenhaCertificado, asConteudo, asURL);

        }



        public static string EnviaXMLEFDA3Rest(string as_nome_amigavel_certificado, string asConteudo, string asURL, int alTipoComunicacaoTLS)
        {

            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();

            // Same defaulting; alTipoComunicacaoTLS is passed unchanged to EnviaXMLA3Rest.
            if (string.IsNullOrEmpty(BridaVik.DadosEFD.ActionEnvioLote))
            {
                BridaVik.DadosEFD.ActionEnvioLote = BridaVik.DadosEFD.ACTION_PADRAO_ENVIO_LOTE;
            }
            if (string.IsNullOrEmpty(BridaVik.DadosEFD.SchemaEnvioLote))
            {
                BridaVik.DadosEFD.SchemaEnvioLote = BridaVik.DadosEFD.SCHEMA_PADRAO_ENVIO_LOTE;
            }
            return envioXML.EnviaXMLA3Rest(as_nome_amigavel_certificado, asConteudo, asURL, alTipoComunicacaoTLS);

        }


        /// <summary>
        /// Utilizado para DIRBI
        /// </summary>
        public static string EnviaXMLDirbi(string asCertificado, string asSenhaCertificado, string asConteudo, string asURL)
        {
            // Unlike the eFD senders, this method does not touch DadosEFD, so no action or schema
            // defaults are filled before the call.
            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();
            return envioXML.EnviaXMLDirbi(asCertificado, asSenhaCertificado, asConteudo, asURL);
        }

        /// <summary>
        /// Utilizado para DIRBI
        /// </summary>
        public static string EnviaXMLDirbiA3(string as_nome_amigavel_certificado, string asConteudo, string asURL)
        {
            // Like EnviaXMLDirbi, no DadosEFD defaults are filled; the certificate is chosen by
            // name.
            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();
            return envioXML.EnviaXMLDirbiA3(as_nome_amigavel_certificado, asConteudo, asURL);
        }




        /// <summary>
        /// Metodo para execução de arquivos de tipo {GERAL}
        /// </summary>
        public static string EnviaXMLNFSe(string as_nome_amigavel_certificado, string asConteudo, string asURL, string asAuthorization, string asContentType, string asURLAcao, bool abUtilizaTimeout, bool abUsaEncodingAuthorization, bool abUtilizaSoap)
        {
            // All nine arguments pass straight through in the same order, and no shared settings
            // are defaulted here.
            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();

            return envioXML.EnviaXMLNFSe(as_nome_amigavel_certificado, asConteudo, asURL, asAuthorization, asContentType, asURLAcao, abUtilizaTimeout, abUsaEncodingAuthorization, abUtilizaSoap);
        }
        #endregion




        #region "Dados eFD"

        /// <summary>
        /// SetDadosEFD
        /// </summary>
        /// <returns>retorna 1 caso a execução tenha sido finalizada()</returns>
        public static int SetDadosEFD(string asActionEnvioLote, string asActionConsultaLote, string asSchemaEnvioLote)
        {
            // All three fields are overwritten, even with null or empty, and the send and query
            // methods later replace those with defaults. Example: SetDadosEFD("x", "", "y") leaves
            // ActionConsultaLote empty, so the next ConsultaLote call stores
            // ACTION_PADRAO_CONSULTA_LOTE in it.
            BridaVik.DadosEFD.ActionEnvioLote = asActionEnvioLote;
            BridaVik.DadosEFD.SchemaEnvioLote = asSchemaEnvioLote;
            BridaVik.DadosEFD.ActionConsultaLote = asActionConsultaLote;
            return 1;

        }


        /// <summary>
        /// SetDadosAssinatura
        /// </summary>
        /// <param name="abSha256">true para SHA256False para SHA1 Padrão</param>
        /// <returns>retorna 1 caso a execução tenha sido finalizada</returns>

        public static int SetDadosAssinatura(string asDigest, string asSignature, string asCanonicalization, [Optional] bool abSha256)
        {

            // [Optional] lets callers leave out abSha256, which then arrives as false.
            // AssinarXMLLote replaces an empty Digest, Signature or Canonicalization with its
            // default, while IsSHA256 is stored as given.
            BridaVik.DadosAssinatura.Digest = asDigest;
            BridaVik.DadosAssinatura.Signature = asSignature;
            BridaVik.DadosAssinatura.Canonicalization = asCanonicalization;
            BridaVik.DadosAssinatura.IsSHA256 = abSha256;
            return 1;


        }
        #endregion


        #region "Assinatura de Lotes XML - Reinf, Simples, Envio Lote"

        /// <summary>
        /// Método utilizado para assinar um Xml de Lote, onde será assinado cada item do lote (cada evento), logo após a assinatura do lote
        /// </summary>
        public static string AssinarXMLLote(string asArquivoCertificado, string asSenha, string asTagPrincipal, string asTagLote, string asTagItems, string asTagIDItem, string asXml)
        {

            // Each empty signature setting is replaced with its DadosAssinatura default before
            // delegating, and the replacement persists. Values set earlier through
            // SetDadosAssinatura are kept. None of the arguments chooses an algorithm.
            if (string.IsNullOrEmpty(BridaVik.DadosAssinatura.Digest))
            {
                BridaVik.DadosAssinatura.Digest = BridaVik.DadosAssinatura.DIGEST_PADRAO;
            }
            if (string.IsNullOrEmpty(BridaVik.DadosAssinatura.Signature))
            {
                BridaVik.DadosAssinatura.Signature = BridaVik.DadosAssinatura.SIGNATURE_PADRAO;
            }
            if (string.IsNullOrEmpty(BridaVik.DadosAssinatura.Canonicalization))
            {
                BridaVik.DadosAssinatura.Canonicalization = BridaVik.DadosAssinatura.CANONICALIZATION_PADRAO;
            }
            BridaVik.AssinaturaLote assinaturaLote = new BridaVik.AssinaturaLote();
            return assinaturaLote.AssinarXMLLote(asArquivoCertificado, asSenha, asTagPrincipal, asTagLote, asTagItems, asTagIDItem, asXml);
        }


        /// <summary>
        /// Método utilizado para consultar um lote da API Reinf
        /// </summary>
        public static string ConsultaLote(string asCertificado, string asSenhaCertificado, string asURL, string asConteudo)
        {
            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();
            // Only ActionConsultaLote is defaulted here; the send settings are left as they are.
            if (string.IsNullOrEmpty(BridaVik.DadosEFD.ActionConsultaLote))
            {
                BridaVik.DadosEFD.ActionConsultaLote = BridaVik.DadosEFD.ACTION_PADRAO_CONSULTA_LOTE;
            }
            // The URL comes before the content here, the reverse of the Envia methods.
            return envioXML.ConsultarLote(asCertificado, asSenhaCertificado, asURL, asConteudo);
        }



        public static string ConsultaLoteA3(string asNomeAmigavelCertificado, string asURL, string asConteudo)
        {
            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();
            // Same as ConsultaLote, except the certificate is found by name instead of by file and
            // password.
            if (string.IsNullOrEmpty(BridaVik.DadosEFD.ActionConsultaLote))
            {
                BridaVik.DadosEFD.ActionConsultaLote = BridaVik.DadosEFD.ACTION_PADRAO_CONSULTA_LOTE;
            }
            return envioXML.ConsultarLoteA3(asNomeAmigavelCertificado, asURL, asConteudo);
        }


        public static string ConsultaLoteRest(string asCertificado, string asSenhaCertificado, string asURL, string asConteudo)
        {
            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();
            if (string.IsNullOrEmpty(BridaVik.DadosEFD.ActionConsultaLote))
            {
                // Same defaulting as ConsultaLote, then the query goes to ConsultarLoteRest.
                BridaVik.DadosEFD.ActionConsultaLote = BridaVik.DadosEFD.ACTION_PADRAO_CONSULTA_LOTE;
            }
            return envioXML.ConsultarLoteRest(asCertificado, asSenhaCertificado, asURL, asConteudo);
        }



        public static string ConsultaLoteA3Rest(string asNomeAmigavelCertificado, string asURL, string asConteudo, int alTipoComunicacaoTLS)
        {
            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();
            if (string.IsNullOrEmpty(BridaVik.DadosEFD.ActionConsultaLote))
            {
                // Same defaulting; alTipoComunicacaoTLS is passed unchanged to
                // ConsultarLoteA3Rest.
                BridaVik.DadosEFD.ActionConsultaLote = BridaVik.DadosEFD.ACTION_PADRAO_CONSULTA_LOTE;
            }
            return envioXML.ConsultarLoteA3Rest(asNomeAmigavelCertificado, asURL, asConteudo, alTipoComunicacaoTLS);
        }



        /// <summary>
        /// Utilizado para DIRBI
        /// </summary>
        public static string ConsultaDirbi(string asCertificado, string asSenhaCertificado, string asURL, string asConteudo)
        {
            // No DadosEFD defaults are filled for DIRBI queries.
            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();
            return envioXML.ConsultarDirbi(asCertificado, asSenhaCertificado, asURL, asConteudo);

        }

        /// <summary>
        /// Utilizado para DIRBI
        /// </summary>
        public static string ConsultaDirbiA3(string asNomeAmigavelCertificado, string asURL, string asConteudo)
        {
            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();
            // As ConsultaDirbi, with the certificate chosen by name and no defaults filled.
            return envioXML.ConsultarDirbiA3(asNomeAmigavelCertificado, asURL, asConteudo);
        }

        public static string SolicitarTokenA1(string asCertificado, string asSenhaCertificado, string asURL, string asConteudo, string asAutorization, out int alStatus)
        {
            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();
            // alStatus is assigned through the callee's out parameter and reaches the caller
            // alongside the returned string.
            return envioXML.SolicitarTokenA1(asCertificado, asSenhaCertificado, asURL, asConteudo, asAutorization, out alStatus);

        }


        /// <param name="asConteudo">conteudo a ser enviado na requisição</param>
        /// <param name="asURL">Endereço da URL</param>
        /// <param name="asAcessToken">Ancora de acesso utilizada</param>
        /// <param name="asJWTToken">Ancora JWT</param>
        public static string executarRequisicaoAPIIntegra(string asURL, string asConteudo, string asAcessToken, string asJWTToken, out int alStatus)
        {
            BridaVik.EnvioXML envioXML = new BridaVik.EnvioXML();
            // The callee's out parameter assigns alStatus again, so the caller sees the callee's
            // value.
            alStatus = 0;
            return envioXML.executarRequisicaoAPIIntegra(asURL, asConteudo, asAcessToken, asJWTToken, out alStatus);
        }


        #endregion

        #region "Assinatura de Arquivos eFD e-Social SoapOasis"



        public static string AssinarXmlSoapOasis(string asnome_amigavel, string asPrefixoEnvelope, string asTag, string asTagAnexo, string asXml)
        {
            BridaVik.AssinaturaOasis assinatura = new BridaVik.AssinaturaOasis();
            // The builder gathers the tag to sign, the attachment tag and the envelope prefix into
            // a DadosAssinaturaOasis; the certificate name is passed separately.
            BridaVik.DadosAssinaturaOasis builder = BridaVik.DadosAssinaturaOasis.Builder.Create()
            .TagXml(asTag)
            .TagAnexo(asTagAnexo)
            .PrefixoEnvelope(asPrefixoEnvelope)
            .Build();
            return assinatura.AssinarXml(asnome_amigavel, asXml, builder);

        }



        public static string AssinarXmlSoapOasisV2(string asnome_amigavel, string asPrefixoEnvelope, string asTag, string asTagAnexo, string asXml)
        {
            BridaVik.AssinaturaOasis assinatura = new BridaVik.AssinaturaOasis();
            // Builds the same settings as AssinarXmlSoapOasis and differs only in calling
            // AssinarXmlV2.
            BridaVik.DadosAssinaturaOasis builder = BridaVik.DadosAssinaturaOasis.Builder.Create()
            .TagXml(asTag)
            .TagAnexo(asTagAnexo)
            .PrefixoEnvelope(asPrefixoEnvelope)
            .Build();
            return assinatura.AssinarXmlV2(asnome_amigavel, asXml, builder);

        }


        #endregion







        public static string AssinarXMLLoteNfse(string asNomeAmigavel, string asTagPrincipal, string asTagLote, string asTagItems, string asTagIDItem, string asXml)
        {
            BridaVik.AssinaturaLote assinatura = new BridaVik.AssinaturaLote();
            // The argument order changes here: asXml goes first and asNomeAmigavel last, matching
            // AssinarXMLLoteNfse's parameter order. Unlike AssinarXMLLote, no DadosAssinatura
            // defaults are filled.
            return assinatura.AssinarXMLLoteNfse(asXml, asTagPrincipal, asTagLote, asTagItems, asTagIDItem, asNomeAmigavel);
        }




    }
}
