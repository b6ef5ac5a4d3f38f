/*
 * Holds a list of per-process documentation settings plus an untyped element reference, and
 * converts both ways to DiagramDocumentationSettings. The copy constructor, Clone and CopyFrom
 * share one path: CopyFrom keeps the same element reference but refills the list with each entry's
 * Clone() result. The query methods scan Settings in order and stop at the first match.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties
{
    /// <summary>
    /// Documentation settings.
    /// </summary>
    [Serializable]
    public class DocumentationSettings: ICopiable
    {
        /// <summary>
        /// Stored as object, so CreateDiagramDocumentationSettings casts it to IElement; null
        /// passes through that cast, but a non-null value of another type makes it throw.
        /// </summary>
        object element;

        #region Construtors

        /// <summary>
        /// Documentation settings.
        /// </summary>
        public DocumentationSettings()
        {
            Settings = new List<ProcessDocSettings>();
        }

        /// <summary>
        /// Documentation settings.
        /// </summary>
        public DocumentationSettings(DocumentationSettings prototype)
        {
            // The list must exist before CopyFrom runs, since CopyFrom clears and refills it.
            Settings = new List<ProcessDocSettings>();
            CopyFrom(prototype);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Graphical element.
        /// </summary>
        public object Element
        {
            get { return element; }
            set { element = value; }
        }

        /// <summary>
        /// Settings
        /// </summary>
        public List<ProcessDocSettings> Settings { get; private set; }

        #endregion

        /// <summary>
        /// Creates the diagram documentation settings object from a non-v2 object
        /// </summary>
        public DiagramDocumentationSettings CreateDiagramDocumentationSettings()
        {
            DiagramDocumentationSettings settings = new DiagramDocumentationSettings();
            settings.Element = (IElement)this.Element;

            foreach (ProcessDocSettings processDocSetting in this.Settings)
            {
                // Each entry is converted by its own CreateDocumentationProcessDocSettings, and
                // list order is kept.
                settings.Settings.Add(processDocSetting.CreateDocumentationProcessDocSettings());
            }

            return settings;
        }

        #region  Methods

        /// <summary>
        /// Determines if there's settings for the process.
        /// </summary>
        public bool ExistSetting(Guid id)
        {
            foreach (ProcessDocSettings settings in Settings)
            {
                // Returns true on the first entry whose Process.Id equals id; an empty list gives
                // false.
                if (settings.Process.Id == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines if there are processes with at least one element.
        /// </summary>
        public bool HaveElements()
        {
            foreach (ProcessDocSettings settings in Settings)
            {
                if (settings.Elements.Count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if a settings contain at least 1 element
        /// </summary>
        public bool ContainsElements()
        {
            // Gives the same answer as HaveElements, with an added null check on Settings before
            // scanning.
            bool returnValue = false;

            if (this.Settings != null)
            {
                foreach (ProcessDocSettings settings in this.Settings)
                {
                    if (settings.Elements.Count > 0)
                    {
                        returnValue = true;
                        break;
                    }
                }
            }

            return returnValue;
        }


        #endregion

        #region ICopiable Members

        /// <summary>
        /// Copies another DocSettings into this settings
        /// </summary>
        public void CopyFrom(object obj)
        {
            DocumentationSettings prototype = obj as DocumentationSettings;
            // A null or differently typed obj leaves this object unchanged.
            if (prototype != null)
            {
                // The element reference is shared with the prototype; the list is cleared first so
                // repeated copies do not pile up entries, then filled with each entry's Clone()
                // result.
                this.element = prototype.element;
                this.Settings.Clear();
                foreach (ProcessDocSettings settings in prototype.Settings)
                {
                    this.Settings.Add((ProcessDocSettings)settings.Clone());
                }
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Clone method.
        /// </summary>
        public object Clone()
        {
            // Goes through the copy constructor, which builds an empty list and then calls
            // CopyFrom.
            return new DocumentationSettings(this);
        }

        #endregion

        /// <summary>
        /// Creates a DocumentationSettings from a DiagramDocumentationSettings
        /// </summary>
        public static DocumentationSettings CreateFromDiagramDocumentationSettings(DiagramDocumentationSettings diagramDocSettings)
        {
            DocumentationSettings docSettings = new DocumentationSettings();
            // The element is handed over as is; diagramDocSettings is dereferenced here, so it
            // must not be null.
            docSettings.Element = diagramDocSettings.Element;

            foreach (PrireNor.PM.BusinessEntities.Documentation.ProcessDocSettings processDocSetting in diagramDocSettings.Settings)
            {
                // Each documentation-namespace entry is mapped to this namespace's
                // ProcessDocSettings by its static factory, in the same order.
                docSettings.Settings.Add(ProcessDocSettings.CreateFromDocumentationProcessDocSettings(processDocSetting));
            }

            return docSettings;
        }

    }
}
