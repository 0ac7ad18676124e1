// Stands in for ZXing.Net.Mobile.Forms' scanner view; the phone stand-in's camera calls See with the text of a QR code in view.
using System.Collections.Generic;
using Xamarin.Forms;
using ZXing.Common;
using ZXing.QrCode;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }
        public bool IsAnalyzing { get; set; }
        /// <summary>
        /// Here this is only a stored flag, whereas in ZXing.Net.Mobile.Forms setting it switches
        /// the camera torch.
        /// </summary>
        public bool IsTorchOn { get; set; }

        public void See(string qrText)
        {
            if (!IsScanning || !IsAnalyzing)
                return;
            var hints = new Dictionary<EncodeHintType, object> { { EncodeHintType.CHARACTER_SET, "UTF-8" } };
            var matrix = new QRCodeWriter().encode(qrText, BarcodeFormat.QR_CODE, 200, 200, hints);
            var pixels = new byte[matrix.Width * matrix.Height];
            for (var y = 0; y < matrix.Height; y++)
                for (var x = 0; x < matrix.Width; x++)
                    pixels[y * matrix.Width + x] = matrix[x, y] ? (byte)0 : (byte)255;
            var image = new BinaryBitmap(new HybridBinarizer(new RGBLuminanceSource(pixels, matrix.Width, matrix.Height, RGBLuminanceSource.BitmapFormat.Gray8)));
            var result = new QRCodeReader().decode(image, new Dictionary<DecodeHintType, object> { { DecodeHintType.PURE_BARCODE, true } });
            if (result != null)
                OnScanResult?.Invoke(result);
        }
    }
}
