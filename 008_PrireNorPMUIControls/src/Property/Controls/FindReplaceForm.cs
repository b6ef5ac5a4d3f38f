/*
 * Runs a find and replace dialog over a diagram model. Each search rebuilds a flat list of cloned
 * elements from every collaboration, then matches the search text without regard to case against
 * annotation text, the plain text of formatted artifacts, or display names. The Find tab steps
 * through the matches with the cursor in count and raises ShowElement for SelectedElement. The
 * Replace tab fills ElementsToReplace and raises ReplaceText; the form never edits text itself, so
 * the handler reads TextOld and TextNew. A user close hides the form, keeping its state.
 */
using System;
using System.Collections.Generic;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Property.Controls
{
    public partial class FindReplaceForm : DevComponents.DotNetBar.Office2007Form
    {

        DiagramModel _model;
        /// <summary>
        /// Holds the results of Clone for the model's elements, so matches are those copies, not
        /// the model's own objects; SearchElements replaces it on each search.
        /// </summary>
        List<GraphicalElementBase> elementList = new List<GraphicalElementBase>();
        /// <summary>
        /// Matches of the last search; text and tab changes set it to null, which Previous treats
        /// as no matches.
        /// </summary>
        List<GraphicalElementBase> elementsFound;
        List<GraphicalElementBase> elementsToReplace;
        /// <summary>
        /// Index of the shown match; -1 means none yet, so the first Find Next asks for index 0.
        /// </summary>
        int count = -1;
        /// <summary>
        /// Assigned only when a search has matches, so a search with none keeps the previous
        /// element.
        /// </summary>
        GraphicalElementBase selectedElement;
        public event EventHandler ShowElement;
        public event EventHandler ReplaceText;

        public FindReplaceForm()
        {
            InitializeComponent();
            if (tabControl.SelectedTab.Name == "tabItemFind")
            {
                this.CancelButton = btnCancel;
            }
            else if (tabControl.SelectedTab.Name == "tabItemReplace")
            {
                this.CancelButton = btnCancel2;
            }
            // Puts the form near the owner's lower right; an 800x600 owner and a 300x200 form give
            // (476, 328).
            if (Owner != null)
            {
                this.Location = new System.Drawing.Point(Owner.Width - this.Width - 24, Owner.Height - this.Height - 72);
            }
        }


        public DiagramModel DiagramModel
        {
            set
            {
                // A null model is ignored and the previous model stays in use.
                if (value != null)
                {
                    _model = value;
                    SearchElements();
                }
            }
        }


        public string TextOld
        {
            get { return uteFind2.Text; }
        }


        public string TextNew
        {
            get { return uteReplace.Text; }
        }


        public bool IsFind
        {
            // A change of tab fires SelectedTabChanged, which resets the cursor and the match
            // list.
            set
            {
                if (value)
                {
                    tabControl.SelectedTabIndex = 0;
                }
                else
                {
                    tabControl.SelectedTabIndex = 1;
                }
            }
        }


        public GraphicalElementBase SelectedElement
        {
            get { return selectedElement; }
        }


        public List<GraphicalElementBase> ElementsToReplace
        {
            get
            {
                // Created on first read so callers never get null before any replace.
                if (elementsToReplace == null)
                {
                    elementsToReplace = new List<GraphicalElementBase>();
                }
                return elementsToReplace;
            }
        }


        private void uteFind1_TextChanged(object sender, EventArgs e)
        {
            // The cursor in count is kept, so the next Find Next for the new text asks for the
            // index after the old one and wraps to 0 when past the end.
            btnPrevious.Enabled = false;
            if (uteFind1.Text.Length > 0)
            {
                btnFindNext1.Enabled = true;
            }
            else
            {
                btnFindNext1.Enabled = false;
            }
            elementsFound = null;
        }


        private void btnFindNext1_Click(object sender, EventArgs e)
        {
            string text = uteFind1.Text;
            // With count 2 this asks for index 3; if only three elements match, FindText wraps to
            // index 0.
            FindText(text, this.count + 1);
            if (selectedElement == null)
            {
                btnPrevious.Enabled = false;
            }
            else
            {
                btnPrevious.Enabled = true;
            }
        }


        private void btnPrevious_Click(object sender, EventArgs e)
        {
            // Steps back one, wrapping from the first match to the last: count 0 with four matches
            // gives 3. With no stored matches it falls back to 0.
            int position = this.count - 1;
            if (position < 0)
            {
                if (elementsFound != null && elementsFound.Count > 0) { position = elementsFound.Count - 1; }
                else
                {
                    position = 0;
                }
            }
            string text = uteFind1.Text;
            FindText(text, position);
        }


        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        private void uteFind2_TextChanged(object sender, EventArgs e)
        {
            if (uteFind2.Text.Length > 0)
            {
                btnReplace.Enabled = true;
                btnReplaceAll.Enabled = true;
                btnFindNext2.Enabled = true;
            }
            else
            {
                btnReplace.Enabled = false;
                btnReplaceAll.Enabled = false;
                btnFindNext2.Enabled = false;
            }
        }


        private void uteReplace_TextChanged(object sender, EventArgs e)
        {
            // Only the find text gates the buttons, so an empty replacement text is allowed.
            if (uteFind2.Text.Length > 0)
            {
                btnReplace.Enabled = true;
                btnReplaceAll.Enabled = true;
                btnFindNext2.Enabled = true;
            }
            else
            {
                btnReplace.Enabled = false;
                btnReplaceAll.Enabled = false;
                btnFindNext2.Enabled = false;
            }
        }


        private void btnFindNext2_Click(object sender, EventArgs e)
        {
            string text = uteFind2.Text;
            FindText(text, this.count + 1);
        }


        private void btnReplace_Click(object sender, EventArgs e)
        {
            // With nothing shown yet, a search runs first so there is an element to replace.
            if (selectedElement == null)
            {
                btnFindNext2_Click(sender, e);
            }
            if (selectedElement != null)
            {
                // Only the shown element is passed on, not every match.
                this.elementsToReplace = new List<GraphicalElementBase>();
                this.elementsToReplace.Add(selectedElement);
                OnReplaceText(this, new EventArgs());
            }
        }


        private void btnReplaceAll_Click(object sender, EventArgs e)
        {
            // Every current match is passed on, whatever the cursor points at.
            this.elementsToReplace = getElementsWithTextFound(uteFind2.Text);
            OnReplaceText(this,new EventArgs());
        }


        private void btnCancel2_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        void CopyToElementList(List<GraphicalElementBase> list)
        {
            // A null or empty list adds nothing.
            if (list != null && list.Count > 0)
            {
                foreach (GraphicalElementBase el in list)
                {
                    GraphicalElementBase newel = el.Clone() as GraphicalElementBase;
                    elementList.Add(newel);
                }
            }
        }


        void FindText(string findText, int position)
        {
            // The list is rebuilt on each search so edits to the model since the last one are
            // seen.
            SearchElements();
            this.elementsFound = getElementsWithTextFound(findText);
            if (this.elementsFound != null)
            {
                // An index past the end or -1 wraps to 0; with no matches count becomes 0 and the
                // shown element is unchanged.
                if (elementsFound.Count <= position || position==-1)
                {
                    position = 0;
                }
                if (elementsFound.Count > 0)
                {
                    selectedElement = elementsFound[position];
                }
                this.count = position;
            }
            // Fires whenever an element is held, so a search with no matches raises ShowElement
            // again for the previous element.
            if (selectedElement != null)
            {
                OnShowElement(this, new EventArgs());
            }
        }


        List<GraphicalElementBase> getElementsWithTextFound(string text)
        {
            // Writes the field as well as returning the list, and rebuilds the element list itself
            // so Replace All works without a prior search.
            this.elementsFound = new List<GraphicalElementBase>();
            SearchElements();
            foreach (GraphicalElementBase element in elementList)
            {
                if (element.ElementType == ElementType.TextAnnotation)
                {
                    // Both sides are lowered, so "TASK" matches "task"; an empty search text
                    // matches any non-empty text, since Contains of an empty string is true.
                    if (!String.IsNullOrEmpty(((TextAnnotation)element).Text.Content) && ((TextAnnotation)element).Text.Content.ToLower().Contains(text.ToLower()))
                    {
                        elementsFound.Add(element);
                    }
                }
                else if(element.ElementType == ElementType.FormattedTextArtifact)
                {
                    FormattedTextArtifact formatTextElement = (FormattedTextArtifact)element;
                        // A RichTextBox turns the stored RTF into plain text so formatting codes
                        // never count as matches.
                        System.Windows.Forms.RichTextBox richTextBox = new System.Windows.Forms.RichTextBox();
                    richTextBox.Rtf = formatTextElement.Text;

                    string textFormat = richTextBox.Text;
                    if (!String.IsNullOrEmpty(textFormat) && textFormat.ToLower().Contains(text.ToLower()))
                    {
                        elementsFound.Add(element);
                    }
                }
                else if(!String.IsNullOrEmpty(element.DisplayName) && element.DisplayName.ToLower().Contains(text.ToLower()))
                {
                    elementsFound.Add(element);
                }
                
            }
            return elementsFound;
        }


        private void tabControl_SelectedTabChanged(object sender, TabStripTabChangedEventArgs e)
        {
            if (tabControl.SelectedTab.Name=="tabItemFind")
            {
                this.CancelButton = btnCancel;
            }
            else if (tabControl.SelectedTab.Name == "tabItemReplace")
            {
                this.CancelButton = btnCancel2;
            }
            // Each tab starts its search again from the first match.
            count = -1;
            elementsFound = null;
        }

        void SearchElements()
        {
            // Without a model the previous list is kept.
            if (_model != null)
            {
                elementList = new List<GraphicalElementBase>();
                foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration collaboration in _model.Diagrams)
                {
                    //copy all root elements into elementList
                    CopyToElementList(BPMN20ModelUtil.GetElements(collaboration));
                    //participants
                    List<GraphicalElementBase> listElements = new List<GraphicalElementBase>();
                    // Participants and DataObject artifacts are added on top of the elements from
                    // GetElements.
                    foreach (Participant participant in collaboration.Participants)
                    {
                        listElements.Add(participant);
                    }
                    //data objects
                    foreach (Artifact artifact in collaboration.Artifacts)
                    {
                        if (artifact.ElementType == ElementType.DataObject)
                        {
                            listElements.Add(artifact);
                        }
                    }
                    CopyToElementList(listElements);
                    //copy sub process elements
                    List<SubProcess> listSubprocess = BPMN20ModelUtil.GetSubProcesses(collaboration, true);
                    // Adds the graphical elements of each subprocess that GetSubProcesses returns.
                    foreach (SubProcess subprocess in listSubprocess)
                    {
                        CopyToElementList(subprocess.GraphicalElements);
                    }


                }
            }
            
        }

        private void FindReplaceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close is cancelled and the form only hidden, so the cancel buttons and the close
            // box keep the form, its text boxes and its search position for the next time it is
            // shown.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Visible = false;
            }
        }


        /// <summary>
        /// The sender is always this form, whatever is passed in.
        /// </summary>
        protected virtual void OnShowElement(object sender, EventArgs e)
        {
            if (ShowElement != null)
            {
                ShowElement(this, e);
            }
        }

        protected virtual void OnReplaceText(object sender, EventArgs e)
        {
            if (ReplaceText != null)
            {
                ReplaceText(this, e);
            }
        }
    }
}
