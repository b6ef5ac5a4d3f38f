/*
 * Maps a documentation output type to a DocumentationGenerator that wraps the matching
 * format-specific generator, passing ignoreFormat through unchanged to every generator it builds.
 */
using System;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessLogic.Documentation.PDF;

namespace PrireNor.PM.BusinessLogic.Documentation
{
    public class DocumentationGeneratorFactory
    {
        public DocumentationGenerator createDocumentationGenerator(DocumentationGenerationType docGenType, Form parentForm, bool ignoreFormat)
        {
            // FTP throws NotImplementedException. WORD and any value not listed fall through to
            // the default and get a Word generator, which is the only one that receives the parent
            // form.
            switch (docGenType)
            {
                case DocumentationGenerationType.PDF:
                    return new DocumentationGenerator(new PDFGenerator(),ignoreFormat);
                case DocumentationGenerationType.HTML:
                    return new DocumentationGenerator(new HTMLGenerator(),ignoreFormat);
                case DocumentationGenerationType.FTP:
                    throw new NotImplementedException("Documentation Generator not implemented");
                case DocumentationGenerationType.XML:
                    return new DocumentationGenerator(new XMLGenerator(), ignoreFormat);
                case DocumentationGenerationType.Sharepoint:
                    return new DocumentationGenerator(new SharepointGenerator(), ignoreFormat);
                case DocumentationGenerationType.Wiki:
                    return new DocumentationGenerator(new WikiGenerator(), ignoreFormat);
                case DocumentationGenerationType.WORD:
                default:
                    return new DocumentationGenerator(new WordGenerator(parentForm), ignoreFormat);
            }
        }
    }
}
