using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Permissions;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.Persistence;
using Messages = PrireNor.PM.Resources.Documentation.Generation.Messages;

namespace PrireNor.PM.BusinessLogic.Documentation
{
    /// <summary>
    /// Walks a model and drives one output generator (Word, PDF, HTML, XML, SharePoint, Wiki) through its
    /// Open/Close sections: front page, table of contents, then one section per diagram chosen in the
    /// documentation settings, the participants section, and at last the publication for the generators that publish.
    /// </summary>
    public class DocumentationGenerator
    {
        private readonly IDocumentationGenerator _generator;

        public DocumentationGenerator(IDocumentationGenerator generator, bool ignoreFormat)
        {
            _generator = generator;
            _generator.IgnoreFormat = ignoreFormat;
        }

        /// <summary>
        /// The output generator this documentation run drives.
        /// </summary>
        public IDocumentationGenerator Generator
        {
            get { return _generator; }
        }

        public string ExportPath
        {
            get { return _generator.ExportPath; }
            set { _generator.ExportPath = value; }
        }

        public string DocLibrary
        {
            get { return _generator.DocLibrary; }
            set { _generator.DocLibrary = value; }
        }

        public DocumentationLogoManager DocLogoManager
        {
            get { return _generator.DocLogoManager; }
            set { _generator.DocLogoManager = value; }
        }

        public IProgressTracker ProgressTracker
        {
            get { return _generator.ProgressTracker; }
            set { _generator.ProgressTracker = value; }
        }

        /// <summary>
        /// Publication target (SharePoint site or wiki server) and its credentials.
        /// </summary>
        public string Server { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Wiki namespace the pages are published under.
        /// </summary>
        public string Namespace { get; set; }

        /// <summary>
        /// Wiki category of the published pages.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Generates the documentation of the diagrams that have documentation settings (all diagrams when
        /// no settings are given). Images and their bounds are keyed by diagram id. With forceClose the
        /// generator is closed without finishing the document (ForceClose), else Close writes it.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void generate(DiagramModel project, Dictionary<string, DiagramDocumentationSettings> documentationSettings,
            Hashtable images, Dictionary<string, RectangleF> imageBounds, bool forceClose)
        {
            string tempImagesPath = PersistenceUtil.GetNewTempFolder();
            _generator.PublishDate = DateTime.Now;

            _generator.Open(project, images, ExportPath);
            _generator.BuildFrontPage(project.Name);
            _generator.SetPageHeader(project.Name);
            _generator.SetPageFooter(Messages.PageNumberLabel, Messages.PageNumberLabelOf, project.Name);
            _generator.CreateTOC(Messages.TableOfContentsLabel);
            _generator.SetProjectTitle(project.Name);
            if (!string.IsNullOrEmpty(Category))
            {
                _generator.SetCategory(Category);
            }

            _generator.OpenDiagrams();
            int written = 0;
            foreach (Collaboration diagram in project.Diagrams)
            {
                string diagramId = diagram.Id.ToString();
                if (documentationSettings != null && !documentationSettings.ContainsKey(diagramId))
                {
                    continue;
                }

                RectangleF bounds = RectangleF.Empty;
                if (imageBounds != null)
                {
                    imageBounds.TryGetValue(diagramId, out bounds);
                }

                _generator.OpenDiagram(diagram);
                _generator.SetDiagramDocumentation(project, diagram, images, tempImagesPath, Namespace, bounds);
                _generator.CloseDiagram();

                DiagramDocumentationSettings diagramSettings;
                if (documentationSettings != null && documentationSettings.TryGetValue(diagramId, out diagramSettings) && diagramSettings != null)
                {
                    WriteProcesses(project, diagram, diagramSettings, bounds, tempImagesPath);
                }
                written++;

                if (ProgressTracker != null)
                {
                    ProgressTracker.Value++;
                }
            }
            _generator.CloseDiagrams();
            // The participants section follows the diagrams written; the Wiki generator stores the last diagram's page when it opens.
            if (written > 0)
            {
                _generator.OpenParticipants();
                _generator.CloseParticipants();
            }
            _generator.UpdateTOC();

            if (forceClose)
            {
                _generator.ForceClose();
                return;
            }

            _generator.Close();

            // Only the generators that publish (SharePoint, Wiki) do anything here.
            _generator.Publish(Server, User, Password, Namespace);
        }

