// Stand-in for Aspose.BarCode.BarCodeRecognition (Aspose.BarCode is not served by any registry):
// BarCodeReader, DecodeType and SingleDecodeType as Prirenor calls them, decoding with ZXing.Net.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ZXing;

namespace Aspose.BarCode.BarCodeRecognition
{
    /// <summary>
    /// This stub names only seven of the many symbologies Aspose.BarCode reads, and ZXing.Net does
    /// the decoding, so what is found and its text follow ZXing rather than Aspose's engine.
    /// </summary>
    public enum SingleDecodeType
    {
        AllSupportedTypes,
        Code39Standard,
        Code128,
        EAN13,
        QR,
        Pdf417,
        DataMatrix,
    }

    public static class DecodeType
    {
        public static bool TryParse(string name, out SingleDecodeType decodeType)
        {
            return Enum.TryParse(name, true, out decodeType);
        }
    }

    public class BarCodeReader
    {
        private readonly Queue<string> _found = new Queue<string>();
        private string _current;

        public BarCodeReader(Stream image) : this(image, SingleDecodeType.AllSupportedTypes)
        {
        }

        public BarCodeReader(Stream image, SingleDecodeType decodeType)
        {
            image.Position = 0;
            using (var bitmap = new Bitmap(image))
            {
                var reader = new BarcodeReader();
                reader.Options.TryHarder = true;
                if (decodeType != SingleDecodeType.AllSupportedTypes)
                {
                    reader.Options.PossibleFormats = new List<BarcodeFormat> { ToZXing(decodeType) };
                }
                var results = reader.DecodeMultiple(bitmap);
                if (results != null)
                {
                    foreach (var result in results)
                    {
                        _found.Enqueue(result.Text);
                    }
                }
            }
        }

        public bool Read()
        {
            if (_found.Count == 0)
            {
                return false;
            }
            _current = _found.Dequeue();
            return true;
        }

        public string GetCodeText()
        {
            return _current;
        }

        public void Close()
        {
            _found.Clear();
        }

        private static BarcodeFormat ToZXing(SingleDecodeType decodeType)
        {
            switch (decodeType)
            {
                case SingleDecodeType.Code39Standard: return BarcodeFormat.CODE_39;
                case SingleDecodeType.Code128: return BarcodeFormat.CODE_128;
                case SingleDecodeType.EAN13: return BarcodeFormat.EAN_13;
                case SingleDecodeType.QR: return BarcodeFormat.QR_CODE;
                case SingleDecodeType.Pdf417: return BarcodeFormat.PDF_417;
                default: return BarcodeFormat.DATA_MATRIX;
            }
        }
    }
}
