/*
 * Keeps a plain-text document in a StringBuilder and implements IDocument over it. Save and
 * ToBytes write UTF-8 without a byte order mark, ToImage renders the whole text to one bitmap, and
 * Export builds a one-page PDF with Aspose or returns the raw bytes. _document is null until Load
 * or SetText runs. Every member that reads the text checks for that and throws
 * InvalidOperationException, and Dispose sets the field back to null.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using Path = System.IO.Path;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates.Txt
{
	/// <summary>
	/// Plain-text document, the TXT counterpart of XlsxDocument and DocxDocument: the whole text is
	/// held in memory, read and written as UTF-8 (a byte order mark on load picks the encoding).
	/// </summary>
	public class TxtDocument : IDocument
	{
		/// <summary>
		/// Null means the document is not loaded.
		/// </summary>
		protected StringBuilder _document;

		#region IDocument members

		public string FileName { get; set; }
		public string PathFile { get; set; }
		public string NativeFormatExtension { get { return "txt"; } }

		public void Save(string path)
		{
			// Path checks come first; FileName and PathFile change only after the write succeeds.
			IfEmptyRaiseException(path);
			IfNotLoadRaiseException();

			File.WriteAllBytes(path, ToBytes());
			AssignFileNameAndPathName(path);
		}

		public void Load(string path)
		{
			IfEmptyRaiseException(path);
			// If the read fails, the previous text and names are kept.
			Load(File.ReadAllBytes(path));
			AssignFileNameAndPathName(path);
		}

		public void Load(byte[] documentBytes)
		{
			IfNullRaiseException(documentBytes);
			using (var reader = new StreamReader(new MemoryStream(documentBytes), Encoding.UTF8, true))
			{
				// The previous text is replaced as a whole.
				this._document = new StringBuilder(reader.ReadToEnd());
			}
		}

		public byte[] ToBytes()
		{
			IfNotLoadRaiseException();
			// Encoding.UTF8.GetBytes emits no byte order mark, so a saved file starts directly
			// with the text.
			return Encoding.UTF8.GetBytes(_document.ToString());
		}

		public Image[] ToImage(ImageFormat format)
		{
			IfNotLoadRaiseException();
			var text = _document.ToString();
			using (var font = new Font(FontFamily.GenericMonospace, 10))
			{
				SizeF size;
				using (var measure = new Bitmap(1, 1))
				using (var graphics = Graphics.FromImage(measure))
				{
					// Empty text is measured as one space, so the bitmap never has a zero width or
					// height.
					size = graphics.MeasureString(text.Length == 0 ? " " : text, font);
				}
				// Sizes are rounded up and given one extra pixel: a measure of 100.2 by 15.4 gives
				// a 102 by 17 bitmap.
				var bitmap = new Bitmap((int)Math.Ceiling(size.Width) + 1, (int)Math.Ceiling(size.Height) + 1);
				using (var graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
					graphics.DrawString(text, font, Brushes.Black, 0, 0);
				}
				// The page is handed back in the asked format, as the other documents do.
				var stream = new MemoryStream();
				bitmap.Save(stream, format);
				bitmap.Dispose();
				stream.Position = 0;
				return new[] { Image.FromStream(stream) };
			}
		}

		public byte[] Export(DocumentTemplatesExportFormats exportFormat)
		{
			IfNotLoadRaiseException();

			switch (exportFormat)
			{
				case DocumentTemplatesExportFormats.PDF:
					// The whole text goes in as a single fragment on one added page.
					using (var result = new MemoryStream())
					{
						var pdfDocument = new Aspose.Pdf.Document();
						var page = pdfDocument.Pages.Add();
						page.Paragraphs.Add(new Aspose.Pdf.Text.TextFragment(GetText()));
						pdfDocument.Save(result);
						return result.ToArray();
					}
				// Every format other than PDF returns the same UTF-8 bytes as ToBytes.
				default:
					return ToBytes();
			}
		}

		public bool HasMacros()
		{
			return false;
		}

		#endregion

		/// <summary>
		/// Replaces the whole text; the document counts as loaded afterwards.
		/// </summary>
		public void SetText(string text)
		{
			// Null throws ArgumentNullException; an empty string is accepted and counts as loaded.
			IfNullRaiseException(text);
			this._document = new StringBuilder(text);
		}

		public string GetText()
		{
			IfNotLoadRaiseException();
			return _document.ToString();
		}

		#region IDisposable members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the text is released, so any later read throws "Document not Loaded".
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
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
			// Only the exact empty string is rejected; a path of spaces passes this check.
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

		private void AssignFileNameAndPathName(string path)
		{
			// Splits at the last backslash: "a\b\c.txt" gives FileName "c.txt" and PathFile
			// "a\b\", with the trailing backslash kept.
			if (path.Contains("\\"))
			{
				this.FileName = path.Substring(path.LastIndexOf("\\") + 1);
				this.PathFile = path.Substring(0, path.LastIndexOf("\\") + 1);
			}
			else
			{
				// Without a backslash the whole path is the file name, and the folder is the one
				// derived from the assembly's CodeBase.
				this.FileName = path;
				this.PathFile = Path.GetDirectoryName(Assembly.GetAssembly(GetType()).CodeBase);
			}
		}

		#endregion
	}
}
