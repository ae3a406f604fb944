/*
 * Picks a signing certificate from the current user's personal store and applies a detached PKCS#7
 * signature with a SHA-256 digest to a PDF. AssinarPdf opens the PDF with iText, fills the
 * signature appearance, and converts the Windows certificate into a BouncyCastle key and chain
 * through GetPrivateKey and GetCertificateChain. Each of those exports the certificate as PFX,
 * which needs an exportable private key. AssinarPdfSha256Destacada then reserves the Contents
 * space, hashes the other bytes, signs and closes the stamper. Output goes to a temporary file,
 * which is copied over the original only when nothing threw and the stamper and output stream both
 * closed.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;
using System.Linq;
using System.util;

namespace AssinadorPdf
{
    public class AssinadorDigitalPdf
    {
        /// <summary>
        /// Método para selecionar certificado digital do usuário
        /// </summary>
        /// <returns>Certificado selecionado ou null se cancelado</returns>
        public static X509Certificate2 SelecionarCertificado()
        {
            // The using block disposes the store even when the no-certificate exception below is
            // thrown.
            using (X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);

                // Filtrar certificados: válidos, com chave privada e não expirados
                X509Certificate2Collection certificatesValid = store.Certificates.Find(
                    X509FindType.FindByTimeValid, DateTime.Now, false);

                // Aplicar filtros adicionais
                X509Certificate2Collection certificadosFiltrados = new X509Certificate2Collection();

                // The Find above checks only the validity period, because its last argument is
                // false and so no chain validation is done. Certificates without a private key
                // cannot sign, so they are dropped here.
                foreach (X509Certificate2 cert in certificatesValid)
                {
                    if (cert.HasPrivateKey)
                    {
                        certificadosFiltrados.Add(cert);
                    }
                }

                // Se não encontrou certificados válidos, mostrar todos com chave privada
                if (certificadosFiltrados.Count == 0)
                {
                    // When no certificate that is inside its validity period has a key,
                    // certificates outside it are offered as well, so the user can still see and
                    // choose one.
                    foreach (X509Certificate2 cert in store.Certificates)
                    {
                        if (cert.HasPrivateKey)
                        {
                            certificadosFiltrados.Add(cert);
                        }
                    }

                    // SelecionarCertificado throws here without showing the dialog, so its callers
                    // must catch this, unlike AssinarPdf, which returns messages.
                    if (certificadosFiltrados.Count == 0)
                        throw new Exception("Nenhum certificado digital com chave privada encontrado no sistema.\n\n");
                }

                // Diálogo para escolha do certificado
                X509Certificate2Collection certificadosSelecionados = X509Certificate2UI.SelectFromCollection(
                    certificadosFiltrados, "Selecione o Certificado Digital",
                    "Escolha o certificado digital para assinar o documento PDF:\n\n",
                    X509SelectionFlag.SingleSelection);

                store.Close();

                // Retornar certificado selecionado
                if (certificadosSelecionados.Count > 0)
                {
                    // With SingleSelection the dialog returns at most one certificate, so index 0
                    // is the user's choice.
                    X509Certificate2 certificadoSelecionado = certificadosSelecionados[0];
                    return certificadoSelecionado;
                }

                // A cancelled dialog returns an empty collection, which becomes null here.
                return null;
            }
        }

        /// <summary>
        /// Método para assinar um arquivo PDF digitalmente
        /// </summary>
        /// <param name="caminhoArquivoPdf">Caminho do arquivo PDF a ser assinado</param>
        /// <param name="certificado">Certificado digital para assinatura</param>
        /// <param name="caminhoImagemLogo">Caminho da imagem do logo (opcional)</param>
        /// <returns>Mensagem de sucesso ou erro</returns>
        public static string AssinarPdf(string caminhoArquivoPdf, X509Certificate2 certificado,
                                         string caminhoImagemLogo = null, bool gerarImagemAssinatura = false)
        {
            // Holds the text returned to the caller. Each error branch below replaces it, so a
            // later failure overwrites an earlier message.
            string retorno = "Sucesso";

            if (!File.Exists(caminhoArquivoPdf))
                retorno = "Arquivo PDF não encontrado." + caminhoArquivoPdf;

            if (certificado == null)
                retorno = "Certificado não pode ser nulo.";
            else if (!certificado.HasPrivateKey)
                retorno = "O certificado não possui chave privada.";

            // Criar arquivo temporário para salvar o PDF assinado
            string tempPath = Path.GetTempFileName();

            // GetTempFileName creates an empty file. The signed output is written there so that
            // the original PDF is overwritten only at the very end, and the outer finally deletes
            // the temporary file in every case.
            try
            {
                PdfReader pdfReader = null;
                FileStream outputStream = null;
                PdfStamper stamper = null;
                PdfSignatureAppearance appearance = null;
                // Set once AssinarPdfSha256Destacada has run, because appearance.Close inside it
                // already closes the stamper, and the finally block must then not close it again.
                bool stamperClosedViaSign = false;
                // Set when the stamper or the output stream fails to close. The temporary file may
                // then be incomplete, so the copy over the original is skipped.
                bool falhaAoFechar = false;

                // The '\0' version argument passed to CreateSignature keeps the source file's PDF
                // version.
                try
                {
                    // Abrir PDF original
                    pdfReader = new PdfReader(caminhoArquivoPdf);

                    // Criar stream de saída para arquivo temporário
                    outputStream = new FileStream(tempPath, FileMode.Create, FileAccess.ReadWrite);

                    // Criar PdfStamper para adicionar assinatura
                    stamper = PdfStamper.CreateSignature(pdfReader, outputStream, '\0');

                    // Configurar aparência da assinatura
                    appearance = stamper.SignatureAppearance;
                    // SignDate is read again for the signature dictionary date and for the signed
                    // attributes, so all three carry the same instant.
                    appearance.SignDate = DateTime.Now;

                    // The CN of the certificate, or its full subject when there is no CN, names
                    // the signer in Reason, in the dictionary Name and in the Author and Subject
                    // metadata.
                    var nomeAssinante = ObterNomeDoCertificado(certificado);
                    appearance.Reason = "Assinado digitalmente por " + nomeAssinante;
                    // The name of the signing computer is recorded as the signature location.
                    appearance.Location = Environment.MachineName;

                    // Preencher metadados do PDF assinado
                    try
                    {
                        string contato;
                        // Any failure reading the e-mail name leaves Contact unset instead of
                        // stopping the signature.
                        try { contato = certificado.GetNameInfo(X509NameType.EmailName, false); } catch { contato = null; }
                        if (!string.IsNullOrWhiteSpace(contato))
                            appearance.Contact = contato;
                    }
                    catch { }

                    try
                    {
                        // Existing Info entries are copied so that setting MoreInfo keeps them.
                        // Author and Subject are filled only when blank, while ModDate is always
                        // replaced. Any error in this block is swallowed, and MoreInfo is then
                        // left unset.
                        var currentInfo = pdfReader.Info != null
                            ? new NullValueDictionary<string, string>(pdfReader.Info)
                            : new NullValueDictionary<string, string>();
                        var existingAuthor = currentInfo["Author"] as string;
                        if (string.IsNullOrWhiteSpace(existingAuthor))
                            currentInfo["Author"] = nomeAssinante;
                        var existingSubject = currentInfo["Subject"] as string;
                        if (string.IsNullOrWhiteSpace(existingSubject))
                            currentInfo["Subject"] = "Assinado digitalmente por " + nomeAssinante + " em " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        currentInfo["ModDate"] = new PdfDate(DateTime.Now).ToString();
                        stamper.MoreInfo = currentInfo;
                    }
                    catch { }

                    // Configurar posição da assinatura visível
                    string nomeAssinatura = "Assinatura_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
                    // Pages are numbered from 1, so the page count places the signature field on
                    // the last page.
                    int numeroPaginas = pdfReader.NumberOfPages;

                    // Obter chave privada e cadeia de certificados
                    var privateKey = GetPrivateKey(certificado);
                    // Both helpers throw on failure. Control then passes through the finally below
                    // to the outer catch, so the original PDF is not replaced.
                    var certChain = GetCertificateChain(certificado);

                    // Configurar aparência da assinatura
                    if (gerarImagemAssinatura)
                    {
                        // Without gerarImagemAssinatura the field is still created on the last
                        // page, but with a zero-size rectangle, so nothing is drawn.
                        iTextSharp.text.Rectangle posicaoAssinatura;
                        // A logo widens the box to 300 x 100 points (x from 300 to 600) so that
                        // image and text fit side by side. Without a logo the box is 200 x 100 (x
                        // from 350 to 550). Either way it starts 50 points above the bottom of the
                        // page.
                        if (!string.IsNullOrEmpty(caminhoImagemLogo) && File.Exists(caminhoImagemLogo))
                        {
                            posicaoAssinatura = new iTextSharp.text.Rectangle(300f, 50f, 600f, 150f);
                        }
                        else
                        {
                            posicaoAssinatura = new iTextSharp.text.Rectangle(350f, 50f, 550f, 150f);
                        }
                        appearance.Acro6Layers = true;
                        appearance.SetVisibleSignature(posicaoAssinatura, numeroPaginas, nomeAssinatura);
                        // This call must come after SetVisibleSignature, because
                        // ConfigurarTextoAssinatura reads appearance.Rect to lay out the logo and
                        // text.
                        ConfigurarTextoAssinatura(appearance, certificado, caminhoImagemLogo);
                    }
                    else
                    {
                        // Assinatura invisível: rect zero
                        appearance.SetVisibleSignature(new Rectangle(0, 0, 0, 0), numeroPaginas, nomeAssinatura);
                    }

                    // Usar método manual com SHA256
                    if (privateKey != null && certChain != null)
                    {
                        AssinarPdfSha256Destacada(appearance, privateKey, certChain, nomeAssinante);
                        stamperClosedViaSign = true;
                    }
                }
                finally
                {
                    // Se a assinatura não fechou o stamper, fechar manualmente
                    if (stamper != null && !stamperClosedViaSign)
                    {
                        // Closing order matters: the stamper writes the rest of the PDF into
                        // outputStream, so the stream is closed after it, and the reader last.
                        try { stamper.Close(); }
                        catch (Exception ex) { retorno = "Erro crítico ao fechar stamper: " + ex.Message; falhaAoFechar = true; }
                    }
                    if (outputStream != null)
                    {
                        try { outputStream.Close(); }
                        catch (Exception ex) { retorno = "Erro crítico ao fechar stream: " + ex.Message; falhaAoFechar = true; }
                    }
                    if (pdfReader != null)
                    {
                        // A failure here does not set falhaAoFechar, so the copy still happens,
                        // although the returned message reports the close error.
                        try { pdfReader.Close(); }
                        catch (Exception ex) { retorno = "Erro crítico ao fechar reader: " + ex.Message; }
                    }
                }

                // Reached only when nothing in the inner try threw. Overwrites the original PDF
                // with the signed temporary file.
                if (!falhaAoFechar)
                    File.Copy(tempPath, caminhoArquivoPdf, true);
            }
            catch (Exception ex)
            {
                // Errors from opening the file, from the helpers, from signing or from the copy
                // are returned as text instead of being rethrown.
                retorno = "Erro ao assinar o PDF: " + ex.Message;
            }
            finally
            {
                // Limpar arquivo temporário
                if (File.Exists(tempPath))
                {
                    // A failed delete is ignored, so a locked temporary file never changes the
                    // returned message.
                    try { File.Delete(tempPath); } catch { }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Configura o texto da assinatura exibido na janela "Assinatura da caixa do Acrobat Reader"
        /// </summary>
        private static void ConfigurarTextoAssinatura(PdfSignatureAppearance appearance, X509Certificate2 certificado, string caminhoImagemLogo = null)
        {
            string nomeUsuario = ObterNomeDoCertificado(certificado);

            // Formato de texto para aparência visual da assinatura (apenas para exibição)
            System.Text.StringBuilder sigspecial = new System.Text.StringBuilder();
            // Three lines of text: a fixed heading, the signer name in upper case, and the current
            // time formatted yyyy-MM-dd HH:mm:ss.
            sigspecial.Append("Assinado digitalmente por\n");
            sigspecial.Append(nomeUsuario.ToUpper() + "\n");
            sigspecial.Append("Data: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            // Layer 2 is drawn by hand only when the logo file exists. Otherwise Layer2Text lets
            // iText lay out the text alone.
            if (!string.IsNullOrEmpty(caminhoImagemLogo) && File.Exists(caminhoImagemLogo))
            {
                try
                {
                    // Layer coordinates are relative to the field, so only the rectangle's width
                    // and height are used. With a logo, AssinarPdf sets them to 300 x 100.
                    var rect = appearance.Rect;
                    var widthRect = rect.Width;
                    var heightRect = rect.Height;

                    // Layer 2: imagem + texto dentro do retângulo do certificado
                    var layer2 = appearance.GetLayer(2);

                    var logo = iTextSharp.text.Image.GetInstance(caminhoImagemLogo);
                    float imgMaxWidth = 80f;
                    float imgMaxHeight = 80f;
                    float imgWidth = logo.Width;
                    float imgHeight = logo.Height;
                    float scaledWidth = imgWidth;
                    float scaledHeight = imgHeight;

                    // An image wider or taller than 80 points is shrunk with its aspect ratio
                    // kept, and a smaller image keeps its size. Example: a 200 x 100 image gives
                    // ratio min(80/200, 80/100) = 0.4, so it is drawn at 80 x 40.
                    if (imgWidth > imgMaxWidth || imgHeight > imgMaxHeight)
                    {
                        float ratio = Math.Min(imgMaxWidth / imgWidth, imgMaxHeight / imgHeight);
                        scaledWidth = imgWidth * ratio;
                        scaledHeight = imgHeight * ratio;
                        logo.ScaleAbsolute(scaledWidth, scaledHeight);
                    }

                    // Imagem à esquerda do retângulo, centralizada verticalmente
                    float imgAbsoluteX = 5f;
                    // Centres the image vertically: a 40-point-high image in a 100-point box gives
                    // y = (100 - 40) / 2 = 30.
                    float imgAbsoluteY = (heightRect - scaledHeight) / 2f;
                    // The arguments form a transformation matrix: scaledWidth and scaledHeight
                    // scale the unit image, with no rotation, and the lower-left corner is placed
                    // at (5, y).
                    layer2.AddImage(logo, scaledWidth, 0, 0, scaledHeight, imgAbsoluteX, imgAbsoluteY);

                    // Texto ao lado da imagem dentro do retângulo
                    float textX = imgAbsoluteX + scaledWidth + 10f;
                    // The text column starts 10 points right of the image and its top sits 20
                    // points below the top of the box. For an 80-wide logo in a 300 x 100 box, the
                    // column runs from x 95 to 295 and from y 5 to 80, with a leading of 10.
                    float textY = heightRect - 20f;
                    var font = FontFactory.GetFont("Helvetica", 10f, iTextSharp.text.Font.NORMAL);
                    var colText = new iTextSharp.text.pdf.ColumnText(layer2);
                    colText.SetSimpleColumn(new Phrase(sigspecial.ToString(), font), textX, 5f, widthRect - 5f, textY, 10, iTextSharp.text.Element.ALIGN_LEFT);
                    colText.Go();
                }
                catch (Exception ex)
                {
                    // The text-only layer is set before rethrowing, but the exception still
                    // reaches the outer catch in AssinarPdf, which stops signing and returns the
                    // error message.
                    appearance.Layer2Text = sigspecial.ToString();
                    throw new Exception("Erro ao carregar imagem do logo: " + ex.Message + ". A assinatura será feita apenas com texto.", ex);
                }
            }
            else
            {
                appearance.Layer2Text = sigspecial.ToString();
            }
        }

        /// <summary>
        /// Exports the certificate and its key as PFX, loads the result into a BouncyCastle PKCS#12
        /// store with an empty password, and returns the key of the first alias that holds a key
        /// entry. This is why InterfaceDLL.GerarAssinatura loads the certificate with the
        /// Exportable flag.
        /// </summary>
        private static Org.BouncyCastle.Crypto.AsymmetricKeyParameter GetPrivateKey(X509Certificate2 certificado)
        {
            try
            {
                byte[] certBytes = certificado.Export(X509ContentType.Pfx);
                var store = new Pkcs12StoreBuilder().Build();
                store.Load(new MemoryStream(certBytes), "".ToCharArray());

                string alias = null;
                foreach (string aliasItem in store.Aliases)
                {
                    if (store.IsKeyEntry(aliasItem))
                    {
                        alias = aliasItem;
                        break;
                    }
                }

                if (alias == null)
                    throw new Exception("O certificado selecionado não possui chave privada válida para assinatura. Verifique se o certificado foi instalado corretamente ou selecione outro certificado.");

                return store.GetKey(alias).Key;
            }
            catch (CryptographicException ex)
            {
                // A failed export, such as one on a non-exportable key, arrives here as a
                // CryptographicException.
                throw new Exception("Erro de criptografia: " + ex.Message, ex);
            }
            catch (Exception ex)
            {
                // Every other error is rewrapped with the same message as the missing-alias
                // exception thrown above, and that missing-alias exception is itself rewrapped
                // here. The original error is kept as InnerException.
                throw new Exception("O certificado selecionado não possui chave privada válida para assinatura. Verifique se o certificado foi instalado corretamente ou selecione outro certificado.", ex);
            }
        }

        /// <summary>
        /// Builds the detached signature by hand, in this order. The signature dictionary is set
        /// first, and PreClose reserves room for Contents. The bytes outside that room are then
        /// hashed, and BouncyCastle objects produce the PKCS#7 data. Finally Close writes that data
        /// into the reserved room, which also closes the stamper.
        /// </summary>
        private static void AssinarPdfSha256Destacada(
            PdfSignatureAppearance appearance,
            AsymmetricKeyParameter privateKey,
            Org.BouncyCastle.X509.X509Certificate[] chain,
            string nomeAssinante)
        {
            // Configurar dicionário de assinatura com SHA256 explícito
            appearance.SetCrypto(null, chain, null, null);

            // With filter Adobe.PPKLite and subfilter adbe.pkcs7.detached, Contents holds a PKCS#7
            // structure that signs the hash of the byte ranges instead of embedding the document.
            var dic = new PdfSignature(PdfName.AdobePpklite, PdfName.AdbePkcs7Detached);
            dic.Date = new PdfDate(appearance.SignDate);
            dic.Name = nomeAssinante;
            if (!string.IsNullOrEmpty(appearance.Reason))
                dic.Reason = appearance.Reason;
            if (!string.IsNullOrEmpty(appearance.Location))
                dic.Location = appearance.Location;
            appearance.CryptoDictionary = dic;

            var exc = new NullValueDictionary<PdfName, int>();
            // Reserves Contents for 15000 bytes written as hex: 15000 * 2 = 30000 hex digits, plus
            // the two angle brackets, gives 30002 characters. This must match the 15000-byte
            // padded array below.
            exc.Add(PdfName.Contents, 15000 * 2 + 2);
            appearance.PreClose(exc);

            // Hash SHA256 dos bytes da assinatura
            byte[] hash;
            using (var sha256 = System.Security.Cryptography.SHA256.Create())
            {
                // RangeStream yields the whole output except the reserved Contents gap, so the
                // hash covers everything the signature protects.
                hash = sha256.ComputeHash(appearance.RangeStream);
            }

            // Criar assinatura PKCS7 destacada
            var signedAt = appearance.SignDate;
            // The arguments pass no CRLs, name SHA256 as the digest, and use false so no RSA data
            // is included.
            var pk7 = new PdfPkcs7(privateKey, chain, null, "SHA256", false);
            // The authenticated attributes carry the document hash and the signing time. The
            // private key signs these attribute bytes, and GetEncodedPkcs7 receives the same hash
            // and time, so the attributes it encodes match the ones that were signed.
            var attributeBytes = PdfPkcs7.GetAuthenticatedAttributeBytes(hash, signedAt, null);

            // Atualiza o PKCS7 com os bytes dos atributos autenticados
            pk7.Update(attributeBytes, 0, attributeBytes.Length);

            // Gera a assinatura destacada
            var signatureBytes = pk7.GetEncodedPkcs7(hash, signedAt);

            // A longer signature could not fit in Contents without shifting byte ranges that have
            // already been hashed.
            if (signatureBytes.Length > 15000)
                throw new Exception("O conteúdo da assinatura excedeu o espaço reservado no documento.");

            // Preenche o contents (hex) com zeros forçando o tamanho fixo
            byte[] paddedSig = new byte[15000];
            // Zero bytes fill the rest of the array, so the hex string is exactly 30000 digits,
            // the size PreClose reserved.
            Array.Copy(signatureBytes, 0, paddedSig, 0, signatureBytes.Length);

            var dic2 = new PdfDictionary();
            dic2.Put(PdfName.Contents, new PdfString(paddedSig).SetHexWriting(true));
            // Writes Contents into the reserved gap and finishes the file, which closes the
            // stamper and its output.
            appearance.Close(dic2);
        }

        /// <summary>
        /// Uses the same PFX round trip as GetPrivateKey to read the certificate chain stored with
        /// the first key entry.
        /// </summary>
        private static Org.BouncyCastle.X509.X509Certificate[] GetCertificateChain(X509Certificate2 certificado)
        {
            try
            {
                byte[] certBytes = certificado.Export(X509ContentType.Pfx);
                var store = new Pkcs12StoreBuilder().Build();
                store.Load(new MemoryStream(certBytes), "".ToCharArray());

                string alias = null;
                foreach (string aliasItem in store.Aliases)
                {
                    if (store.IsKeyEntry(aliasItem))
                    {
                        alias = aliasItem;
                        break;
                    }
                }

                if (alias == null)
                    throw new Exception("Certificado não encontrado no store.");

                var certEntries = store.GetCertificateChain(alias);

                // Se a chain está vazia, usar o certificado atual como fallback
                if (certEntries == null || certEntries.Length == 0)
                {
                    // When no chain is stored, the signer's certificate, parsed from its
                    // DER-encoded RawData, forms a chain of one element.
                    var parser = new X509CertificateParser();
                    var singleCert = parser.ReadCertificate(certificado.RawData);
                    return new[] { singleCert };
                }

                var chain = new System.Collections.Generic.List<Org.BouncyCastle.X509.X509Certificate>();
                foreach (var entry in certEntries)
                    chain.Add(entry.Certificate);

                return chain.ToArray();
            }
            catch (Exception ex)
            {
                // Every error, including the missing-alias exception above, comes back wrapped
                // with this prefix and keeps the original as InnerException.
                throw new Exception("Erro ao obter cadeia de certificados: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the value of the first element of the subject that starts with CN=, splitting on
        /// commas and trimming each part. For example, "CN=ABC, O=XYZ" gives "ABC". A subject with
        /// no CN element is returned whole.
        /// </summary>
        private static string ObterNomeDoCertificado(X509Certificate2 certificado)
        {
            string subject = certificado.Subject;
            string[] partes = subject.Split(',');

            foreach (string parte in partes)
            {
                string trimmedPart = parte.Trim();
                if (trimmedPart.StartsWith("CN="))
                {
                    string nomeCompleto = trimmedPart.Substring(3);
                    return nomeCompleto;
                }
            }

            return certificado.Subject;
        }
    }
}
