using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Cells; 
using Aspose.Words; 
using Aspose.Pdf; 
using Aspose.Slides;
using Aspose.Pdf.Facades;
using Aspose.Words.Drawing;
using Prirenor.UtilCommon.Licenses;
using System.Drawing.Imaging;
using System.Drawing;
using Prirenor.MD.BusinessLogic.DocumentTemplates.Factory;

namespace PrireNor.PAL.XPath.FileManager
{
    public class PDFCreator
    {
        /// <summary>
        /// Applies the library licence once, before the first use of the class, so that every
        /// conversion runs licensed.
        /// </summary>
        static PDFCreator()
        {
            
            LicenseManager.Instance.LicenseDocumentGeneratorComponent();
        }

        public const string NOSUPPORT_TEXT = "- file format is not supported.";
        public const string UNKNOWNFORMAT_TEXT = "- file format is unknown.";
        public const string ENCRYPTEDFORMAT_TEXT = "- file is encrypted.";

        /// <summary>
        /// Each entry becomes one or more pages of the merged PDF, in the order the dictionary
        /// enumerates its keys. The key is the file name and is used for the extension and the
        /// notice text.
        /// </summary>
        public byte[] CreatePDF(Dictionary<string,byte[]> documents)
        {
            var memoryStreamList = new List<MemoryStream>();
            foreach(var key in documents.Keys)
            {
                string extension = Path.GetExtension(key);
                // This yields the extension without its dot, upper-cased, for example
                // "report.docx" gives "DOCX". A name with no extension gives an empty string,
                // which canBe treats as matching every Word format.
                extension = string.IsNullOrEmpty(extension) ? string.Empty : extension.Substring(1).ToUpper();

                var data = documents[key];
                MemoryStream stream = null;

                // Each converter below reports UNKNOWN when the file is not its kind. The entry
                // then falls through to the next converter, so the order of the checks decides
                // which library gets the first attempt.
                var status = Status.UNKNOWN;
                if (extension.Equals("PDF"))
                {
                    //check the PDF document and add to the stream collection
                    CheckPDF(data, out status);
                    if (status == Status.SUPPORTED)
                    {
                        stream = new MemoryStream(data);
                    }

                    // An UNSUPPORTED or ENCRYPTED file still yields a page, a notice naming the
                    // file, so it is never silently dropped from the output.
                    if (status == Status.UNSUPPORTED)
                    {
                        var textContent = key + NOSUPPORT_TEXT;
                        stream = CreateTextPDF(textContent);
                    }
                    else if (status == Status.ENCRYPTED)
                    {
                        var textContent = key + ENCRYPTEDFORMAT_TEXT;
                        stream = CreateTextPDF(textContent);
                    }

                    // A file named .PDF that is not really a PDF comes back UNKNOWN. It is not
                    // added here and goes on to the later checks.
                    if (status!=Status.UNKNOWN && stream!=null)
                    {
                        memoryStreamList.Add(stream);
                        continue;
                    }
                }

                //check the TXT document and add to the stream collection
                if (extension.Equals("TXT") || extension.Equals("CSV"))
                {
                    // TXT and CSV are always reported as supported. The raw bytes are decoded with
                    // the system default code page and laid out as plain text.
                    stream = CreateTextPDF(GetString(data));
                    status = Status.SUPPORTED;
                    memoryStreamList.Add(stream);
                    continue;
                }


                //check the Word document (all formats) and add to the stream collection
                stream = ConvertWordToPDF(extension, data, out status);
                if (status == Status.UNSUPPORTED)
                {
                    var textContent = key + NOSUPPORT_TEXT;
                    stream = CreateTextPDF(textContent);
                }
                else if (status == Status.ENCRYPTED)
                {
                    var textContent = key + ENCRYPTEDFORMAT_TEXT;
                    stream = CreateTextPDF(textContent);
                }

                if (status!=Status.UNKNOWN && stream!=null)
                {
                    memoryStreamList.Add(stream);
                    continue;
                }
                //check the Spreadsheet document (all formats) and add to the stream collection
                stream = ConvertSpreadsheetsToPDF(extension, data, out status,false);
                if (status == Status.UNSUPPORTED)
                {
                    var textContent = key + NOSUPPORT_TEXT;
                    stream = CreateTextPDF(textContent);
                }
                else if (status == Status.ENCRYPTED)
                {
                    var textContent = key + ENCRYPTEDFORMAT_TEXT;
                    stream = CreateTextPDF(textContent);
                }

                if (status!=Status.UNKNOWN && stream!=null)
                {
                    memoryStreamList.Add(stream);
                    continue;
                }
                //check the Slides document (all formats) and add to the stream collection
                stream = ConvertSlidesToPDF(extension, data, out status);
                if (status == Status.UNSUPPORTED)
                {
                    var textContent = key + NOSUPPORT_TEXT;
                    stream = CreateTextPDF(textContent);
                }
                else if (status == Status.ENCRYPTED)
                {
                    var textContent = key + ENCRYPTEDFORMAT_TEXT;
                    stream = CreateTextPDF(textContent);
                }

                if (status!=Status.UNKNOWN && stream!=null)
                {
                    memoryStreamList.Add(stream);
                    continue;
                }

                //check the Images document (all formats) and add to the stream collection
                stream = ConvertImageToPDF(extension, data, out status);
                if (status == Status.UNSUPPORTED)
                {
                    var textContent = key + NOSUPPORT_TEXT;
                    stream = CreateTextPDF(textContent);
                }
                else if (status == Status.ENCRYPTED)
                {
                    var textContent = key + ENCRYPTEDFORMAT_TEXT;
                    stream = CreateTextPDF(textContent);
                }

                if (status != Status.UNKNOWN && stream != null)
                {
                    memoryStreamList.Add(stream);
                    continue;
                }

                //the document is unknown
                if (status == Status.UNKNOWN)
                {
                    var textContent = key + UNKNOWNFORMAT_TEXT;
                    stream = CreateTextPDF(textContent);
                    memoryStreamList.Add(stream);
                }
            }

            //create a unique PDF document with all the documents
            var editor = new PdfFileEditor();
            byte[] output;
            using (var stream = new MemoryStream())
            {
                editor.Concatenate(memoryStreamList.ToArray(), stream);
                output = stream.ToArray();
            }

            //close every stream
            foreach (var stream in memoryStreamList)
            {
                stream.Dispose();
            }

            return output;
        }

