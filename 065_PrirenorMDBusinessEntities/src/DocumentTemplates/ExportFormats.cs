/*
 * Export output options: zero keeps the template's own format, and the rest are PDF variants.
 */
using System.Xml.Serialization;

namespace Prirenor.MD.BusinessEntities.DocumentTemplates
{
    public enum ExportFormats
    {
        SameAsTemplate = 0,
        PDF = 1,
        PDF_A1a = 2,
        PDF_A1b = 3,
        PDF_A2a = 4,
        PDF_A2b = 5,
        PDF_A3a = 6,
        PDF_A3b = 7,
    }
}
