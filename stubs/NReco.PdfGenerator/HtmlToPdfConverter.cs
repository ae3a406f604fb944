// Stand-in for NReco.PdfGenerator's HtmlToPdfConverter (the package is not served here). Like the
// real one it hands the HTML to wkhtmltopdf (Debian package "wkhtmltopdf", found on PATH or through
// PdfToolPath) and returns the PDF bytes.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace NReco.PdfGenerator
{
    public class HtmlToPdfConverter
    {
        public string PdfToolPath { get; set; } = "wkhtmltopdf";

        public byte[] GeneratePdf(string htmlContent)
        {
            var start = new ProcessStartInfo(PdfToolPath, "--quiet --encoding utf-8 - -")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            using (var pdf = new MemoryStream())
            {
                var stdin = new StreamWriter(process.StandardInput.BaseStream, new UTF8Encoding(false));
                stdin.Write(htmlContent ?? string.Empty);
                stdin.Close();
                var copy = process.StandardOutput.BaseStream.CopyToAsync(pdf);
                string errors = process.StandardError.ReadToEnd();
                copy.Wait();
                process.WaitForExit();
                if (process.ExitCode != 0 || pdf.Length == 0)
                    throw new Exception("wkhtmltopdf falhou (" + process.ExitCode + "): " + errors);
                return pdf.ToArray();
            }
        }
    }
}