        /// <summary>
        /// UNKNOWN means the bytes are not a PDF, which lets the caller try the other formats.
        /// Encryption and an open password both map to ENCRYPTED.
        /// </summary>
        public void CheckPDF(byte[] data, out Status status)
        {
            var memoryStream = new MemoryStream(data);
            var info = new PdfFileInfo(memoryStream);

            if (!info.IsPdfFile) // Check document
            {
                status = Status.UNKNOWN;
                return;
            }

            if (info.IsEncrypted) // Check document encryption
            {
                status = Status.ENCRYPTED;
                return;
            }

            // A file can need an open password without reporting IsEncrypted, so both are checked.
            if (info.HasOpenPassword) // Check document is readable
            {
                status = Status.ENCRYPTED;
                return;
            }

            status = Status.SUPPORTED;
        }

        /// <summary>
        /// This functions is useful to convert from any Word file format to PDF file format
        /// </summary>
        public MemoryStream ConvertWordToPDF(string extension,byte[] data,out Status status)
        {
            // The returned stream is never null. It stays empty unless the status is SUPPORTED.
            var output = new MemoryStream();
            status =Status.UNKNOWN;

            //create a memory stream to stream the original data
            using (var memoryStreamDoc = new MemoryStream(data))
            {
                //detect the word format by its data
                var fileFormatInfo = Aspose.Words.FileFormatUtil.DetectFileFormat(memoryStreamDoc);
                var loadFormat = fileFormatInfo.LoadFormat;

                //supported format by Word-Pdf library
                if (loadFormat == Aspose.Words.LoadFormat.Doc && canBe(extension,"DOC")
                    || loadFormat == Aspose.Words.LoadFormat.Dot && canBe(extension, "DOT")
                    || loadFormat == Aspose.Words.LoadFormat.Docx && canBe(extension, "DOCX")
                    || loadFormat == Aspose.Words.LoadFormat.Docm && canBe(extension, "DOCM")
                    || loadFormat == Aspose.Words.LoadFormat.Dotx && canBe(extension, "DOTX")
                    || loadFormat == Aspose.Words.LoadFormat.Dotm && canBe(extension, "DOTM")
                    || loadFormat == Aspose.Words.LoadFormat.Rtf && canBe(extension, "RTF")
                    || loadFormat == Aspose.Words.LoadFormat.Odt && canBe(extension, "ODT")
                    || loadFormat == Aspose.Words.LoadFormat.Ott && canBe(extension, "OTT")
                    || loadFormat == Aspose.Words.LoadFormat.Text && canBe(extension, "TXT")
                    || loadFormat == Aspose.Words.LoadFormat.WordML && canBe(extension, "XML")
                    || loadFormat == Aspose.Words.LoadFormat.Html && canBe(extension, "HTM","HTML")
                    || loadFormat == Aspose.Words.LoadFormat.Mhtml && canBe(extension, "MHT", "MHTML")
                    || loadFormat == Aspose.Words.LoadFormat.FlatOpc && canBe(extension, "XML")
                    || loadFormat == Aspose.Words.LoadFormat.FlatOpcMacroEnabled && canBe(extension, "XML")
                    || loadFormat == Aspose.Words.LoadFormat.FlatOpcTemplate && canBe(extension, "XML")
                    || loadFormat == Aspose.Words.LoadFormat.FlatOpcTemplateMacroEnabled && canBe(extension, "XML")
                    || loadFormat == Aspose.Words.LoadFormat.Auto)
                {

                    //check it has password
                    if (fileFormatInfo.IsEncrypted)
                    {
                        status = Status.ENCRYPTED;
                    }
                    else
                    {
                        try
                        {
                            //create Word PDF doc 
                            var wordDoc = new Aspose.Words.Document(memoryStreamDoc);

                            //save the doc in the memory stream
                            var saveOptions = new Aspose.Words.Saving.PdfSaveOptions() { JpegQuality = 100, UseHighQualityRendering = true };
                            wordDoc.Save(output, saveOptions);
                            memoryStreamDoc.Close();
                            memoryStreamDoc.Dispose();
                            status=Status.SUPPORTED;
                        }
                        catch (Exception ex)
                        {
                            if (extension.Equals("XML"))
                            {
                                status = Status.UNKNOWN;
                            }
                            else
                            {
                                status = Status.UNSUPPORTED;
                            }
                            
                        }
                    }
                }
                else if (loadFormat == Aspose.Words.LoadFormat.DocPreWord60)
                {
                    status = Status.UNSUPPORTED;
                } //there is unknown format
                else if (loadFormat == Aspose.Words.LoadFormat.Unknown)
                {
                    status = Status.UNKNOWN;
                }
                else
                {
                    status = Status.UNKNOWN;
                }
                return output;
            }
        }
        /// <summary>
        /// Convert a Word document to PDF
        /// </summary>
        public byte[] ConvertWordToPDF(byte[] oFileData)
        {
            var strErrorMessage = string.Empty;

            if (oFileData != null && oFileData.Length > 0)
            {
                try
                {
                    var memoryStreamDoc = new MemoryStream(oFileData);

                    var fileFormatInfo = Aspose.Words.FileFormatUtil.DetectFileFormat(memoryStreamDoc);
                    //check the file is supported by Aspose
                    if (fileFormatInfo.LoadFormat == Aspose.Words.LoadFormat.Doc || fileFormatInfo.LoadFormat == Aspose.Words.LoadFormat.Docx)
                    {
                        var loadOptions = new Aspose.Words.LoadOptions();
                        if (fileFormatInfo.LoadFormat == Aspose.Words.LoadFormat.Doc)
                        {
                            loadOptions.LoadFormat = Aspose.Words.LoadFormat.Doc;
                        }
                        else
                        {
                            loadOptions.LoadFormat = Aspose.Words.LoadFormat.Docx;
                        }

                        //create a Word Document
                        var doc = new Aspose.Words.Document(memoryStreamDoc, loadOptions);

                        //close the memory stream
                        memoryStreamDoc.Close();

                        //create options to save the Word document as PDF
                        var saveOptions = new Aspose.Words.Saving.PdfSaveOptions()
                        {
                            Compliance = Aspose.Words.Saving.PdfCompliance.PdfA1a,
                            SaveFormat = Aspose.Words.SaveFormat.Pdf
                        };

                        //save the stream as a new PDF
                        using (var memoryStreamPDF = new MemoryStream())
                        {
                            doc.Save(memoryStreamPDF, saveOptions);
                            return memoryStreamPDF.ToArray();
                        }
                    }
                    else
                    {
                        memoryStreamDoc.Close();
                        strErrorMessage = NOSUPPORT_TEXT;
                    }
                }
                catch (Exception ex)
                {

                    strErrorMessage = ex.Message;
                }
            }
            else
            {
                // A null array and a zero-length array both produce this message page.
                strErrorMessage = "Empty file data";
            }

            //create a text document with the error message of the try catch
            return CreateTextPDF(strErrorMessage).ToArray();
        }

