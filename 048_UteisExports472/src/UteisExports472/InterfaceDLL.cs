/*
 * Static entry points that each wrap one helper: regex matching, QR code generation from a Base64
 * file, rebuilding the stored list of company deletion tables, starting a process, and signing a
 * PDF with a certificate file. The last three catch exceptions and return them as text, while the
 * regex and QR code methods let exceptions propagate.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Uteis.RegExp;
using UteisExports472.Extensions;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UteisExports472.DependencyInjection;
using UteisExports472.Services;
using UteisExports472.StartProcess;

namespace UteisExports472
{
    public class InterfaceDLL
    {
        public static string ExecutarRegexMatch(string aConteudo, string aPattern)
        {
            var regexExecute = new RegexExecute();
            return regexExecute.ExecutarRegexMatch(aConteudo, aPattern);
        }

        public static string GetLastRegexMatchOrDefault(string aConteudo, string aPattern, string aDefaultValue)
        {
            var match = Regex.Matches(aConteudo, aPattern).Cast<Match>().LastOrDefault();

            // The result reads "index#length#group1". Example: content "a1 b2" with pattern
            // "([a-z])\d" has its last match "b2" at index 3, giving "3#2#b". With no match the
            // result is "-1##" followed by the default value. A match whose pattern has no first
            // capture group gives an empty third part, not the default.
            return $"{(match?.Index ?? -1)}#{match?.Length}#{match?.Groups[1]?.Value ?? aDefaultValue}";
        }

        public static string GerarQRCode(string caminho, int tamanho)
        {
            // The file is read as UTF-16 text holding Base64. The decoded bytes are UTF-16 text
            // again, and that text is encoded into a square QR code of tamanho pixels, returned as
            // Base64 PNG.
            var textoBase64 = File.ReadAllText(caminho, Encoding.Unicode);
            var bytesString = Convert.FromBase64String(textoBase64);
            var texto = Encoding.Unicode.GetString(bytesString);

            return QRCode.BarCodeWriter.WriteBarcodeAsBase64(tamanho, texto, ZXing.BarcodeFormat.QR_CODE);
        }

        public static string SetTabelasExclusao(string server)
        {
            try
            {
                // Each call builds a new container, and with it a new connection, for the given
                // server.
                var container = new Container(server);
                var service = container.GetService<EmpresasService>();
                service.Remove();

                return "Tabelas incluídas com sucesso";
            }
            catch (Exception ex)
            {
                return "Error: " + ex.Message;
            }
        }

        public static string IniciarProcess(string fileName, string workDir, string args)
        {
            try
            {
                ProcessStarter cmd = new ProcessStarter();
                return cmd.Iniciar(fileName, workDir, args);
            }
            catch (Exception ex)
            {
                return "Error: " + ex.Message;
            }
        }

        public static string GerarAssinatura(string caminhoPDF, string caminhoCertificado, string senhaCertificado)
        {
            X509Certificate2 certificado = null;
            try
            {
                // The signer re-exports the certificate as PFX to read its private key, which
                // requires the Exportable flag. The finally block disposes the certificate whether
                // signing succeeds or fails.
                certificado = new X509Certificate2(caminhoCertificado, senhaCertificado, X509KeyStorageFlags.Exportable);
                return AssinadorPdf.AssinadorDigitalPdf.AssinarPdf(caminhoPDF, certificado);
            }
            catch (Exception ex)
            {
                // Unlike the other wrappers, this one returns the full exception text, including
                // the stack trace.
                return ex.ToString();
            }
            finally
            {
                certificado?.Dispose();
            }
        }
    }
}
