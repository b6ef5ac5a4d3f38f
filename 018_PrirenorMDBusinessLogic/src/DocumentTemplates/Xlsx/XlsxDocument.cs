/*
 * Wraps an Aspose.Cells Workbook for loading, saving and exporting. The workbook lives in
 * _document and is set by one of the Load overloads. The output methods check that it is loaded
 * before they run. Loading or saving by path also records FileName and PathFile. Export can
 * produce PDF, or PDF/A by rendering a PDF first and converting it with Aspose.Pdf.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Linq;
using Aspose.Cells;
using Aspose.Cells.Rendering;
using System.Drawing;
using Path = System.IO.Path;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates.Xlsx
{
	public class XlsxDocument : IDocument
	{
		/// <summary>
		/// Null until a Load overload runs. The output methods call IfNotLoadRaiseException before
		/// using it.
		/// </summary>
		protected Workbook _document;

		#region IDocument members

		public string FileName { get; set; }
		public string PathFile { get; set; }
		public string NativeFormatExtension { get { return "xlsx";} }

		public void Save(string path)
		{
			IfEmptyRaiseException(path);
			IfNotLoadRaiseException();

			_document.Save(path);
			// The file name and path are recorded only after the save succeeds.
			AssignFileNameAndPathName(path);
		}

		public void Load(string path)
		{
			IfEmptyRaiseException(path);
			_document = new Workbook(path);
			AssignFileNameAndPathName(path);
		}

		/// <summary>
		/// Unlike Load(path), this overload and the byte overload leave FileName and PathFile
		/// unchanged.
		/// </summary>
		public void Load(Workbook document)
		{
			this._document = document;
		}

		public void Load(Byte[] documentBytes)
		{
			MemoryStream ms = null;
			try
			{
				ms = new MemoryStream(documentBytes);
				this._document = new Workbook(ms);
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				if (ms != null) ms.Dispose();
			}
		}

		public byte[] ToBytes()
		{
			IfNotLoadRaiseException();

			byte[] bytes;
			using (var stream = new MemoryStream())
			{
				_document.Save(stream, SaveFormat.Xlsx);
				bytes = stream.ToArray();
			}
			return bytes;
		}

		public Image[] ToImage(ImageFormat format)
		{
			this.IfNotLoadRaiseException();
			var result = new List<Image>();
			// OnePagePerSheet renders each sheet onto one page, so ToImage(0) yields one image per
			// worksheet.
			var imgOptions = new ImageOrPrintOptions { ImageFormat = format, Quality = 100, OnePagePerSheet = true };
			for (var i = 0; i < _document.Worksheets.Count; i++)
			{
				var sr = new SheetRender(_document.Worksheets[i], imgOptions);
				result.Add(sr.ToImage(0));
			}
			return result.ToArray();
		}

		public byte[] Export(DocumentTemplatesExportFormats exportFormat)
		{
			IfNotLoadRaiseException();

			// Path handed to Validate and Convert as their log file. It is deleted in finally.
			var tempfile = string.Format(@"{0}\{1}.xml", System.IO.Path.GetTempPath(), Guid.NewGuid());
			var result = new MemoryStream();
			var tempXlsx = new MemoryStream();

			try
			{
				switch (exportFormat)
				{
					case DocumentTemplatesExportFormats.PDF:
						this._document.Save(result, new PdfSaveOptions());
						break;
					case DocumentTemplatesExportFormats.PDFA1a:
						// PDF/A cases first render an ordinary PDF into tempXlsx. They open it
						// with Aspose.Pdf, validate and convert it to the requested level, and
						// write the result.
						this._document.Save(tempXlsx, new PdfSaveOptions());
						var tempPdf = new Aspose.Pdf.Document(tempXlsx);
						tempPdf.Validate(tempfile, Aspose.Pdf.PdfFormat.PDF_A_1A);
						tempPdf.Convert(tempfile, Aspose.Pdf.PdfFormat.PDF_A_1A, Aspose.Pdf.ConvertErrorAction.None);
						tempPdf.Save(result);
						break;
					case DocumentTemplatesExportFormats.PDFA1b:
						this._document.Save(tempXlsx, new PdfSaveOptions());
						var tempPdf1 = new Aspose.Pdf.Document(tempXlsx);
						tempPdf1.Validate(tempfile, Aspose.Pdf.PdfFormat.PDF_A_1B);
						tempPdf1.Convert(tempfile, Aspose.Pdf.PdfFormat.PDF_A_1B, Aspose.Pdf.ConvertErrorAction.None);
						tempPdf1.Save(result);
						break;
					case DocumentTemplatesExportFormats.PDFA2a:
						this._document.Save(tempXlsx, new PdfSaveOptions());
						var tempPdfA2a = new Aspose.Pdf.Document(tempXlsx);
						tempPdfA2a.Validate(tempfile, Aspose.Pdf.PdfFormat.PDF_A_2A);
						tempPdfA2a.Convert(tempfile, Aspose.Pdf.PdfFormat.PDF_A_2A, Aspose.Pdf.ConvertErrorAction.None);
						tempPdfA2a.Save(result);
						break;
					case DocumentTemplatesExportFormats.PDFA2b:
						this._document.Save(tempXlsx, new PdfSaveOptions());
						var tempPdfA2b = new Aspose.Pdf.Document(tempXlsx);
						tempPdfA2b.Validate(tempfile, Aspose.Pdf.PdfFormat.PDF_A_2B);
						tempPdfA2b.Convert(tempfile, Aspose.Pdf.PdfFormat.PDF_A_2B, Aspose.Pdf.ConvertErrorAction.None);
						tempPdfA2b.Save(result);
						break;
					case DocumentTemplatesExportFormats.PDFA3a:
						this._document.Save(tempXlsx, new PdfSaveOptions());
						var tempPdfA3a = new Aspose.Pdf.Document(tempXlsx);
						tempPdfA3a.Validate(tempfile, Aspose.Pdf.PdfFormat.PDF_A_3A);
						tempPdfA3a.Convert(tempfile, Aspose.Pdf.PdfFormat.PDF_A_3A, Aspose.Pdf.ConvertErrorAction.None);
						tempPdfA3a.Save(result);
						break;
					case DocumentTemplatesExportFormats.PDFA3b:
						this._document.Save(tempXlsx, new PdfSaveOptions());
						var tempPdfA3b = new Aspose.Pdf.Document(tempXlsx);
						tempPdfA3b.Validate(tempfile, Aspose.Pdf.PdfFormat.PDF_A_3B);
						tempPdfA3b.Convert(tempfile, Aspose.Pdf.PdfFormat.PDF_A_3B, Aspose.Pdf.ConvertErrorAction.None);
						tempPdfA3b.Save(result);
						break;
					default:
						// Any format without its own case returns the workbook as xlsx bytes.
						this._document.Save(result, SaveFormat.Xlsx);
						break;
				}
				// ToArray is evaluated before finally disposes result, so the returned bytes
				// remain valid.
				return result.ToArray();

			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				if (result != null)
				{
					result.Dispose();
				}
				if (tempXlsx != null)
				{
					tempXlsx.Dispose();
				}

				// Runs on success and on failure. File.Delete does not throw when the file does
				// not exist.
				File.Delete(tempfile);
			}
		}

		#region IDisposable members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public bool HasMacros()
		{
			return false;
		}

		#endregion

		#endregion

		#region IDisposable members

		protected virtual void Dispose(bool disposing)
		{
			if (disposing && _document == null)
			{
				_document = null;
			}
		}

		#endregion

		#region auxiliar methods

		protected void IfNotLoadRaiseException()
		{
			if (this._document == null)
			{
				throw new InvalidOperationException("Document not Loaded");
			}
		}

		protected static void IfEmptyRaiseException(string value)
		{
			// A null path throws NullReferenceException from Equals, not this
			// InvalidOperationException.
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
		/// If the path contains the file this one obtain the file name and path, 
		/// otherwise will asign as fileName the path and will obtain the path using the assembly.
		/// </summary>
		/// <param name="path">
		/// Path and file
		/// </param>
		private void AssignFileNameAndPathName(string path)

		{
			// Splits at the last backslash, and PathFile keeps that backslash. For example,
			// C:\t\a.xlsx gives FileName a.xlsx and PathFile C:\t\. Without a backslash, PathFile
			// is the directory of the assembly's CodeBase.
			if (path.Contains("\\"))
			{
				this.FileName = path.Substring(path.LastIndexOf("\\") + 1);
				this.PathFile = path.Substring(0, path.LastIndexOf("\\") + 1);
			}
			else
			{
				this.FileName = path;
				this.PathFile =
					Path.GetDirectoryName(
						Assembly.GetAssembly(GetType()).CodeBase);
			}
		}

		#endregion
	}
}