        /// <summary>
        /// This functions is useful to convert from any Spreadsheet file format to PDF file format
        /// </summary>
        public MemoryStream ConvertSpreadsheetsToPDF(string extension, byte[] data, out Status status, bool adjustPDFPages)
        {
            var output = new MemoryStream();
            var loadFormat = GetSpreadSheetLoadFormat(extension);
            status = Status.UNKNOWN;

            //Check the format is a spreadsheet
            if (loadFormat != Aspose.Cells.LoadFormat.Unknown)
            {
                //create a memory stream to stream the original data
                using (var memoryStreamDoc = new MemoryStream(data))
                {
                    var fileFormatInfo = Aspose.Cells.FileFormatUtil.DetectFileFormat(memoryStreamDoc);

                    //Check it has password
                    if (fileFormatInfo.IsProtectedByRMS)
                    {
                        status = Status.ENCRYPTED;
                    }
                    else
                    {

                        try
                        {
                            //create PDF with supported document
                            var loadOptions = new Aspose.Cells.LoadOptions(loadFormat);
                            var excelDocument = new Workbook(memoryStreamDoc, loadOptions);
                            var pdfSaveOptions = new Aspose.Cells.PdfSaveOptions();
                            if (adjustPDFPages)
                            {
                                UpdatePagesSizeAndOrientation(excelDocument);
                            }
                            excelDocument.Save(output, pdfSaveOptions);
                            status = Status.SUPPORTED;
                        }
                        catch(Exception ex)
                        {
                            if (extension.Equals("XML"))
                            {
                                status = Status.UNKNOWN;
                            }
                            else
                            {
                                status = Status.UNSUPPORTED;
                            }
                        }
                    }
                    
                }
            }
            return output;
        }

