/*
 * Renders a page with a known QR code, runs the document recognition engine over templates of
 * blocks, and checks the result for each block. A block typed "BCR", or of any other type
 * including none, is cropped from the page and decoded as a barcode. A "PCR" block comes back as
 * the cropped image in base64. A block that reaches past the page edge makes the crop fail. The
 * engine is built by reflection from its internal barcode and page engines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using Prirenor.MD.BusinessLogic.DocumentRecognition;
using Prirenor.Metadata.Interop.DocumentRecognition;
using Xunit;
using ZXing;
using ZXing.Common;

namespace Prirenor.MD.BusinessLogic.Tests
{
    /// <summary>Barcode and page-content recognition on an uploaded document image.</summary>
    public class DocumentRecognitionTests
    {
        /// <summary>
        /// The QR payload that every barcode block is expected to decode back to.
        /// </summary>
        private const string CaseNumber = "CASE-2026-0042";

        static DocumentRecognitionTests()
        {
            // The engine applies the document components' licence once per process. The licence
            // resource is not in the tree and the stand-ins accept none, so that first attempt
            // fails (and is not retried); the components then run unlicensed.
            try
            {
                Prirenor.UtilCommon.Licenses.LicenseManager.Instance.LicenseDocumentGeneratorComponent();
            }
            catch (AggregateException)
            {
            }
        }

        // The engines are internal; the program resolves them through IDocumentRecognitionEngine.
        private static IDocumentRecognitionEngine NewEngine()
        {
            Assembly assembly = typeof(IDocumentRecognitionEngine).Assembly;
            // Both inner engines have non-public constructors, hence the true argument to
            // CreateInstance.
            object bcr = Activator.CreateInstance(assembly.GetType("Prirenor.MD.BusinessLogic.DocumentRecognition.BcrEngine"), true);
            object pcr = Activator.CreateInstance(assembly.GetType("Prirenor.MD.BusinessLogic.DocumentRecognition.PcrEngine"), true);
            // The outer engine takes three constructor arguments: null for the first, then the
            // barcode engine and the page engine, in that order.
            return (IDocumentRecognitionEngine)Activator.CreateInstance(
                assembly.GetType("Prirenor.MD.BusinessLogic.DocumentRecognition.DocumentRecognitionEngine"),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { null, bcr, pcr }, null);
        }

        /// <summary>A 400x300 white page with a QR code of the case number at (50,50), 200 pixels wide.</summary>
        private static MemoryStream ScannedPage()
        {
            // Margin 1 keeps the quiet zone small, so the code fills most of its 200-pixel square.
            var writer = new BarcodeWriter { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = 200, Height = 200, Margin = 1 } };
            using (Bitmap qr = writer.Write(CaseNumber))
            using (var page = new Bitmap(400, 300))
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                // The QR square spans (50,50) to (250,250), which the 220x220 block at (40,40)
                // covers with a 10-pixel border on every side.
                g.DrawImage(qr, 50, 50, 200, 200);
                var stream = new MemoryStream();
                page.Save(stream, ImageFormat.Png);
                // Rewound so the engine reads the PNG from its first byte.
                stream.Position = 0;
                return stream;
            }
        }

        private static RecognitionTemplate Template(params RecognitionBlock[] blocks)
        {
            return new RecognitionTemplate { RecognitionBlocks = blocks.ToList() };
        }

        [Fact]
        public void ExecuteReadsTheBarcodeBlockAndCutsThePageBlock()
        {
            RecognitionTemplate template = Template(
                new RecognitionBlock { Name = "CaseNumber", TypeOfData = "BCR", BarCodeType = BarCodeType.QR, X = 40, Y = 40, Width = 220, Height = 220 },
                new RecognitionBlock { Name = "Signature", TypeOfData = "PCR", X = 300, Y = 200, Width = 80, Height = 60 });

            using (MemoryStream page = ScannedPage())
            {
                List<RecognitionResult> results = NewEngine().Execute(template, page);

                Assert.Equal(CaseNumber, results.Single(r => r.Key == "CaseNumber").Value);
                // The page block's value is base64 of an image; decoding it gives the crop, whose
                // size equals the block's 80x60.
                using (var crop = new Bitmap(new MemoryStream(Convert.FromBase64String(results.Single(r => r.Key == "Signature").Value))))
                    Assert.Equal(new Size(80, 60), crop.Size);
            }
        }

        [Theory]
        [InlineData("OCR")]
        [InlineData(null)]
        public void ExecuteReadsBlocksOfAnyOtherTypeAsBarcodes(string typeOfData)
        {
            // No BarCodeType is set here, yet the QR code is still decoded.
            RecognitionTemplate template = Template(new RecognitionBlock { Name = "CaseNumber", TypeOfData = typeOfData, X = 40, Y = 40, Width = 220, Height = 220 });

            using (MemoryStream page = ScannedPage())
                Assert.Equal(CaseNumber, NewEngine().Execute(template, page).Single().Value);
        }

        [Fact]
        public void ExecuteFailsForABlockOutsideThePage()
        {
            // X 300 plus width 220 gives 520, past the page's 400, and Y 200 plus height 220 gives
            // 420, past its 300.
            RecognitionTemplate template = Template(new RecognitionBlock { Name = "CaseNumber", TypeOfData = "BCR", X = 300, Y = 200, Width = 220, Height = 220 });

            IDocumentRecognitionEngine engine = NewEngine();

            // GDI+ refuses the crop: ArgumentException under Mono, OutOfMemoryException on .NET.
            using (MemoryStream page = ScannedPage())
                Assert.ThrowsAny<SystemException>(() => engine.Execute(template, page));
        }

        [Fact]
        public void ProcessAnswersAnEmptyResultForAPageBlock()
        {
            using (MemoryStream page = ScannedPage())
            {
                // Process on a PCR block alone returns a result with neither key nor value set,
                // even though the block has a name.
                RecognitionResult result = NewEngine().Process(new RecognitionBlock { Name = "Signature", TypeOfData = "PCR" }, page);

                Assert.Null(result.Key);
                Assert.Null(result.Value);
            }
        }
    }
}
