/*
 * Merges uploaded documents into one file through Aspose. CreatePDF converts Excel, Word, PDF and
 * plain-text bytes into PDF streams and concatenates them. ConcatenateDocuments joins a list of
 * byte arrays into a single PDF or DOCX. The class is a lazily built singleton whose private
 * constructor calls LicenseManager's LicenseDocumentGeneratorComponent before any Aspose work is
 * done through it. Each conversion helper returns a new MemoryStream that the caller owns and
 * disposes after merging.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Prirenor.MD.BusinessLogic.DocumentTemplates;
using Prirenor.MD.BusinessLogic.DocumentTemplates.Txt;
using Prirenor.UtilCommon.Licenses;

namespace PrireNor.DocumentTemplates.Factory
{
    public class DocumentFactory
    {
        /// <summary>
        /// Built on the first read of Instance; gateway is the lock object that keeps two threads
        /// from constructing it at the same time.
        /// </summary>
        private static DocumentFactory _instance = null;
        private static object gateway = new object();

        public static DocumentFactory Instance
        {
            get
            {
                // Double-checked: the outer test skips the lock once the instance exists, and the
                // inner test stops a thread that waited on the lock from building a second one.
                if (DocumentFactory._instance == null)
                {
                    lock (gateway)
                    {
                        if (DocumentFactory._instance == null)
                        {
                            DocumentFactory._instance = new DocumentFactory();
                        }
                    }
                }
                return DocumentFactory._instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way in and the license call runs once, when the
        /// singleton is first built.
        /// </summary>
        private DocumentFactory()
        {
            LicenseManager.Instance.LicenseDocumentGeneratorComponent();
        }

        /// <summary>
        /// Keys are file names and values are their contents. Each entry is converted to a PDF
        /// stream, and the streams are joined in the order the dictionary enumerates its keys.
        /// </summary>
        public byte[] CreatePDF(Dictionary<string, byte[]> documents)
        {
            byte[] mergedDocument;
            var listDocumentsStream = new List<MemoryStream>();
            Aspose.Pdf.Facades.PdfFileEditor pdfFileEditor;
            foreach (var documentName in documents.Keys)
            {
                // The type comes from the text after the last dot and is compared
                // case-insensitively, so "report.final.Docx" gives "DOCX". A name with no dot is
                // its own extension and falls to the text branch.
                string[] partsDocumentName = documentName.Split('.');
                string extension = partsDocumentName[partsDocumentName.Length - 1];
                MemoryStream msDocumentToConvert = null;

                switch (extension.ToUpper())
                {
                    case "XLSX":
                        msDocumentToConvert = CreateMemoryStreamPdfFromExcel(documents[documentName]);
                        break;

                    case "DOCX":
                        msDocumentToConvert = CreateMemoryStreamPdfFromWord(documents[documentName]);
                        break;

                    case "PDF":
                        // PDF input is wrapped as is, with no conversion.
                        msDocumentToConvert = new MemoryStream(documents[documentName]);
                        break;

                    default:
                        // Any other extension is read as plain text; if that fails, the helper
                        // throws InvalidOperationException naming the document.
                        msDocumentToConvert = CreateMemoryStreamPdfFromTextFile(documents[documentName], documentName);
                        break;
                }

                listDocumentsStream.Add(msDocumentToConvert);
            }

            pdfFileEditor = new Aspose.Pdf.Facades.PdfFileEditor();
            using (var msMergedDocument = new MemoryStream())
            {
                // Concatenate reads every stream in the list, so the source streams must stay open
                // until it returns.
                pdfFileEditor.Concatenate(listDocumentsStream.ToArray(), msMergedDocument);
                mergedDocument = msMergedDocument.ToArray();
            }

            // The per-document streams are disposed only after the merged bytes have been copied
            // out.
            foreach (var documentStream in listDocumentsStream)
            {
                documentStream.Dispose();
            }

            return mergedDocument;
        }

        /// <summary>
        /// Joins files into one document of exportFormat, which must be PDF or DOCX. An empty byte
        /// array becomes a new empty Aspose document of that format, and an empty list yields a
        /// single empty document.
        /// </summary>
        public byte[] ConcatenateDocuments(List<byte[]> files, DocumentTemplatesExportFormats exportFormat)
        {
            byte[] mergedDocument = new byte[0];

            MemoryStream msMergedFile = new MemoryStream();

            Aspose.Words.Document wordSpireDocument = null;
            List<Aspose.Pdf.Document> pdfSpireDocumentList = new List<Aspose.Pdf.Document>();

            // A null list throws ArgumentNullException before any document is read.
            if (files == null)
            {
                throw new ArgumentNullException("files");
            }

            if (exportFormat != DocumentTemplatesExportFormats.PDF 
                && exportFormat != DocumentTemplatesExportFormats.DOCX)
            {
                throw new InvalidOperationException("Concatenate documents only support export to Pdf or Word documents");
            }

            foreach (var document in files)
            {
                Aspose.Words.Document wordDocument = null;
                Aspose.Pdf.Document pdfDocument = null;

                if (exportFormat == DocumentTemplatesExportFormats.DOCX)
                {
                    try
                    {
                        // An empty entry becomes a new empty Word document instead of being
                        // parsed.
                        if (document.Length > 0)
                        {
                            using (MemoryStream msAux = new MemoryStream(document))
                            {
                                // Only Word-family formats and RTF are accepted; any other
                                // detected format throws here and is rewrapped below.
                                var format = Aspose.Words.FileFormatUtil.DetectFileFormat(msAux).LoadFormat;
                                if (format != Aspose.Words.LoadFormat.Doc
                                    && format != Aspose.Words.LoadFormat.Dot
                                    && format != Aspose.Words.LoadFormat.DocPreWord60
                                    && format != Aspose.Words.LoadFormat.Docx
                                    && format != Aspose.Words.LoadFormat.Dotx
                                    && format != Aspose.Words.LoadFormat.Docm
                                    && format != Aspose.Words.LoadFormat.WordML
                                    && format != Aspose.Words.LoadFormat.Rtf)
                                    throw new Exception();
                                wordDocument = new Aspose.Words.Document(msAux);
                            }
                        }
                        else
                        {
                            wordDocument = new Aspose.Words.Document();
                        }

                        // The first document becomes the base, and each later one is appended with
                        // its own formatting kept, so the order in files is preserved.
                        if (wordSpireDocument == null)
                        {
                            wordSpireDocument = wordDocument;
                        }
                        else
                        {
                            wordSpireDocument.AppendDocument(wordDocument, Aspose.Words.ImportFormatMode.KeepSourceFormatting);
                        }

                        continue;
                    }
                    catch (Exception)
                    {
                        // Any failure in this branch, whether a wrong format, a parse error or an
                        // append error, surfaces as this one InvalidOperationException.
                        throw new InvalidOperationException("Concat to Word document only supports Word documents");
                    }
                }
                else if (exportFormat == DocumentTemplatesExportFormats.PDF )
                {
                    try
                    {
                        // Each PDF is parsed into its own Aspose.Pdf.Document and kept until all
                        // are concatenated below; an empty entry becomes a new empty document.
                        if (document.Length > 0)
                        {
                            pdfDocument = new Aspose.Pdf.Document(new MemoryStream(document));
                        }
                        else
                        {
                            pdfDocument = new Aspose.Pdf.Document();
                        }

                        pdfSpireDocumentList.Add(pdfDocument);
                    }
                    catch (Exception)
                    {
                        throw new InvalidOperationException("Concat to Pdf document only supports Pdf documents");
                    }
                }
            }

            // With no files, one empty document of the requested format is created so the save
            // step below has something to write.
            if (files.Count == 0)
            {
                if (exportFormat == DocumentTemplatesExportFormats.DOCX)
                {
                    wordSpireDocument = new Aspose.Words.Document();
                }
                else
                {
                    pdfSpireDocumentList.Add(new Aspose.Pdf.Document());
                }
            }

            // For PDF export the list holds at least one document by now, and for DOCX it is
            // always empty, so this test chooses the format. The PDF path concatenates into a new
            // document; the other path saves the merged Word document.
            if (pdfSpireDocumentList.Count > 0)
            {
                var pdfDoc = new Aspose.Pdf.Document();
                var pdfFileEditor = new Aspose.Pdf.Facades.PdfFileEditor();
                pdfFileEditor.Concatenate(pdfSpireDocumentList.ToArray(), pdfDoc);
                pdfDoc.Save(msMergedFile);

            }
            else
            {
                // Fields are updated so their results reflect the merged content before it is
                // saved as DOCX.
                wordSpireDocument.UpdateFields();
                wordSpireDocument.Save(msMergedFile, Aspose.Words.SaveFormat.Docx);
            }

            mergedDocument = msMergedFile.ToArray();

            msMergedFile.Close();
            msMergedFile.Dispose();

            return mergedDocument;
        }

        /// <summary>
        /// Renders Word bytes to PDF at JPEG quality 100 with high-quality rendering. The input
        /// stream is released after saving, and the returned stream belongs to the caller.
        /// </summary>
        private MemoryStream CreateMemoryStreamPdfFromWord(byte[] document)
        {
            MemoryStream msOriginalFile = new MemoryStream(document);

            Aspose.Words.Document wordDocument = new Aspose.Words.Document(msOriginalFile);
            Aspose.Words.Saving.PdfSaveOptions pdfSaveOptions = new Aspose.Words.Saving.PdfSaveOptions();
            pdfSaveOptions.JpegQuality = 100;
            pdfSaveOptions.UseHighQualityRendering = true;
            var msConvertFile = new MemoryStream();
            wordDocument.Save(msConvertFile, pdfSaveOptions);

            msOriginalFile.Close();
            msOriginalFile.Dispose();

            return msConvertFile;
        }

        /// <summary>
        /// Works like the Word helper, but for an Excel workbook with default PDF options.
        /// </summary>
        private MemoryStream CreateMemoryStreamPdfFromExcel(byte[] document)
        {
            MemoryStream msOriginalFile = new MemoryStream(document);

            Aspose.Cells.Workbook excelDocument = new Aspose.Cells.Workbook(msOriginalFile);
            Aspose.Cells.PdfSaveOptions pdfSaveOptions = new Aspose.Cells.PdfSaveOptions();
            var msConvertFile = new MemoryStream();
            excelDocument.Save(msConvertFile, pdfSaveOptions);

            msOriginalFile.Close();
            msOriginalFile.Dispose();

            return msConvertFile;
        }

        /// <summary>
        /// Loads the bytes as a TxtDocument and writes its text as one text fragment, starting on a
        /// new PDF page. Any failure in loading or saving is replaced by an
        /// InvalidOperationException naming documentName.
        /// </summary>
        private MemoryStream CreateMemoryStreamPdfFromTextFile(byte[] document, string documentName)
        {
            var msDocumentToConvert = new MemoryStream();
            try
            {
                TxtDocument textDocument = new TxtDocument();
                textDocument.Load(document);
                Aspose.Pdf.Document pdfDocument = new Aspose.Pdf.Document();
                Aspose.Pdf.Page page = pdfDocument.Pages.Add();
                page.Paragraphs.Add(new Aspose.Pdf.Text.TextFragment(textDocument.GetText()));
                pdfDocument.Save(msDocumentToConvert);
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Invalid document type to concat " + documentName);
            }
            return msDocumentToConvert;
        }
    }
}