        /// <summary>
        /// This method adjust the ouput pdf pages size and positioning
        /// </summary>
        /// <param name="excelDocument">Excel Document. It can't be null</param>
        private static void UpdatePagesSizeAndOrientation(Workbook excelDocument)
        {
            foreach (Aspose.Cells.Worksheet worksheet in excelDocument.Worksheets)
            {
                worksheet.PageSetup.Orientation = Aspose.Cells.PageOrientationType.Landscape;
                worksheet.PageSetup.PaperSize = Aspose.Cells.PaperSizeType.PaperLegal;
            }
        }

        /// <summary>
        /// This functions is useful to convert from any Slides file format to PDF file format
        /// </summary>
        public MemoryStream ConvertSlidesToPDF(string extension,byte[] data,out Status status)
        {
            var output = new MemoryStream();
            status = Status.UNKNOWN;
            //get the format
            var slidesLoadFormat = GetSlidesLoadFormat(extension);

            //Check the format is a presentation
            if (slidesLoadFormat.HasValue)
            {
                //create a memory stream to stream the original data
                using (var memoryStreamDoc = new MemoryStream(data))
                {
                    try
                    {
                        //create PDF with supported document
                        var loadOptions = new Aspose.Slides.LoadOptions(slidesLoadFormat.Value);
                        var slidesDocument = new Presentation(memoryStreamDoc, loadOptions);
                        slidesDocument.Save(output, Aspose.Slides.Export.SaveFormat.Pdf);
                        memoryStreamDoc.Close();
                        memoryStreamDoc.Dispose();
                        status = Status.SUPPORTED;
                    }
                    catch (Exception ex)
                    {
                        status = Status.UNSUPPORTED;
                    }
                }
            }
            else
            {
                status = Status.UNKNOWN;
            }
            return output;
        }

        /// <summary>
        /// This functions is useful to convert from any Image format to PDF file format
        /// </summary>
        public MemoryStream ConvertImageToPDF(string extension, byte[] data, out Status status)
        {
            status = Status.UNKNOWN;
            var output = new MemoryStream();
            switch (extension)
            {
                case "JPG":
                case "JPEG":
                case "GIF":
                case "BMP":
                case "EMF":
                case "EMZ":
                case "EXIF":
                case "ICO":
                case "ICON":
                case "PNG":
                case "TIF":
                case "TIFF":
                case "CCITT":
                case "WMF":
                case "WMZ":
                    try
                    {
                        output = ConvertImageToPdf(data);
                        status = Status.SUPPORTED;
                    }
                    catch (Exception ex)
                    {
                        status = Status.UNSUPPORTED;
                    }
                    break;
                default:
                    status = Status.UNKNOWN;
                    break;

            }
            return output;
        }

