/*
 * Picks the template server for a document format through a lazily built singleton whose
 * constructor calls the document-generator license setup.
 */
using Prirenor.MD.BusinessLogic.DocumentTemplates;
using PrireNor.DocumentTemplates.Docx;
using PrireNor.DocumentTemplates.Txt;
using PrireNor.DocumentTemplates.Xlsx;
using Prirenor.UtilCommon.Licenses;

namespace PrireNor.DocumentTemplates.Factory
{
    public class DocumentTemplateFactory
    {
        private static DocumentTemplateFactory _instance;

        public static DocumentTemplateFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DocumentTemplateFactory();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get the factory.
        /// </summary>
        private DocumentTemplateFactory()
        {
            LicenseManager.Instance.LicenseDocumentGeneratorComponent();
        }

        /// <summary>
        /// documentFormat is matched exactly and case-sensitively. "DOCX" and "DOTX" share the Word
        /// server, "XLSX" and "XLTX" share the Excel one, and "TXT" gets the text one. Anything
        /// else, "docx" included, returns null.
        /// </summary>
        public IDocumentTemplateServer CreateDocumentTemplate(string documentFormat)
        {
            IDocumentTemplateServer documentTemplate = null;

            switch (documentFormat)
            {
                case "DOCX":
                    documentTemplate = new DocxDocumentTemplateServer();
                    break;

                case "DOTX":
                    documentTemplate = new DocxDocumentTemplateServer();
                    break;

                case "XLSX":
                    documentTemplate = new XlsxDocumentTemplateServer();
                    break;

                case "XLTX":
                    documentTemplate = new XlsxDocumentTemplateServer();
                    break;

                case "TXT":
                    documentTemplate = new TxtDocumentTemplateServer();
                    break;
            }

            return documentTemplate;
        }
    }
}
