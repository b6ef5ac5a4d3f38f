using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using Aspose.Words;

namespace PrireNor.PM.BusinessLogic.Documentation
{
    /// <summary>
    /// Word output: the document XML the XMLGenerator builds, written as a Word document by
    /// Aspose.Words (a stand-in here, which writes paragraphs of text): the front page, then every
    /// title and text of the diagrams, processes and elements in reading order. A .docx template
    /// chosen in the settings is the document's start; a .dot template is not read by the stand-in.
    /// </summary>
    public class WordGenerator : XMLGenerator
    {
        private static readonly HashSet<string> TextNodes = new HashSet<string>
        {
            "DocTitle", "CompanyName", "Title1", "Title2", "Title3", "Title4", "Title5", "Title6", "title",
            "VersionLabel", "Version", "AuthorLabel", "Author", "Content"
        };

        private readonly Form _parentForm;

        public WordGenerator(Form parentForm)
        {
            _parentForm = parentForm;
        }

        /// <summary>
        /// Form that owns the dialogs of the Word run.
        /// </summary>
        public Form ParentForm
        {
            get { return _parentForm; }
        }

        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public override void Close()
        {
            base.Close();

            var xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(xmlContent.ToString().Replace("&nbsp;", "&#160;"));

            string template = model == null ? null : model.DocumentationSettings.WordTemplatePath;
            Document document = !string.IsNullOrEmpty(template) && File.Exists(template) &&
                                (template.EndsWith(".docx", StringComparison.OrdinalIgnoreCase) || template.EndsWith(".dotx", StringComparison.OrdinalIgnoreCase))
                ? new Document(template)
                : new Document();

            foreach (XmlElement element in xml.DocumentElement.SelectNodes("//*"))
            {
                if (!TextNodes.Contains(element.Name) || element.SelectSingleNode("ancestor::Content") != null) continue;
                string text = element.InnerText.Trim();
                if (text.Length == 0) continue;
                var paragraph = new Paragraph();
                paragraph.AppendChild(new Run(text));
                document.AppendChild(paragraph);
            }

            document.Save(ExportPath);
        }
    }
}