        /// <summary>
        /// This function convert a text to a PDF document 
        /// </summary>
        public MemoryStream CreateTextPDF(string content)
        {
            MemoryStream output = new MemoryStream();

            //create PDF page
            var pdf = new Aspose.Pdf.Document();
            var textPage = pdf.Pages.Add();
          
            //add a text to PDF
            Aspose.Pdf.Text.TextFragment text = new Aspose.Pdf.Text.TextFragment(content);
            textPage.Paragraphs.Add(text);

            //struct PDF
            pdf.Save(output);

            return output;
        }

        /// <summary>
        /// This function convert a image to a PDF document
        /// </summary>
        /// <param name="data">an array of bytes with the content of the image document</param>
        /// <returns>It returns a PDF document as an stream of bytes</returns>
        public MemoryStream ConvertImageToPdf(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            Aspose.Words.Document doc = new Aspose.Words.Document();
            DocumentBuilder builder = new DocumentBuilder(doc);

            using (System.Drawing.Image image = System.Drawing.Image.FromStream(new MemoryStream(data)))
            {
                // Only the first frame dimension is used. For multi-page TIFF this is the page
                // dimension.
                FrameDimension frameDimension = new FrameDimension(image.FrameDimensionsList[0]);
                int frameCount = image.GetFrameCount(frameDimension);                           
                for (int frameIdx = 0; frameIdx < frameCount; frameIdx++)
                {
                    // The first frame uses the document's initial section. Each later frame starts
                    // a new section, so it can have its own page size.
                    if (frameIdx != 0)
                        builder.InsertBreak(BreakType.SectionBreakNewPage);

                    image.SelectActiveFrame(frameDimension, frameIdx);

                    // We want the size of the page to be the same as the size of the image.
                    // Convert pixels to points to size the page to the actual image size.
                    Aspose.Words.PageSetup pageSetup = builder.PageSetup;
                    // Page size follows the image's pixel size and DPI. For example, 960 px at 96
                    // DPI gives 960 / 96 × 72 = 720 pt, which is 10 inches.
                    pageSetup.PageWidth = Aspose.Words.ConvertUtil.PixelToPoint(image.Width, image.HorizontalResolution);
                    pageSetup.PageHeight = Aspose.Words.ConvertUtil.PixelToPoint(image.Height, image.VerticalResolution);
                    // The image is placed at the page origin, at full page size, with no wrapping,
                    // so it fills the page without margins.
                    builder.InsertImage(image,
                                RelativeHorizontalPosition.Page,
                               0,
                               RelativeVerticalPosition.Page,
                               0,
                               pageSetup.PageWidth,
                               pageSetup.PageHeight,
                               WrapType.None);
                }
            }

            //save the PDF document in the output stream
            doc.Save(output, Aspose.Words.SaveFormat.Pdf);

            return output;
        }

        /// <summary>
        /// Convert a svg image to a pdf
        /// </summary>
        /// <param name="filename">a string with the file location</param>
        public MemoryStream ConvertSVGImageToPdf(string filename)
        {
            MemoryStream output = new MemoryStream();
            //Instantiate LoadOptions specifying input and output formats
            Aspose.Pdf.LoadOptions loadOptions = new Aspose.Pdf.SvgLoadOptions();

            // Create Document instance
            Aspose.Pdf.Document pdfDocument = new Aspose.Pdf.Document(filename, loadOptions);

            //save the PDF document in the output stream
            pdfDocument.Save(output);

            return output;
        }

