/*
 * Carries a model's documentation choices and deep-copies them through CopyFrom, which Clone
 * reuses on a fresh instance. Both lists start empty, so a new object is ready to fill.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.Documentation
{
    /// <summary>
    /// Documentation settings of a model: the settings of each diagram, the diagrams selected for
    /// documentation, and the output paths and page orientation last used. Stored as
    /// DocumentationSettings.xml.
    /// </summary>
    [Serializable]
    public class DocumentationSettings : ICopiable
    {
        public DocumentationSettings()
        {
            DiagramDocumentationSettings = new List<DiagramDocumentationSettings>();
            SelectedDiagramsInDocumentation = new List<string>();
        }

        public List<DiagramDocumentationSettings> DiagramDocumentationSettings { get; set; }

        public List<string> SelectedDiagramsInDocumentation { get; set; }

        public bool ChangeDocumentationSettings { get; set; }

        public string HtmlPath { get; set; }

        public string PdfPath { get; set; }

        public string WordPath { get; set; }

        public string WordTemplatePath { get; set; }

        /// <summary>
        /// "Portrait" or "Landscape".
        /// </summary>
        public string DiagramOrientation { get; set; }

        public void CopyFrom(object obj)
        {
            DocumentationSettings prototype = obj as DocumentationSettings;
            // Anything that is not a DocumentationSettings, null included, leaves this object
            // unchanged.
            if (prototype == null)
            {
                return;
            }
            // A new list is built and each diagram's settings are cloned into it, so later edits
            // to the copy do not reach the prototype's entries; the prototype's two lists must not
            // be null.
            DiagramDocumentationSettings = new List<DiagramDocumentationSettings>();
            foreach (DiagramDocumentationSettings settings in prototype.DiagramDocumentationSettings)
            {
                DiagramDocumentationSettings.Add((DiagramDocumentationSettings)settings.Clone());
            }
            // The names go into a separate list, so adding or removing entries on one side does
            // not affect the other; the string instances themselves are shared, since strings are
            // immutable.
            SelectedDiagramsInDocumentation = new List<string>(prototype.SelectedDiagramsInDocumentation);
            ChangeDocumentationSettings = prototype.ChangeDocumentationSettings;
            HtmlPath = prototype.HtmlPath;
            PdfPath = prototype.PdfPath;
            WordPath = prototype.WordPath;
            WordTemplatePath = prototype.WordTemplatePath;
            DiagramOrientation = prototype.DiagramOrientation;
        }

        public object Clone()
        {
            // Clone and CopyFrom share one copying path, so a property added to the class is
            // cloned as soon as CopyFrom handles it.
            DocumentationSettings cloned = new DocumentationSettings();
            cloned.CopyFrom(this);
            return cloned;
        }
    }
}