        /// <summary>
        /// The processes (pools and subprocesses) chosen for a diagram and, of each, the elements chosen:
        /// title and icon, their area on the diagram image (image coordinates: the diagram's bounds are its
        /// origin), description and documentation properties. Pools and elements follow the diagram, under
        /// its Processes, where the pages and documents look for them.
        /// </summary>
        private void WriteProcesses(DiagramModel project, Collaboration diagram, DiagramDocumentationSettings settings,
            RectangleF bounds, string tempImagesPath)
        {
            string diagramId = diagram.Id.ToString();
            _generator.OpenProcesses();
            foreach (ProcessDocSettings process in settings.Settings)
            {
                if (process.Process == null || process.Elements.Count == 0)
                {
                    continue;
                }

                bool embedded = process.Process is SubProcess;
                _generator.OpenProcess(diagramId, process.ProcessId, embedded, diagram.DisplayName);
                _generator.SetProcessTitle(NameOf(process.Process), SaveIcon(process.Process, tempImagesPath));
                if (!embedded)
                {
                    WriteArea(process.Process, bounds);
                }
                _generator.CloseProcess();

                _generator.OpenElements();
                foreach (IGraphicalElement element in process.Elements)
                {
                    _generator.OpenElement(diagramId, embedded ? process.ProcessId : null);
                    _generator.SetElementTitle(NameOf(element), SaveIcon(element, tempImagesPath), element.Id.ToString());
                    WriteArea(element, bounds);
                    BaseElement baseElement = element as BaseElement;
                    if (baseElement != null && !string.IsNullOrEmpty(baseElement.Documentation))
                    {
                        _generator.OpenDescription();
                        _generator.SetDescription(Messages.DescriptionText, baseElement.Documentation);
                        _generator.CloseDescription();
                    }
                    DocumentationUtil.ProcessDocumentation(_generator, element, project, false);
                    _generator.CloseElement();
                }
                _generator.CloseElements();
            }
            _generator.CloseProcesses();
        }

        private static string NameOf(IGraphicalElement element)
        {
            BaseElement baseElement = element as BaseElement;
            string name = baseElement == null ? null : baseElement.DisplayName;
            return string.IsNullOrEmpty(name) ? Messages.DefaultElementName : name;
        }

        private void WriteArea(IGraphicalElement element, RectangleF bounds)
        {
            GraphicalProperties properties = element.GraphicalProperties;
            if (properties == null)
            {
                return;
            }
            float x = properties.X - bounds.X;
            float y = properties.Y - bounds.Y;
            _generator.SetGraphicalProperties(x, y, x + properties.Width, y + properties.Height,
                NameOf(element), element.GetType().FullName, element.Id.ToString());
        }

        /// <summary>
        /// The element kind's 16-pixel icon, saved in the run's temporary folder (the pages copy it).
        /// </summary>
        private static string SaveIcon(IGraphicalElement element, string tempImagesPath)
        {
            GraphicalElementBase graphical = element as GraphicalElementBase;
            string path = System.IO.Path.Combine(tempImagesPath, element.Id + ".png");
            Bitmap icon = graphical == null ? null : PrireNor.PM.Resources.General.ShapeTypeUtil.Load16(new ElementDescriptor { Type = graphical.ElementType });
            using (Bitmap image = icon == null ? new Bitmap(16, 16) : new Bitmap(icon))
            using (System.IO.FileStream file = System.IO.File.Create(path))
            {
                image.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }
    }
}
