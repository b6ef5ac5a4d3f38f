namespace Prirenor.Metadata.Interop.DocumentRecognition
{
    /// <summary>
    /// One area of a document page to recognize: where it lies (pixels), what it holds
    /// ("BCR" barcode, "PCR" page content) and, for barcodes, which symbology to read.
    /// </summary>
    public class RecognitionBlock
    {
        public string Name { get; set; }

        public string TypeOfData { get; set; }

        public BarCodeType? BarCodeType { get; set; }

        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    /// <summary>
    /// Barcode symbologies a block can name; the names are those of the barcode reader's decode types.
    /// </summary>
    public enum BarCodeType
    {
        Code39Standard,
        Code128,
        EAN13,
        QR,
        Pdf417,
        DataMatrix,
    }
}
