/*
 * Shows a borderless form whose embedded web browser renders an HTML summary of one diagram
 * element. The constructor loads an empty HTML page and pumps messages until the body exists.
 * GenerateDocumentation then clears the body and appends fragments in a fixed order: icon, escaped
 * title, optional image artifact picture, description, performers resolved from the model's
 * resources, extended attribute values found through the owning collaboration, and BPMN specific
 * properties. Every Set helper builds a fragment with a StringBuilder and appends it to
 * Body.InnerHtml, so the browser body is the only state they share. Links are anchors whose href
 * is the id of a hidden input holding the real target, and the Navigating handler opens that
 * target instead of navigating.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using System.Windows.Forms;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Resources;
using PrireNor.PM.Resources.Documentation.Generation;
using PrireNor.PM.Resources.General;
using PrireNor.PM.UI.Controls.Common;

using Infragistics.Win.FormattedLinkLabel;

#endregion

namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Construction blocks until the browser has created its document body, so
    /// GenerateDocumentation and every helper below can dereference Document.Body without a null
    /// check.
    /// </summary>
    public class DocumentationForm : Form
    {
        #region Fields

        /// <summary>
        /// InitializeComponent never assigns this container, so Dispose skips it while it stays
        /// null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.ButtonX btnClose;
        /// <summary>
        /// The only rendering surface: a WebBrowser whose Document.Body.InnerHtml every helper
        /// appends to, and whose Navigating event is handled to open link targets.
        /// </summary>
        private System.Windows.Forms.WebBrowser ultraFormattedTextEditor1;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Creates the controls, then loads a minimal HTML shell and waits synchronously for it so
        /// the body element exists before any caller appends HTML.
        /// </summary>
        public DocumentationForm()
        {
            this.InitializeComponent();
            // Navigating to about:blank first makes the browser create a Document object, so the
            // following Write call has a target.
            this.ultraFormattedTextEditor1.Navigate("about:blank");
            this.ultraFormattedTextEditor1.Document.Write(string.Empty);
            // Setting DocumentText loads the shell asynchronously; the body element exists only
            // after that load finishes processing messages.
            this.ultraFormattedTextEditor1.DocumentText = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\"><HTML><HEAD><META content=\"text/html; charset=unicode\" http-equiv=Content-Type><META name=GENERATOR content=\"MSHTML 8.00.7600.16700\"></HEAD><BODY></BODY></HTML>";
            // Pumps the message queue until the body exists; without this loop the first InnerHtml
            // append would hit a null Body. The constructor does not return until the body
            // appears.
            while (this.ultraFormattedTextEditor1.Document.Body == null)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Rebuilds the displayed HTML for elem, using model to resolve performers, extended
        /// attributes and called processes. A null elem, or an element whose type is not in the
        /// list below, leaves the body empty. For a listed element model is dereferenced, so it
        /// must not be null then.
        /// </summary>
        public void GenerateDocumentation(GraphicalElementBase elem, DiagramModel model)
        {

            // Clearing first makes each call replace the previous element's documentation instead
            // of appending to it.
            this.ultraFormattedTextEditor1.Document.Body.InnerHtml = "";
            if (elem != null)
            {
                //types of elements we show documentation for
                if (elem is FlowNode ||
                    elem.ElementType == ElementType.Lane ||
                    elem.ElementType == ElementType.DataObject ||
                    elem.ElementType == ElementType.Milestone ||
                    elem is PrireNorArtifact ||
                    elem.ElementType == ElementType.DataStoreReference)
                {
                    // The outer condition guarantees one of the branches below assigns both
                    // values, so the empty defaults are only starting points.
                    String label = string.Empty;
                    String docText = string.Empty;


                    // FlowNode is tested first, so an element matching several conditions takes
                    // the first matching branch.
                    if (elem is FlowNode)
                    {
                        FlowNode fn = elem as FlowNode;
                        label = fn.DisplayName;
                        docText = elem.Documentation;
                    }
                    else if (elem.ElementType == ElementType.Lane)
                    {
                        Lane lane = elem as Lane;
                        label = lane.DisplayName;
                        docText = elem.Documentation;
                    }
                    else if (elem.ElementType == ElementType.DataObject)
                    {
                        PrireNor.PM.BusinessEntities.BPMN20.DataObject dataObject = elem as PrireNor.PM.BusinessEntities.BPMN20.DataObject;
                        label = dataObject.DisplayName;
                        docText = elem.Documentation;
                    }                  
                    else if (elem.ElementType == ElementType.DataStoreReference)
                    {
                        // A data store reference shows the name and documentation of the
                        // referenced data store, not its own; DataStore must be non-null here.
                        DataStoreReference dsr = (DataStoreReference)elem;
                        label = dsr.DataStore.DisplayName;
                        docText = dsr.DataStore.Documentation;
                    }
                    else if (elem.ElementType == ElementType.Milestone)
                    {
                        Milestone mil = elem as Milestone;
                        label = mil.DisplayName;
                        docText = elem.Documentation;
                    }
                    else if (elem is PrireNorArtifact)
                    {
                        PrireNorArtifact art = (PrireNorArtifact)elem;
                        label = art.DisplayName;
                        docText = elem.Documentation;
                    }

                    // The icon is appended before the title so both sit on one line; SetTitle then
                    // adds the line breaks that separate the heading from what follows.
                    SetElementImage(elem);
                    this.SetTitle(label);

                    //some extra care is needed for images                
                    if (elem.ElementType == ElementType.ImageArtifact)
                    {
                        // Image artifacts also show their picture at native size beneath the
                        // title, in addition to the 24px icon.
                        this.ultraFormattedTextEditor1.Document.Body.InnerHtml += this.SetImageArtifactImage((ImageArtifact)elem);
                    }

                    //Add documentation paragraph
                    if (!string.IsNullOrEmpty(docText))
                    {
                        // The documentation may be XHTML; SetDescription escapes it only when it
                        // is not, so rich text renders as markup.
                        this.SetDescription(Messages.DescriptionText, docText);
                    }

                    //Add the performers
                    if (elem is Activity)
                    {
                        // Performers are gathered into a comma separated list; for example two
                        // roles that resolve to resources named A and B give "A, B". Roles without
                        // a resource reference, or whose reference matches no resource in
                        // model.Resources, are skipped.
                        string performerNames = string.Empty;
                        Activity act = elem as Activity;
                        foreach (ResourceRole resRole in act.ResourceRoles)
                        {
                            string resourceRefBpmnId = BPMN20ModelUtil.GetResourceBpmnId(resRole);
                            if (!string.IsNullOrEmpty(resourceRefBpmnId))
                            {
                                Resource res = model.Resources.Find(delegate(Resource resource)
                                                            {
                                                                // Matches on BpmnId using string.CompareTo, a
                                                                // culture sensitive comparison where zero means
                                                                // equal; Find returns the first matching resource.
                                                                return resource.BpmnId.CompareTo(resourceRefBpmnId) == 0;
                                                            });
                                if (res != null)
                                {
                                    performerNames += (!string.IsNullOrEmpty(performerNames) ? ", " : "") + res.DisplayName;
                                }
                            }
                        }
                        // The performers heading is written only when at least one role resolved
                        // to a resource.
                        if (performerNames.Length > 0)
                        {
                            this.SetDescription(Messages.PerformersText, performerNames);
                        }
                    }

                    //Add the metadata
                    if (model.ExtendedAttributes.ContainsElementValues(elem.Id))
                    {
                        // Only elements with stored extended attribute values reach
                        // processDocumentation, which resolves them through the collaboration that
                        // contains the element.
                        this.processDocumentation(elem.Id, model, false);
                    }

                    //Add the other configuration
                    this.SetBPMNDocumentation(model, elem);
                }
            }
        }

        /// <summary>
        /// Wired to btnClose.Click in InitializeComponent; closes the form.
        /// </summary>
        void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion Methods

        #region Private Methods

        /// <summary>
        /// Returns a path under DiagramModel.TEMP_PATH to a 24x24 JPEG icon for elem, writing the
        /// file only once and reusing it on later calls. Image and custom artifacts key the file by
        /// element Id because their pictures differ per instance; every other element keys it by
        /// its element descriptor text, so all elements of one type share one icon file.
        /// </summary>
        private string getElementImage(GraphicalElementBase elem)
        {
            string fileName;
            string elementImageKey = string.Empty;
            System.Drawing.Image elementImage = null;

            if (elem.ElementType == ElementType.ImageArtifact)
            {
                ImageArtifact imageArtifact = (ImageArtifact)elem;
                elementImage = PrireNor.PM.BusinessLogic.Util.BitmapUtil.ResizeImage(imageArtifact.Picture, new System.Drawing.SizeF(24, 24));
                elementImageKey = imageArtifact.Id.ToString();
            }
            else if (elem.ElementType == ElementType.CustomArtifact)
            {
                CustomArtifact customArtifact = (CustomArtifact)elem;
                elementImage = PrireNor.PM.BusinessLogic.Util.BitmapUtil.ResizeImage(customArtifact.CustomArtifactType.Image, new System.Drawing.SizeF(24, 24));
                elementImageKey = customArtifact.Id.ToString();
            }
            else
            {
                ElementDescriptor type = ElementFactory.GetElementFactory().GetElementType(elem);
                elementImage = PrireNor.PM.Resources.General.ShapeTypeUtil.Load24(type);
                elementImageKey = type.ToString();
            }
            // No separator is inserted, so the key and ".jpg" are appended directly to TEMP_PATH
            // as given; a descriptor that prints as Task maps to TEMP_PATH + "Task.jpg".
            fileName = DiagramModel.TEMP_PATH + elementImageKey + ".jpg";

            // An existing file is never overwritten, so the first image saved under a key keeps
            // being shown for that key. A null image writes nothing, yet the path is still
            // returned and used as the img source.
            if (!File.Exists(fileName) && elementImage != null)
            {
                if (!Directory.Exists(DiagramModel.TEMP_PATH))
                {
                    // Creates the temp folder on first use so the Save call below has a directory
                    // to write into.
                    Directory.CreateDirectory(DiagramModel.TEMP_PATH);
                }
                elementImage.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
            }

            return fileName;
        }

        /// <summary>
        /// Appends a bold 11pt heading followed by two line breaks; also used for gateway gate
        /// names in SetBPMNDocumentation.
        /// </summary>
        private void SetTitle(string title)
        {
            // SecurityElement.Escape turns ampersands, angle brackets, quotes and apostrophes into
            // entities, so a display name cannot inject markup; an apostrophe becomes &apos;.
            title = SecurityElement.Escape(title);
            StringBuilder bb = new StringBuilder();
            bb.Append("<span vertical-align=\"middle\" style=\"font-family:Segoe UI;font-weight:bold;font-size:11pt;\">&nbsp;" + title + "</span><br/><br/>");
            this.ultraFormattedTextEditor1.Document.Body.InnerHtml += bb.ToString();
            // Reads back the serialized body and turns every "&amp;apos;" sequence into a plain
            // apostrophe; this runs over the whole body, not only the new heading.
            this.ultraFormattedTextEditor1.Document.Body.InnerHtml = this.ultraFormattedTextEditor1.Document.Body.InnerHtml.Replace("&amp;apos;", "\'");
        }

        /// <summary>
        /// Appends an img tag forced to 24x24 pixels pointing at the cached icon file, followed by
        /// two non-breaking spaces so the title continues on the same line.
        /// </summary>
        private void SetElementImage(GraphicalElementBase elem)
        {
            String imagePath = getElementImage(elem);
            StringBuilder bb = new StringBuilder();
            bb.Append("<img align=\"middle\" style=\"width:24px; height:24px;\" src=\"" + imagePath + "\"/>&nbsp;&nbsp;");
            this.ultraFormattedTextEditor1.Document.Body.InnerHtml += bb.ToString();
        }

        /// <summary>
        /// Adds a new description to the document
        /// </summary>
        private void SetDescription(string title, string text)
        {
            // The heading is always escaped; the body text below is escaped only when XHTMLUtil
            // reports it is not XHTML.
            title = SecurityElement.Escape(title);
            StringBuilder bb = new StringBuilder();
            bb.Append("<span style=\"font-family:Segoe UI;font-weight:bold;font-size:9.5pt;\">&nbsp;" + title + "</span><br/>");
            // When text is null or empty nothing is appended at all, not even the heading, so
            // callers can pass optional values without checking them.
            if (!string.IsNullOrEmpty(text))
            {
                if(!XHTMLUtil.IsXHTML(text))
                    text = System.Security.SecurityElement.Escape(text);

                //Replace newlines for no pretty charters
                text = text.Replace("\r\n", string.Empty);
                // Carriage returns are removed, and a "\r\n" pair is removed entirely, so lines
                // are joined with no separator: "a\r\nb" becomes "ab". A lone "\n" is kept, and
                // HTML renders it as whitespace.
                text = text.Replace("\r", string.Empty);

                // The text goes into its own paragraph in an 8pt font beneath the 9.5pt heading.
                bb.Append("<p><span style=\"font-family:Segoe UI;font-size:8pt;\">" + text + "</span></p>");
                this.ultraFormattedTextEditor1.Document.Body.InnerHtml += bb.ToString();
            }
        }

        /// <summary>
        /// Appends a heading, an anchor whose href is id, and a hidden input carrying that id whose
        /// name attribute holds the real target; the Navigating handler looks up the input by id
        /// and opens its name.
        /// </summary>
        private void SetHyperLink(string title, string text, string id)
        {
            // Backslashes become forward slashes, so "C:\docs\a.pdf" is stored and shown as
            // "C:/docs/a.pdf".
            text = text.Replace("\\", "/");
            String linkText = text;

            FileInfo file = null;
            // The FileInfo constructor throws for strings that are not valid paths, such as some
            // URLs; the exception is swallowed, file stays null and the full text becomes the link
            // text.
            try
            {
                file = new FileInfo(text);
            }
            catch (Exception)
            {
            }

            // When the text names an existing file only its file name is shown, so "C:/docs/a.pdf"
            // displays as "a.pdf"; anything else, such as a web address, is shown in full.
            if (file != null && file.Exists)
            {
                linkText = file.Name;
            }

            title = SecurityElement.Escape(title);
            linkText = SecurityElement.Escape(linkText);
            text = SecurityElement.Escape(text);
            StringBuilder bb = new StringBuilder();
            bb.Append("<span style=\"font-family:Segoe UI;font-weight:bold;font-size:9.5pt;\">&nbsp;" + title + "</span><br/>");
            // The raw id is the href, so a click starts a navigation whose URL path the Navigating
            // handler uses as the element id to look up.
            bb.Append("<span style=\"font-family:Segoe UI;font-weight:bold;font-size:8pt;\"><br/><a href=\"" + id + "\">" + linkText + "</a><br/></span>");
            // The name attribute is single quoted; Escape has already encoded apostrophes, so the
            // value cannot end the attribute early.
            bb.Append("<input id=\"" + id + "\" type=\"hidden\" name='" + text + "'></input>");

            this.ultraFormattedTextEditor1.Document.Body.InnerHtml += bb.ToString();
        }

        /// <summary>
        /// Appends a heading and an img tag whose src is the escaped attribute text, used as a path
        /// or URL exactly as stored.
        /// </summary>
        private void SetElementDocumentationWithImage(string title, string text)
        {
            title = SecurityElement.Escape(title);
            text = SecurityElement.Escape(text);

            StringBuilder bb = new StringBuilder();
            bb.Append("<span style=\"font-family:Segoe UI;font-weight:bold;font-size:9.5pt;\">&nbsp;" + title + "</span><br/>");
            bb.Append("<img src=\"" + text + "\"/>&nbsp;&nbsp;<br/>");

            this.ultraFormattedTextEditor1.Document.Body.InnerHtml += bb.ToString();
        }


        /// <summary>
        /// Retrieves all the documentation for the specidied object
        /// </summary>
        private void processDocumentation(Guid id, DiagramModel model, bool indent)
        {
            string title, text;
            Guid? collabId = null;

            //search the first collaboration and is used as extended attribute id
            foreach (PrireNor.PM.BusinessEntities.BPMN20.Collaboration collab in model.Diagrams)
            {
                // Searches each diagram recursively; the first collaboration in model.Diagrams
                // that contains id is used.
                if (BPMN20ModelUtil.GetElementRecursive(collab, id) != null)
                {
                    collabId = collab.Id;
                    break;
                }
            }

            // When no collaboration contains the element, the method returns without adding
            // anything.
            if (!collabId.HasValue)
            {
                System.Diagnostics.Debugger.Break();
                return;
            }

            ElementAttributeValues values = collabId == null ? null : model.ExtendedAttributes.GetElementValues(id, collabId.Value);
            // Without stored values for this element and collaboration nothing is rendered.
            if (values == null)
                return;

            foreach (ExtendedAttributeValue value in values.Values)
            {
                // Each value finds its definition by ExtendedAttributeId; values whose definition
                // lookup yields null are skipped.
                ExtendedAttribute<ElementType> def = model.ExtendedAttributes.Definitions[value.ExtendedAttributeId];
                if (def != null)
                {
                    title = def.Name;
                    text = value.Content;

                    // Empty values are skipped, so an attribute that was never filled adds no
                    // heading.
                    if (string.IsNullOrEmpty(text))
                        continue;

                    // The definition's AttributeType selects the renderer: links, images, tables,
                    // or plain and multi-part text.
                    if (def.AttributeType == ExtendedAttributeType.Hyperlink)
                    {
                        SetHyperLink(title, text, def.Id.ToString());
                    }
                    else if (def.AttributeType == ExtendedAttributeType.File)
                    {
                        string filePath = string.Empty;
                        string modelPath = string.Empty;

                        // File values are treated as relative to the model file's folder: model
                        // path "C:\m\p.bpm" with value "docs\a.pdf" gives "C:\m\docs\a.pdf". If
                        // the model has no path, or that combined file does not exist, the stored
                        // text is linked as is.
                        if (!string.IsNullOrEmpty(model.Path))
                        {
                            filePath = Path.GetDirectoryName(model.Path);
                        }

                        if (!string.IsNullOrEmpty(filePath))
                        {
                            modelPath = Path.Combine(filePath, text);
                        }

                        if (!string.IsNullOrEmpty(modelPath) && File.Exists(modelPath))
                        {
                            SetHyperLink(title, modelPath, def.Id.ToString());
                        }
                        else
                        {
                            SetHyperLink(title, text, def.Id.ToString());
                        }

                    }
                    else if (def.AttributeType == ExtendedAttributeType.Image)
                    {
                        // Image values are shown by using the stored text directly as the image
                        // source.
                        SetElementDocumentationWithImage(title, text);
                    }
                    else if (def.AttributeType == ExtendedAttributeType.Attachment)
                    {
                        SetHyperLink(title, text, def.Id.ToString());
                    }
                    else if (def.AttributeType == ExtendedAttributeType.Table)
                    {
                        // A table with no rows adds nothing; ExportAsTable chooses a bordered grid
                        // over a numbered list.
                        if (value.TableValues != null && value.TableValues.Count > 0)
                        {
                            if (def.ExportAsTable)
                            {
                                this.SetTable(title, def.TableColumns, value.TableValues);
                            }
                            else
                            {
                                this.SetTableLikeList(title, def.TableColumns, value.TableValues);
                            }
                        }
                    }
                    else
                    {
                        if (def.AttributeType == ExtendedAttributeType.MultipleTextLarge)
                        {
                            // MultipleTextLarge items are separated by "|" and the separators are
                            // dropped, so "a|b" becomes "ab".
                            text = text.Replace("|", "");
                        }
                        else if (def.AttributeType == ExtendedAttributeType.MultipleTextSmall)
                        {
                            // MultipleTextSmall items become semicolon separated: "a|b|" becomes
                            // "a; b; " and the trim below leaves "a; b".
                            text = text.Replace("|", "; ");

                            //trim the last separator if exists
                            if (text.EndsWith("; "))
                                text = text.Remove(text.Length - 2, 2);
                        }

                        // Non-null here because empty values were skipped above; SetDescription
                        // decides whether to escape the text.
                        if (text != null)
                        {
                            this.SetDescription(title, text);
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Appends BPMN properties for the concrete element kind: activities (quantities, task
        /// details, loop settings), gateways (gates, instantiate flag, activation condition), data
        /// objects (state) and events with a single definition (timer, condition, error code).
        /// Connecting objects and other elements add nothing.
        /// </summary>
        private void SetBPMNDocumentation(DiagramModel model, BaseElement elem)
        {
            if (elem != null)
            {
                if (elem is Activity)
                {
                    Activity act = elem as Activity;
                    // Start and completion quantities are shown for every activity, whatever its
                    // task type.
                    this.SetDescription(PropertiesStrings.StartQuantity, act.StartQuantity.ToString());
                    this.SetDescription(PropertiesStrings.CompletionQuantity, act.CompletionQuantity.ToString());

                    if (elem.ElementType == ElementType.ScriptTask)
                    {
                        ScriptTask task = (ScriptTask)act;
                        // The script is shown only when it has text; its heading is the literal
                        // word Script rather than a resource string.
                        if (task.Script != null && !String.IsNullOrEmpty(task.Script.Text))
                        {
                            this.SetDescription("Script", task.Script.Text);
                        }
                    }
                    else if (elem.ElementType == ElementType.ServiceTask)
                    {
                        this.SetDescription(PropertiesStrings.Implementation, BPMN20EnumStrings.GetImplementation(((ServiceTask)act).Implementation));
                    }
                    else if (elem.ElementType == ElementType.ReceiveTask)
                    {
                        ReceiveTask task = (ReceiveTask)act;
                        this.SetDescription(PropertiesStrings.Implementation, BPMN20EnumStrings.GetImplementation(task.Implementation));
                        this.SetDescription(PropertiesStrings.Instantiate, task.Instantiate ? PropertiesStrings.True : PropertiesStrings.False);
                    }
                    else if (elem.ElementType == ElementType.SendTask)
                    {
                        this.SetDescription(PropertiesStrings.Implementation, BPMN20EnumStrings.GetImplementation((((SendTask)act).Implementation)));

                    }
                    else if (elem.ElementType == ElementType.AdHocSubProcess)
                    {
                        AdHocSubProcess sub = act as AdHocSubProcess;
                        if (sub != null)
                        {
                            this.SetDescription(PropertiesStrings.AdHocOrdering, BPMN20EnumStrings.GetAdHocOrdering(sub.Ordering));

                            if (sub.CompletionCondition != null && sub.CompletionCondition.Text != null && sub.CompletionCondition.Text.Length > 0)
                            {
                                // Expression lines are joined with Environment.NewLine, which
                                // SetDescription then strips, so a two-line condition ["a","b"]
                                // renders as "ab".
                                this.SetDescription(PropertiesStrings.AdHocCompletionCondition, string.Join(Environment.NewLine, sub.CompletionCondition.Text));
                            }
                        }
                    }
                    else if (elem.ElementType == ElementType.CallActivity)
                    {
                        // Called processes are shown as "diagram name - pool name". When the
                        // reference is not a Process or no participant matches, the name stays
                        // empty and SetDescription appends nothing.
                        if (((CallActivity)act).CalledElementRef != null)
                        {
                            string calledElementName = string.Empty;
                            Process process = ((CallActivity)act).CalledElementRef as Process;
                            if (process != null)
                            {
                                // Finds the collaboration holding the called process; only its
                                // participants are searched for a matching process id.
                                PrireNor.PM.BusinessEntities.BPMN20.Collaboration col = BPMN20ModelUtil.GetDiagram(model, process.Id);
                                if (col != null)
                                {
                                    foreach (Participant part in col.Participants)
                                        //find the participant by process id
                                        if (part.Process.Id.CompareTo(process.Id) == 0)
                                        {
                                            // A participant without a display name shows the
                                            // MainPool text, giving for example "Orders - "
                                            // followed by that text.
                                            calledElementName = part.DisplayName ?? PropertiesStrings.MainPool;
                                            calledElementName = col.DisplayName + " - " + calledElementName;
                                            break;
                                        }
                                }
                            }
                            this.SetDescription(PropertiesStrings.ProcessRef, calledElementName);
                        }
                    }

                    // Loop settings are appended after the task-specific properties for any
                    // activity type.
                    if (act.LoopType == LoopType.Standard)
                    {
                        this.SetDescription(ShapeTypeStrings.LoopType, ShapeTypeStrings.StandardLoop);
                        if (act.StandardLoop != null)
                        {
                            if (act.StandardLoop.LoopCondition != null && act.StandardLoop.LoopCondition.Text != null && act.StandardLoop.LoopCondition.Text.Length > 0)
                            {
                                this.SetDescription(PropertiesStrings.LoopCondition, string.Join(Environment.NewLine, act.StandardLoop.LoopCondition.Text));
                            }

                            // The loop maximum is always shown when StandardLoop exists, even when
                            // no loop condition is set.
                            this.SetDescription(PropertiesStrings.LoopMaximum, act.StandardLoop.LoopMaximum.ToString());
                            if (act.StandardLoop.TestBefore)
                            {
                                this.SetDescription(PropertiesStrings.TestTime, EnumerationStrings.TestTime_Before);
                            }
                            else
                            {
                                this.SetDescription(PropertiesStrings.TestTime, EnumerationStrings.TestTime_After);
                            }
                        }
                    }
                    else if (act.LoopType == LoopType.MultiInstance)
                    {
                        this.SetDescription(ShapeTypeStrings.LoopType, ShapeTypeStrings.MultiInstanceLoop);

                        if (act.MultiInstanceLoop != null)
                        {
                            if (act.MultiInstanceLoop.CompletionCondition != null && act.MultiInstanceLoop.CompletionCondition.Text != null && act.MultiInstanceLoop.CompletionCondition.Text.Length > 0)
                            {
                                this.SetDescription(PropertiesStrings.MICondition, string.Join(Environment.NewLine, act.MultiInstanceLoop.CompletionCondition.Text));
                            }

                            // The ordering is always shown for a multi-instance loop; the flow
                            // condition below applies only to parallel instances.
                            if (act.MultiInstanceLoop.IsSequential)
                            {
                                this.SetDescription(PropertiesStrings.MIOrdering, EnumerationStrings.AdHocOrdering_Sequential);
                            }
                            else
                            {
                                this.SetDescription(PropertiesStrings.MIOrdering, EnumerationStrings.AdHocOrdering_Parallel);
                            }

                            if (!act.MultiInstanceLoop.IsSequential)
                            {
                                this.SetDescription(PropertiesStrings.FlowCondition, BPMN20EnumStrings.GetFlowCondition(act.MultiInstanceLoop.Behavior));

                                if (act.MultiInstanceLoop.Behavior == MultiInstanceFlowCondition.Complex && act.MultiInstanceLoop.ComplexBehaviorDefinition != null && act.MultiInstanceLoop.ComplexBehaviorDefinition.Count > 0)
                                {
                                    // Only the first complex behavior definition is rendered, and
                                    // only when the flow condition is Complex.
                                    ComplexBehaviorDefinition behavior = act.MultiInstanceLoop.ComplexBehaviorDefinition[0];
                                    if (behavior.Condition != null && behavior.Condition.Text != null && behavior.Condition.Text.Length > 0)
                                    {
                                        this.SetDescription(PropertiesStrings.ComplexMICondition, string.Join(Environment.NewLine, behavior.Condition.Text));
                                    }
                                }
                            }
                        }
                    }
                }
                else if (elem is Gateway)
                {
                    Gateway gateway = (Gateway)elem;

                    // Exclusive and inclusive gateways list each outgoing flow as its own heading,
                    // followed by its condition.
                    if (gateway.GatewayType == GatewayType.Exclusive || gateway.GatewayType == GatewayType.Inclusive)
                    {
                        if (gateway.OutgoingSequenceFlows.Count > 0)
                        {
                            // The Gates heading is written only when at least one outgoing flow
                            // exists.
                            this.SetTitle(Messages.Gates);
                        }

                        foreach (SequenceFlow seqFlow in gateway.OutgoingSequenceFlows)
                        {
                            // Unnamed flows are headed by the generic Gate text.
                            this.SetTitle(!string.IsNullOrEmpty(seqFlow.DisplayName) ? seqFlow.DisplayName : PropertiesStrings.Gate);

                            if (seqFlow.ConditionExpression != null && seqFlow.ConditionExpression.Text != null && seqFlow.ConditionExpression.Text.Length > 0)
                            {
                                // Only the first line of the condition text is shown, unlike other
                                // expressions, which join all lines.
                                this.SetDescription(EnumerationStrings.ConditionType_Expression, seqFlow.ConditionExpression.Text[0]);
                            }
                        }
                    }
                    else if (gateway.GatewayType == GatewayType.EventBased || gateway.GatewayType == GatewayType.ExclusiveEventBased)
                    {
                        // Both event-based gateway types are cast to EventBasedGateway to read
                        // their instantiate flag.
                        this.SetDescription(PropertiesStrings.Instantiate, ((EventBasedGateway)elem).Instantiate ? PropertiesStrings.True : PropertiesStrings.False);
                    }
                    else if (gateway.GatewayType == GatewayType.Complex)
                    {
                        ComplexGateway complex = (ComplexGateway)gateway;
                        if (complex.ActivationCondition != null && complex.ActivationCondition.Text != null && complex.ActivationCondition.Text.Length > 0)
                        {
                            this.SetDescription(PropertiesStrings.IncomingCondition, string.Join(Environment.NewLine, complex.ActivationCondition.Text));
                        }
                    }
                }
                else if (elem.ElementType == ElementType.DataObject)
                {
                    PrireNor.PM.BusinessEntities.BPMN20.DataObject dataObj = (PrireNor.PM.BusinessEntities.BPMN20.DataObject)elem;
                    // The state heading is written only when the data state has a display name.
                    if (!string.IsNullOrEmpty(dataObj.DataState.DisplayName))
                    {
                        this.SetDescription(PropertiesStrings.State, dataObj.DataState.DisplayName);
                    }
                }
                else if (elem is IConnectingObject)
                {
                }
                else if (elem is PrireNor.PM.BusinessEntities.BPMN20.Event)
                {
                    PrireNor.PM.BusinessEntities.BPMN20.Event ev = (PrireNor.PM.BusinessEntities.BPMN20.Event)elem;
                    PrireNor.PM.BusinessEntities.BPMN20.EventDefinition definition = null;

                    //GET THE FIRST DEFINITION ONLY IF THERE IS ONE (BECAUSE MULTIPLE CASE ONLY APPLIES TO INDETERMINATE EVENTS)
                    if (ev.EventDefinitions.Count == 1)
                    {
                        definition = ev.EventDefinitions[0];
                    }

                    // Events with zero or several definitions leave definition null and add
                    // nothing.
                    if (definition != null)
                    {
                        if (definition.EventDefinitionType == EventDefinitionType.Timer)
                        {
                            PrireNor.PM.BusinessEntities.BPMN20.TimerEventDefinition timer = (PrireNor.PM.BusinessEntities.BPMN20.TimerEventDefinition)definition;
                            if (timer.TimerDefinition != null && timer.TimerDefinition.Text != null && timer.TimerDefinition.Text.Length > 0)
                            {
                                // The heading defaults to the timer date text; time cycles switch
                                // to the cycle heading and have their value reformatted.
                                string timerList = PropertiesStrings.TimerDate;
                                string timerValue = string.Join(Environment.NewLine, timer.TimerDefinition.Text);

                                if (timer.TimerDefinitionType == TimerDefinitionType.timeCycle)
                                {
                                    timerList = PropertiesStrings.TimerCycle;
                                    // The cycle text is reformatted by GetTimerCycleValue; any
                                    // text it cannot parse becomes empty, which makes
                                    // SetDescription add nothing.
                                    timerValue = this.GetTimerCycleValue(timerValue);
                                }

                                this.SetDescription(timerList, timerValue);
                            }
                        }
                        else if (definition.EventDefinitionType == EventDefinitionType.Conditional)
                        {
                            PrireNor.PM.BusinessEntities.BPMN20.ConditionalEventDefinition condition = (PrireNor.PM.BusinessEntities.BPMN20.ConditionalEventDefinition)definition;
                            if (condition.Condition != null && condition.Condition.Text != null && condition.Condition.Text.Length > 0)
                            {
                                this.SetDescription(PropertiesStrings.Condition, string.Join(Environment.NewLine, condition.Condition.Text));
                            }
                        }
                        else if (definition.EventDefinitionType == PrireNor.PM.BusinessEntities.BPMN20.EventDefinitionType.Error)
                        {
                            PrireNor.PM.BusinessEntities.BPMN20.ErrorEventDefinition error = (PrireNor.PM.BusinessEntities.BPMN20.ErrorEventDefinition)definition;
                            if (error.Error != null && !string.IsNullOrEmpty(error.Error.ErrorCode))
                            {
                                // The error code is shown only when the error reference exists and
                                // its code is not empty.
                                this.SetDescription(PropertiesStrings.ErrorCode, error.Error.ErrorCode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits on single spaces and needs exactly two parts, a count and a unit word; the unit
        /// is parsed with GetTimerCycleFromString and turned back into display text. "5 X" becomes
        /// "5 " plus the display text for X, while "5" or any three-word text returns an empty
        /// string.
        /// </summary>
        private string GetTimerCycleValue(string value)
        {
            string r = string.Empty;
            string[] values = value.Split(' ');
            if (values != null && values.Length == 2)
            {
                r = values[0] + " " + EnumStrings.GetTimerCycle(EnumStrings.GetTimerCycleFromString(values[1]));
            }
            return r;
        }

        /// <summary>
        /// Allows to add an image to the html document.
        /// </summary>
        /// <param name="imageArtifact">The image artifact.</param>
        private string SetImageArtifactImage(ImageArtifact imageArtifact)
        {
            //Save the image
            string imagePath = DiagramModel.TEMP_PATH + imageArtifact.Id + ".png";
            // The picture is cached in TEMP_PATH as a PNG named by artifact id and written only
            // once; unlike the icon, which is a 24px JPEG, this copy keeps full size.
            if (!File.Exists(imagePath) && imageArtifact.Picture != null)
            {
                if (!Directory.Exists(DiagramModel.TEMP_PATH))
                {
                    Directory.CreateDirectory(DiagramModel.TEMP_PATH);
                }
                imageArtifact.Picture.Save(imagePath, System.Drawing.Imaging.ImageFormat.Png);
            }

            StringBuilder bb = new StringBuilder();
            if (imageArtifact.Picture != null)
            {
                // Width and height come from the picture itself, so a 300x200 image gives
                // "width:300px; height:200px;". A null picture returns an empty string and adds
                // nothing to the body.
                bb.Append("<img align=\"middle\" style=\"width:" + imageArtifact.Picture.Size.Width + "px; height:" + imageArtifact.Picture.Size.Height + "px;\" src=\"" + imagePath + "\"/><br/><br/>");
            }

            return bb.ToString();
        }

        /// <summary>
        /// Allows to add a table attribute
        /// </summary>
        /// <param name="title">The attribute name</param>
        /// <param name="tableColumns">The table definition</param>
        /// <param name="values">The table row values</param>
        private void SetTable(string title, ExtendedAttributeCollection<ElementType> tableColumns, List<TableRowValues> values)
        {
            // The heading is encoded with HtmlEncode here rather than SecurityElement.Escape.
            title = System.Net.WebUtility.HtmlEncode(title);
            StringBuilder bb = new StringBuilder();

            bb.Append("<span style=\"font-family:Segoe UI;font-weight:bold;font-size:9.5pt;\">&nbsp;" + title + "</span><br/>");

            // Without column definitions only the heading is written.
            if (tableColumns != null && tableColumns.Count > 0)
            {
                int numRows = 0;
                int numCols = tableColumns.Count;

                if (values != null)
                {
                    // numRows counts the data rows plus the header row and serves only as a flag:
                    // a null values list leaves it at zero and skips the row loop.
                    numRows = values.Count + 1;
                }

                bb.AppendFormat("<TABLE BORDER='1' width=\"100%\">");

                bb.AppendFormat("<TR ALIGN='center' style='background-color:#DADADA'>");
                // The header row lists column names in definition order on a grey background.
                for (int c = 0; c < numCols; c++)
                {
                    string heading = System.Net.WebUtility.HtmlEncode(tableColumns[c].Name);
                    bb.AppendFormat("<TD>");
                    bb.Append("<span style=\"font-family: Segoe UI; font-size: 8pt;\">");
                    bb.Append(heading);
                    bb.AppendFormat("</span>");
                    bb.AppendFormat("</TD>");
                }
                bb.AppendFormat("</TR>");

                if (numRows > 0)
                {
                    foreach (TableRowValues row in values)
                    {
                        bb.AppendFormat("<TR>");
                        // Cells follow column definition order, not the stored value order;
                        // row[column.Id] finds the value for each column. Missing or empty cells
                        // get a non-breaking space so the cell still renders with its border.
                        foreach (ExtendedAttribute<ElementType> column in tableColumns)
                        {
                            bb.AppendFormat("<TD>");

                            ExtendedAttributeValue value = row[column.Id];
                            if (value != null && !string.IsNullOrEmpty(value.Content))
                            {
                                // The column type is looked up again by the value's attribute id
                                // to decide whether the cell holds a link or an image.
                                ExtendedAttributeType attributeType = tableColumns[value.ExtendedAttributeId].AttributeType;
                                bb.Append("<span style=\"font-family: Segoe UI; font-size: 8pt;\">");
                                string text = value.Content;

                                //if atribute type is file or hyperlink get necesary values to format text
                                if (attributeType == ExtendedAttributeType.Attachment || attributeType == ExtendedAttributeType.File || attributeType == ExtendedAttributeType.Hyperlink || attributeType == ExtendedAttributeType.Image)
                                {
                                    string urlPath = text;
                                    try
                                    {
                                        Uri url = new Uri(urlPath);
                                        text = url.AbsoluteUri;
                                    }
                                    catch (Exception)
                                    {
                                        text = System.IO.Path.GetFileName(urlPath);
                                    }

                                    if (attributeType == ExtendedAttributeType.Image)
                                    {
                                        // Images render as 128px thumbnails whose source is the
                                        // encoded original path, not the normalized text.
                                        text = string.Format("<center><img height=\"128px\" width=\"128px\" class=\"imageform\" src=\"{0}\" /></center>", System.Net.WebUtility.HtmlEncode(urlPath));
                                    }
                                    else
                                    {
                                        // Attachments show their stored display name instead of
                                        // the path.
                                        if (value is AttachmentAttributeValue)
                                        {
                                            text = ((AttachmentAttributeValue)value).DisplayName;
                                        }

                                        //formar link
                                        Guid id = Guid.NewGuid();
                                        // A fresh Guid per cell gives each link its own hidden
                                        // input, so the Navigating handler opens the original path
                                        // for the link that was clicked.
                                        text = string.Format("<a href=\"{0}\">{1}</a>", id, System.Net.WebUtility.HtmlEncode(text)) + "<input id=\"" + id + "\" type=\"hidden\" name='" + System.Net.WebUtility.HtmlEncode(urlPath) + "'></input>";
                                    }
                                }

                                // Non-link content is appended without encoding, so XHTML values
                                // render as markup inside the cell.
                                bb.Append(text);
                                bb.AppendFormat("</span>");
                            }
                            else
                            {
                                bb.AppendFormat(string.Empty + "&nbsp;");
                            }

                            bb.AppendFormat("</TD>");
                        }

                        bb.AppendFormat("</TR>");
                    }
                }

                bb.AppendFormat("</TABLE><br/>");
            }

            bb.AppendFormat("</span>");

            this.ultraFormattedTextEditor1.Document.Body.InnerHtml += bb.ToString();
        }

        /// <summary>
        /// Allows to add a tablelike attribute
        /// </summary>
        /// <param name="title">The attribute name</param>
        /// <param name="tableColumns">The table definition</param>
        /// <param name="values">The table row values</param>
        private void SetTableLikeList(string title, ExtendedAttributeCollection<ElementType> tableColumns, List<TableRowValues> values)
        {
            // Renders each row as one item of a numbered list, with one "Name: value" line per
            // column. values is not null-checked; processDocumentation calls this only with a
            // non-empty list.
            title = System.Net.WebUtility.HtmlEncode(title);
            StringBuilder bb = new StringBuilder();

            bb.Append("<span style=\"font-family:Segoe UI;font-weight:bold;font-size:9.5pt;\">&nbsp;" + title + "</span><br/>");

            bb.Append("<span vertical-align=\"middle\" style=\"font-family:Segoe UI;font-size:8pt;\">");
            bb.AppendFormat("<TABLELIST>");
            bb.AppendFormat("<OL>");

            foreach (TableRowValues row in values)
            {
                int v = 0;
                string tab = string.Empty;

                bb.AppendFormat("<LI>");
                // Entries follow the stored order of the row's values, unlike SetTable, which
                // follows column definition order.
                foreach (ExtendedAttributeValue columnVal in row)
                {
                    // Every entry after the first is prefixed with three spaces; the reset below
                    // clears the prefix again before the next value is checked.
                    if (v > 0)
                    {
                        tab = "   ";
                    }

                    ExtendedAttribute<ElementType> column = tableColumns[columnVal.ExtendedAttributeId];

                    // Values whose column definition lookup yields null are skipped.
                    if (column != null)
                    {
                        string name = System.Net.WebUtility.HtmlEncode(column.Name);
                        ExtendedAttributeType attributeType = column.AttributeType;
                        string text = columnVal.Content;
                        // Emptiness is judged on the decoded plain text, so XHTML containing only
                        // tags or whitespace adds no line.
                        string strText = XHTMLUtil.GetDecodedPlainText(text).Trim();

                        if (!string.IsNullOrEmpty(strText))
                        {
                            // Link-type values become anchors backed by hidden inputs in the same
                            // way as in SetTable, except that images are also shown as links
                            // rather than thumbnails.
                            if (attributeType == ExtendedAttributeType.Attachment || attributeType == ExtendedAttributeType.File || attributeType == ExtendedAttributeType.Hyperlink || attributeType == ExtendedAttributeType.Image)
                            {
                                string urlPath = text;
                                try
                                {
                                    Uri url = new Uri(urlPath);
                                    text = url.AbsoluteUri;
                                }
                                catch (Exception)
                                {
                                    text = System.IO.Path.GetFileName(urlPath);
                                }

                                if (columnVal is AttachmentAttributeValue)
                                {
                                    text = ((AttachmentAttributeValue)columnVal).DisplayName;
                                }

                                //formar link
                                Guid id = Guid.NewGuid();
                                text = string.Format("<a href=\"{0}\">{1}</a>", id, System.Net.WebUtility.HtmlEncode(text)) + "<input id=\"" + id + "\" type=\"hidden\" name='" + System.Net.WebUtility.HtmlEncode(urlPath) + "'></input>";
                            }

                            // Paragraph tags are stripped so rich text stays inline on its own
                            // line.
                            text = text.Replace("<p>", string.Empty);
                            text = text.Replace("</p>", string.Empty);
                            // A column Owner with value north produces "<B>Owner: </B>north<BR/>",
                            // preceded by the prefix from above.
                            bb.AppendFormat("{0}<B>{1}: </B>{2}<BR/>", tab, name, text);
                        }
                    }

                    tab = string.Empty;
                    ++v;
                }
                bb.AppendFormat("</LI>");
            }
            bb.AppendFormat("</OL>");
            bb.AppendFormat("</TABLELIST><br/>");
            bb.AppendFormat("</span>");

            this.ultraFormattedTextEditor1.Document.Body.InnerHtml += bb.ToString();
        }

        #endregion

        /// <summary>
        /// Intercepts link clicks: the URL's AbsolutePath is taken as the id written into the
        /// anchor's href, and about:blank, whose path is "blank", is let through. When a matching
        /// element exists, its name is opened with OS.OpenUrl and the browser navigation is
        /// cancelled; paths with no matching element navigate normally.
        /// </summary>
        private void ultraFormattedTextEditor1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Url.ToString()) && e.Url.AbsolutePath.CompareTo("blank") != 0)
            {
                if (this.ultraFormattedTextEditor1.Document != null)
                {
                    HtmlElement elem = this.ultraFormattedTextEditor1.Document.GetElementById(e.Url.AbsolutePath);
                    if (elem != null)
                    {
                        string name = elem.Name;
                        // The name attribute holds the target stored by SetHyperLink or the table
                        // helpers, such as a file path or web address.
                        OS.OpenUrl(name);

                        // Cancelling keeps the generated documentation on screen instead of
                        // replacing it with the link target.
                        e.Cancel = true;
                    }
                }
            }
        }

        #region Designer

        /// <summary>
        /// Disposes the designer container when present, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the panel that holds the browser and the close button, applies localized layout
        /// from the form's resources, and wires the Navigating and Click handlers. With
        /// FormBorderStyle None the form has no title bar, so the close button provides the way to
        /// close it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentationForm));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.ultraFormattedTextEditor1 = new System.Windows.Forms.WebBrowser();
            this.btnClose = new DevComponents.DotNetBar.ButtonX();
            this.panelEx.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.Color.Transparent;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.ultraFormattedTextEditor1);
            this.panelEx.Controls.Add(this.btnClose);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // ultraFormattedTextEditor1
            // 
            resources.ApplyResources(this.ultraFormattedTextEditor1, "ultraFormattedTextEditor1");
            this.ultraFormattedTextEditor1.MinimumSize = new System.Drawing.Size(20, 20);
            this.ultraFormattedTextEditor1.Name = "ultraFormattedTextEditor1";
            this.ultraFormattedTextEditor1.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.ultraFormattedTextEditor1_Navigating);
            // 
            // btnClose
            // 
            this.btnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnClose.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // DocumentationForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DocumentationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panelEx.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Designer
    }
}
