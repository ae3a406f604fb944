/*
 * Renders text as a barcode in the chosen ZXing format on a square bitmap tamanho pixels wide and
 * high, with a margin of zero. The bitmap is then saved as PNG and returned as a Base64 string.
 */
using System;
using System.Drawing;
using System.IO;
using ZXing;
using ZXing.Common;

namespace UteisExports472.QRCode
{
    public class BarCodeWriter
    {
        public static string WriteBarcodeAsBase64(int tamanho, string texto, BarcodeFormat format)
        {
            return BitmapToBase64(WriteBarcode(tamanho, texto, format));
        }

        public static Bitmap WriteBarcode(int tamanho, string texto, BarcodeFormat format)
        {
            var writer = CreateBarcodeWriter(tamanho, format);
            return writer.Write(texto);
        }

        private static BarcodeWriter CreateBarcodeWriter(int tamanho, BarcodeFormat format) =>
            new BarcodeWriter()
            {
                Format = format,
                Options = new EncodingOptions { Height = tamanho, Width = tamanho, Margin = 0 }
            };

        /// <summary>
        /// PNG keeps the barcode lossless, and ToArray copies the bytes out before the MemoryStream
        /// is disposed.
        /// </summary>
        private static string BitmapToBase64(Bitmap bitmap)
        {
            using (var m = new MemoryStream())
            {
                bitmap.Save(m, System.Drawing.Imaging.ImageFormat.Png);

                var array = m.ToArray();
                return Convert.ToBase64String(array);
            }
        }
    }
}
