using Prirenor.Metadata.Interop.DocumentTemplates;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    /// <summary>
    /// Target formats for Export; NATIVE keeps the document in its own format, the PDFA values pick
    /// a PDF/A conformance level.
    /// </summary>
    public enum DocumentTemplatesExportFormats
    {
        NATIVE,
        DOCX,
        PDF,
        PDFA1a,
        PDFA1b,
        PDFA2a,
        PDFA2b,
        PDFA3a,
        PDFA3b,
        /// <summary>
        /// DOCM is a macro-enabled format, which HasMacros helps decide on.
        /// </summary>
        DOCM
    }

    /// <summary>
    /// A loaded document that can be saved, converted to bytes or images, and exported; disposing
    /// it releases the loaded content.
    /// </summary>
    public interface IDocument : IDisposable
    {
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        string FileName { get; set; }

        /// <summary>
        /// Gets or sets the path file.
        /// </summary>
        /// <value>The path file.</value>
        string PathFile { get; set; }

        /// <summary>
        /// File extension of the document's own format, matching what Export gives for NATIVE.
        /// </summary>
        string NativeFormatExtension { get; }

        /// <summary>
        /// Saves the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        void Save(string path);

        /// <summary>
        /// Loads the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        void Load(string path);

        /// <summary>
        /// Loads the specified document bytes.
        /// </summary>
        /// <param name="documentBytes">The document bytes.</param>
        void Load(byte[] documentBytes);

        /// <summary>
        /// Returns bytes of document.
        /// </summary>
        byte[] ToBytes();

        /// <summary>
        /// Returns image of the document.
        /// </summary>
        Image[] ToImage(ImageFormat format);

        /// <summary>
        /// Exports the specified export format.
        /// </summary>
        /// <param name="exportFormat">The export format.</param>
        byte[] Export(DocumentTemplatesExportFormats exportFormat);

        /// <summary>
        /// Determines whether this instance has macros.
        /// </summary>
        bool HasMacros();
    }
}
