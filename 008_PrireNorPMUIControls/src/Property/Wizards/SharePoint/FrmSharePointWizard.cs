/*
 * Builds a four-page publishing wizard and keeps no state of its own: every public property reads
 * or writes a field of one of the page objects. The pages run in a fixed order: diagram order and
 * choice, element choice, server and credentials, then the library folder. Callers set
 * DiagramModel and the starting values before showing the form, and read the results from the same
 * properties afterwards. Page 2 is refilled from page 1 each time page 1 is left, through
 * OnPageChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Vision.Forms.Wizard.SequentialWizard;

using PrireNor.PM.UI.Controls.Property.Wizards.CommonSteps;
using PrireNor.PM.UI.Controls.Property.Wizards.SharePoint.Steps;
using PrireNor.PM.UI.Controls.Property.Logic;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.Property.Wizards.SharePoint
{
    /// <summary>
    /// Publishes the documentation to a SharePoint document library, as the wiki wizard does to a
    /// wiki: diagrams in order, their elements, the server and its credentials, the library folder.
    /// </summary>
    public class FrmSharePointWizard : HelpFormSequentialWizard
    {
        /// <summary>
        /// The four page objects are created once in the constructor and are the only storage
        /// behind the properties below; the first two are protected, so derived wizards can reach
        /// them.
        /// </summary>
        protected Step1_SortDiagrams m_step1;
        protected Step2_SelectElements m_step2;
        private LocationServer m_step3;
        private DocumentLibrary m_step4;

        /// <summary>
        /// The documentation manager goes to page 2 only; no other page receives it.
        /// </summary>
        public FrmSharePointWizard(IDocumentationManager documentationManager)
        {
            this.Text = CaptionStrings.PublishToSharePoint;
            this.MaximizeBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // The size of its twin, the wiki wizard, so that its pages show whole.
            this.ClientSize = new System.Drawing.Size(842, 590);
            // As in the wiki wizard, no help icon: it lay over the first letters of the page titles.
            this.IsHelpIconVisible = false;

            // The pages must exist before any property is used, because every property
            // dereferences one of these fields.
            m_step1 = new Step1_SortDiagrams();
            m_step2 = new Step2_SelectElements();
            m_step3 = new LocationServer();
            m_step4 = new DocumentLibrary();

            // AddPage order is the order the pages are shown in; page 2 only gets its diagrams
            // once page 1 has been left.
            PagesContainer.AddPage(m_step1);
            PagesContainer.AddPage(m_step2);
            PagesContainer.AddPage(m_step3);
            PagesContainer.AddPage(m_step4);

            PagesContainer.BackButtonText = CaptionStrings.Wizard_BacklButton;
            PagesContainer.CancelButtonText = CaptionStrings.Wizard_CancelButton;
            PagesContainer.NextButtonText = CaptionStrings.Wizard_NextButton;
            PagesContainer.FinishButtonText = CaptionStrings.Wizard_FinishButton;

            // This is set after the pages are added, so the page has to accept its manager after
            // construction.
            m_step2.DocumentationManager = documentationManager;
        }

        /// <summary>
        /// The hidden attributes keep the designer from showing or serializing these values, which
        /// live only on pages built at run time.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PrireNor.PM.BusinessEntities.BPMN20.CollaborationCollection DiagramCollection
        {
            // Only page 1 receives this collection; page 2 gets its own collection from page 1's
            // SelectedDiagramsCollection when page 1 is left.
            get { return m_step1.DiagramCollection; }
            set { m_step1.DiagramCollection = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> SelectedDiagrams
        {
            // Backed by page 1 alone; page 2 never sees this list directly.
            get { return m_step1.SelectedDiagrams; }
            set { m_step1.SelectedDiagrams = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, BusinessEntities.Documentation.DiagramDocumentationSettings> DocumentationSettings
        {
            // Read-only here: page 2's dictionary is replaced by page 1's GetDocumentationSettings
            // every time page 1 is left, so this returns whatever page 2 holds at that moment.
            get { return m_step2.DocumentationSettings; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PrireNor.PM.BusinessEntities.DiagramModel DiagramModel
        {
            get { return m_step1.DiagramModel; }
            set
            {
                // The setter fans out to pages 1, 2 and 4, not to the server page; the getter
                // reads page 1 only.
                m_step1.DiagramModel = value;
                m_step2.DiagramModel = value;
                m_step4.DiagramModel = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Server
        {
            // Server, User and Password are held only by page 3; the form keeps no copy of the
            // credentials.
            get { return m_step3.Server; }
            set { m_step3.Server = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string User
        {
            get { return m_step3.User; }
            set { m_step3.User = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Password
        {
            get { return m_step3.Password; }
            set { m_step3.Password = value; }
        }

        /// <summary>The folder of the document library the documentation is published to.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DocumentLibrary
        {
            // The property is named after the page type but maps to that page's Path.
            get { return m_step4.Path; }
            set { m_step4.Path = value; }
        }

        protected override void OnPageChanged(PageChangeEventArgs e)
        {
            // The base handling runs first; page 2 is then refilled if the page just left is page
            // 1.
            base.OnPageChanged(e);

            // The check is by type, so only leaving m_step1 triggers the refill, whichever
            // direction the user moves.
            if (e.OldPage is Step1_SortDiagrams)
            {
                // ActualDiagram is cleared before the settings and collection are swapped, so no
                // diagram from an earlier selection stays current on page 2.
                m_step2.ActualDiagram = null;
                m_step2.DocumentationSettings = m_step1.GetDocumentationSettings();
                m_step2.DiagramCollection = m_step1.SelectedDiagramsCollection;
            }
        }
    }
}