        /// <summary>
        /// Convert a RTF document to PDF
        /// </summary>
        public byte[] ConvertRTFToPDF(byte[] oFileData)
        {
            var strErrorMessage = string.Empty;

            if (oFileData != null && oFileData.Length > 0)
            {
                try
                {
                    var memoryStreamDoc = new MemoryStream(oFileData);
                    var fileFormatInfo = Aspose.Words.FileFormatUtil.DetectFileFormat(memoryStreamDoc);
                    if (fileFormatInfo.LoadFormat == Aspose.Words.LoadFormat.Rtf)
                    {
                        Aspose.Words.LoadOptions loadOptions = new Aspose.Words.LoadOptions();
                        loadOptions.LoadFormat = Aspose.Words.LoadFormat.Rtf;
                        Aspose.Words.Document doc = new Aspose.Words.Document(memoryStreamDoc, loadOptions);
                        //close the memory stream
                        memoryStreamDoc.Close();

                        //create options to save the Word document as PDF
                        var saveOptions = new Aspose.Words.Saving.PdfSaveOptions()
                        {
                            Compliance = Aspose.Words.Saving.PdfCompliance.PdfA1a,
                            SaveFormat = Aspose.Words.SaveFormat.Pdf
                        };

                        //save the stream as a new PDF
                        using (var memoryStreamPDF = new MemoryStream())
                        {
                            doc.Save(memoryStreamPDF, saveOptions);
                            return memoryStreamPDF.ToArray();
                        }
                    }
                    else
                    {
                        memoryStreamDoc.Close();
                        strErrorMessage = NOSUPPORT_TEXT;
                    }
                }
                catch (Exception ex)
                {
                    strErrorMessage = ex.Message;
                }
            }
            else
            {
                strErrorMessage = "Empty file data";
            }

            //create a text document with the error message of the try catch
            return CreateTextPDF(strErrorMessage).ToArray();
        }

        /// <summary>
        /// Return an array of bytes from a string
        /// </summary>
        /// <param name="str">string as text</param>
        /// <returns>return an array of bytes</returns>
        public byte[] GetBytes(string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// This method is useful to convert an array of bytes in a string
        /// </summary>
        /// <param name="bytes">byte[] contains the data of the document</param>
        /// <returns>It returns a string with the read of all bytes</returns>
        public string GetString(byte[] bytes)
        {
            return System.Text.Encoding.Default.GetString(bytes);
        }

        /// <summary>
        /// Convert the extension in a LoadFormat enum
        /// </summary>
        /// <param name="extension">extension of the document as a string</param>
        /// <returns>return a loadformat enum</returns>
        private static Aspose.Cells.LoadFormat GetSpreadSheetLoadFormat(string extension)
        {
            var tempLoad = Aspose.Cells.LoadFormat.Unknown;
            switch (extension)
            {
                case "XLS":
                    tempLoad = Aspose.Cells.LoadFormat.Excel97To2003;
                    break;
                case "XLSX":
                case "XLSM":
                case "XLTX":
                case "XLTM":
                    tempLoad = Aspose.Cells.LoadFormat.Xlsx;
                    break;
                case "ODS":
                    tempLoad = Aspose.Cells.LoadFormat.Ods;
                    break;
                case "XML":
                    tempLoad = Aspose.Cells.LoadFormat.SpreadsheetML;
                    break;
                case "XLSB":
                    tempLoad = Aspose.Cells.LoadFormat.Xlsb;
                    break;
                default:
                    tempLoad = Aspose.Cells.LoadFormat.Unknown;
                    break;
            }
            return tempLoad;
        }

        /// <summary>
        /// Convert the extension in a loadformat enum
        /// </summary>
        /// <param name="extension">extension of the document as a string</param>
        /// <returns>return a loadformat enum</returns>
        private static Aspose.Slides.LoadFormat? GetSlidesLoadFormat(string extension)
        {
            Aspose.Slides.LoadFormat? tempLoad = null;
            switch (extension)
            {
                case "PPT":
                    tempLoad = Aspose.Slides.LoadFormat.Ppt;
                    break;
                case "PPTX":
                    tempLoad = Aspose.Slides.LoadFormat.Pptx;
                    break;
                case "PPSX":
                    tempLoad = Aspose.Slides.LoadFormat.Ppsx;
                    break;
                case "POTX":
                    tempLoad = Aspose.Slides.LoadFormat.Auto;
                    break;
                case "PPS":
                    tempLoad = Aspose.Slides.LoadFormat.Pps;
                    break;
                case "POT":
                    tempLoad = Aspose.Slides.LoadFormat.Auto;
                    break;
                case "ODP":
                    tempLoad = Aspose.Slides.LoadFormat.Odp;
                    break;
                default:
                    tempLoad = null;
                    break;
            }
            return tempLoad;
        }

        /// <summary>
        /// An empty extension matches any expected value. This lets files without an extension be
        /// accepted on their detected content alone.
        /// </summary>
        private bool canBe(string extension, string expected)
        {
            return (string.IsNullOrEmpty(extension) || extension.Equals(expected));
        }
        private bool canBe(string extension, string expected,string expected2)
        {
            return (string.IsNullOrEmpty(extension) || extension.Equals(expected) || extension.Equals(expected2));
        }
    }
}
