/*
 * Wraps an Aspose.Words Document loaded from a path, a byte array or an existing object. It writes
 * the document back out as a file, as DOCX bytes, as one image per page, or as an export format
 * such as PDF, PDF/A or DOCM. Each output method first checks that a document is loaded and throws
 * InvalidOperationException if not. Loading or saving by path also records the file name and
 * folder. PDF/A-2 and PDF/A-3 exports first render PDF/A-1a with Aspose.Words and then convert
 * that file with Aspose.Pdf.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using Aspose.Words;
using Aspose.Words.Saving;
using Prirenor.MD.Services.DocumentTemplates;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates.Docx
{
	public class DocxDocument : IDocument
	{
		public string FileName { get; set; }
		public string PathFile { get; set; }
		public string NativeFormatExtension { get { return "docx"; } }
		/// <summary>
		/// Null until a Load overload runs, and again after Dispose; derived template classes share
		/// it.
		/// </summary>
		protected Document _document;

		public DocxDocument()
		{
			FileName = string.Empty;
			PathFile = string.Empty;
		}

		public void Save(string path)
		{
			IfEmptyRaiseException(path);
			IfNotLoadRaiseException();
			// Name and folder are updated only after the save returns without throwing.
			_document.Save(path);
			AssignFileNameAndPathName(path);
		}

		public void Load(string path)
		{
			IfEmptyRaiseException(path);
			// The path is recorded only after the Document constructor has parsed the file without
			// throwing.
			_document = new Document(path);
			AssignFileNameAndPathName(path);
		}

		/// <summary>
		/// Stores the given instance as is; FileName and PathFile are left unchanged, as with the
		/// byte-array overload.
		/// </summary>
		public void Load(Document document)
		{
			_document = document;
		}

		public void Load(byte[] documentBytes)
		{
			using (var memoryDoc = new MemoryStream(documentBytes))
			{
				_document = new Document(memoryDoc);
			}
		}

		public byte[] ToBytes()
		{
			IfNotLoadRaiseException();
			byte[] documentBytes;

			using (var memoryDoc = new MemoryStream())
			{
				_document.Save(memoryDoc, SaveFormat.Docx);
				documentBytes = memoryDoc.ToArray();
			}
			return documentBytes;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Releasing only drops the reference, so any later call fails the loaded check.
			if (disposing && _document != null)
			{
				_document = null;
			}
		}

		private void AssignFileNameAndPathName(string path)
		{
			// Splits at the last backslash: "C:\docs\a.docx" gives FileName "a.docx" and PathFile
			// "C:\docs\", keeping the trailing separator.
			if (path.Contains("\\"))
			{
				FileName = path.Substring((path.LastIndexOf("\\") + 1));
				PathFile = path.Substring(0, (path.LastIndexOf("\\") + 1));
			}
			else
			{
				FileName = path;
				// With no backslash, the folder is taken from the directory of this assembly's
				// CodeBase.
				PathFile = Path.GetDirectoryName(Assembly.GetAssembly(GetType()).CodeBase);
			}
		}

		public Image[] ToImage(ImageFormat format)
		{
			IfNotLoadRaiseException();
			SaveFormat saveFormat;
			List<Image> images = new List<Image>();

			// Any format other than these five maps to SaveFormat.Unknown.
			if (format == ImageFormat.Bmp)
			{
				saveFormat = SaveFormat.Bmp;
			}
			else if (format == ImageFormat.Emf)
			{
				saveFormat = SaveFormat.Emf;
			}
			else if (format == ImageFormat.Jpeg)
			{
				saveFormat = SaveFormat.Jpeg;
			}
			else if (format == ImageFormat.Png)
			{
				saveFormat = SaveFormat.Png;
			}
			else if (format == ImageFormat.Tiff)
			{
				saveFormat = SaveFormat.Tiff;
			}
			else
			{
				saveFormat = SaveFormat.Unknown;
			}

			ImageSaveOptions options = new ImageSaveOptions(saveFormat) { JpegQuality = 100, UseHighQualityRendering = true };

			// Each pass renders exactly one page, index i, so the array holds one image per page
			// in page order.
			for (int i = 0; i < _document.PageCount; i++)
			{
				MemoryStream memoryImage = new MemoryStream();
				options.PageCount = 1;
				options.PageIndex = i;
				_document.Save(memoryImage, options);
				// The stream is left open after Image.FromStream; GDI+ images read lazily
				// from their stream, so it must stay open for the image lifetime.
				images.Add(Image.FromStream(memoryImage));
			}

			return images.ToArray();
		}

		public byte[] Export(DocumentTemplatesExportFormats exportFormat)
		{
			IfNotLoadRaiseException();

			byte[] documentBytes = null;

			using (var memoryDoc = new MemoryStream())
			{
				switch (exportFormat)
				{
					case DocumentTemplatesExportFormats.PDF:
						_document.Save(memoryDoc, new PdfSaveOptions());
						break;

					case DocumentTemplatesExportFormats.PDFA1a:
						_document.Save(memoryDoc, PdfSaveOptions(PdfCompliance.PdfA1a));
						break;

					case DocumentTemplatesExportFormats.PDFA1b:
						_document.Save(memoryDoc, PdfSaveOptions(PdfCompliance.PdfA1b));
						break;

					case DocumentTemplatesExportFormats.PDFA2a:
						ValidateAndConvert(memoryDoc, Aspose.Pdf.PdfFormat.PDF_A_2A);
						break;

					case DocumentTemplatesExportFormats.PDFA2b:
						ValidateAndConvert(memoryDoc, Aspose.Pdf.PdfFormat.PDF_A_2B);
						break;

					case DocumentTemplatesExportFormats.PDFA3a:
						ValidateAndConvert(memoryDoc, Aspose.Pdf.PdfFormat.PDF_A_3A);
						break;

					case DocumentTemplatesExportFormats.PDFA3b:
						ValidateAndConvert(memoryDoc, Aspose.Pdf.PdfFormat.PDF_A_3B);
						break;
					default:
						// The default branch emits DOCM only when the Util setting allows it and
						// the document has macros; otherwise it emits DOCX.
						if (Util.IsEnableDocmExtension() && HasMacros())
						{
							_document.Save(memoryDoc, SaveFormat.Docm);
						}
						else {
							_document.Save(memoryDoc, SaveFormat.Docx);
                        }

						break;
				}

				documentBytes = memoryDoc.ToArray();
			}

			return documentBytes;
		}

		public bool HasMacros()
		{
			IfNotLoadRaiseException();
			return _document.HasMacros;
		}

		protected void IfNotLoadRaiseException()
		{
			if (_document == null)
			{
				throw new InvalidOperationException("Document not Loaded");
			}
		}

		protected static void IfEmptyRaiseException(string value)
		{
			// A null value throws NullReferenceException from Equals rather than this exception.
			if (value.Equals(string.Empty))
			{
				throw new InvalidOperationException();
			}
		}

		protected static void IfNullRaiseException(object obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException();
			}
		}

		/// <summary>
		/// Renders the document as PDF/A-1a into a temporary stream, opens that with Aspose.Pdf and
		/// calls Convert with the target format. cleanDoc is then saved into memoryDoc, and the
		/// stream passed to Convert is disposed without being read.
		/// </summary>
		private void ValidateAndConvert(MemoryStream memoryDoc, Aspose.Pdf.PdfFormat pdfFormat)
		{
			using (var docWithFontLibrary = new MemoryStream())
			{
				_document.Save(docWithFontLibrary, PdfSaveOptions(PdfCompliance.PdfA1a));
				var cleanDoc = new Aspose.Pdf.Document(docWithFontLibrary);
				using (var streamDocumentValidated = new MemoryStream())
				{
					cleanDoc.Convert(streamDocumentValidated, pdfFormat, Aspose.Pdf.ConvertErrorAction.None);
				}

				cleanDoc.Save(memoryDoc);
			}
		}

		/// <summary>
		/// Shared by the PDF/A exports: maximum JPEG quality and high-quality rendering, plus the
		/// given compliance level.
		/// </summary>
		private static PdfSaveOptions PdfSaveOptions(PdfCompliance compliance)
		{
			var saveOptions = new PdfSaveOptions()
			{
				JpegQuality = 100,
				UseHighQualityRendering = true,
				Compliance = compliance
			};
			return saveOptions;
		}
	}
}
