/*
 * Turns UI control objects into XML elements through an XMLRenderContext, one renderer class per
 * control type. Each Render casts the generic context to XMLRenderContext and Control to its
 * concrete control type. It opens an element, writes inherited and control-specific attributes,
 * then writes action, behaviour and validation children, and closes the element. StartElement and
 * EndElement calls must pair up, and attributes come before child elements. XMLPage collects
 * renderers and wraps their output in one root element, QFXMLControlFactory picks a query-form
 * renderer for a control, and XMLUtil formats values as XML text.
 */
#pragma warning disable 1591

namespace PrireNor.Render.View.Xml {
    
    
    /// <summary>
    /// JoinSearch render
    /// </summary>
    public class XMLJoinSearch : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// XMLJoinSearch constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLJoinSearch(PrireNor.Render.Controls.JoinSearch control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the JoinSearch control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            // The context must be an XMLRenderContext, and Control must be a JoinSearch. Any other
            // type makes a direct cast like this throw InvalidCastException before anything is
            // written. The same rule holds for every renderer below that casts this way.
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            // The search type picks the element name: Text gives SearchText and Number gives
            // SearchNumber. The inherited rendering then fills in the same content under either
            // name.
            if ((((PrireNor.Render.Controls.JoinSearch)(Control)).JoinSearchType == PrireNor.Render.Controls.EJoinSearchType.Text)) {
                xMLRender.StartElement("SearchText");
            }
            else {
                if ((((PrireNor.Render.Controls.JoinSearch)(Control)).JoinSearchType == PrireNor.Render.Controls.EJoinSearchType.Number)) {
                    xMLRender.StartElement("SearchNumber");
                }
                else {
                    // Any other JoinSearchType throws here, before StartElement runs, so an
                    // unsupported type leaves no half-open element in the output.
                    throw new System.ArgumentException("Unknown JoinSearch type");
                }
            }
            // The inherited render writes its attributes and children inside the element opened
            // above, so it must run after StartElement and before the matching EndElement.
            base.Render(context);
            xMLRender.EndElement();
        }
    }
    /// <summary>
    /// Renders a JoinSearchDialog as a SearchDialog element. The inherited render calls back into
    /// the RenderAttributes override below, which adds the related entity, the path-qualified
    /// display and order attributes, the current value and optional DisplayForm and Filter
    /// children.
    /// </summary>
    public class XMLJoinSearchDialog : PrireNor.Render.View.Xml.XMLControl {

        /// <summary>
        /// XMLJoinSearchDialog constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLJoinSearchDialog(PrireNor.Render.Controls.JoinSearchDialog control) :
                base(control)
        {
        }

        /// <summary>
        /// Return the XMLJoinSearchDialog in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context)
        {
            PrireNor.Render.View.Xml.XMLRenderContext xmlRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));

            // The element is opened before base.Render so that everything RenderAttributes writes
            // lands inside SearchDialog.
            xmlRender.StartElement("SearchDialog");

            // The inherited render drives the overridden RenderAttributes, so the custom
            // attributes and the DisplayForm and Filter children appear inside this element.
            base.Render(context);

            xmlRender.EndElement();
        }

        /// <summary>
        /// XML attributes for the XMLJoinSearchDialog
        /// </summary>
        /// <param name="context"></param>
        public override void RenderAttributes(PrireNor.Render.View.RenderContext context)
        {
            // Renders base Attributes            
            base.RenderAttributes(context);

            // The inherited attributes are written first, so the custom attributes below follow
            // them on the same element.
            PrireNor.Render.View.Xml.XMLRenderContext xmlRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            PrireNor.Render.Controls.JoinSearchDialog joinSearchDialog = ((PrireNor.Render.Controls.JoinSearchDialog)(Control));

            // Render custom attributes
            xmlRender.WriteAttribute("IdRelatedEntity", System.Convert.ToString(joinSearchDialog.IdRelatedEntity));
            // XPathValue joins Xpath and DisplayAttrib with a dot. For example, Xpath "customer"
            // and DisplayAttrib "name" give "customer.name". Unlike DisplayAttrib below, this
            // attribute is written whether or not DisplayAttrib is empty, so an empty
            // DisplayAttrib yields "customer.".
            xmlRender.WriteAttribute("XPathValue", joinSearchDialog.Xpath + "." + joinSearchDialog.DisplayAttrib);

            // DisplayAttrib carries the same dotted value as XPathValue but is written only when
            // DisplayAttrib has at least one character.
            if (joinSearchDialog.DisplayAttrib.Length > 0)
            {
                xmlRender.WriteAttribute("DisplayAttrib", joinSearchDialog.Xpath + "." + joinSearchDialog.DisplayAttrib);
            }

            // OrderAttrib is prefixed with Xpath in the same way, for example "customer.created",
            // and is left out when OrderAttrib is empty.
            if (joinSearchDialog.OrderAttrib.Length > 0)
            {
                xmlRender.WriteAttribute("OrderAttrib", joinSearchDialog.Xpath + "." + joinSearchDialog.OrderAttrib);
            }

            if (joinSearchDialog.Value != null)
            {
                // A non-null Value must be a BaseEntity, because this cast throws for any other
                // type. Only the entity's id is written, not the entity.
                xmlRender.WriteAttribute("Value", ((PrireNor.EntityManager.Entities.BaseEntity)(joinSearchDialog.Value)).id.ToString());
            }

            if (joinSearchDialog.DisplayValue != null)
            {
                // DisplayValue is written through its own ToString, so its text depends on its
                // runtime type. A null DisplayValue writes no attribute.
                xmlRender.WriteAttribute("DisplayValue", joinSearchDialog.DisplayValue.ToString());
            }

            // DisplayForm is always written as a child element, even when IdDisplayForm is zero,
            // and carries the form id as its own attribute.
            xmlRender.StartElement("DisplayForm");
            xmlRender.WriteAttribute("IdDisplayForm", System.Convert.ToString(joinSearchDialog.IdDisplayForm));
            xmlRender.EndElement();

            // The Filter child is written only when UtilCommons.IsEmpty reports the filter as
            // non-empty, so an empty filter leaves no Filter element.
            if (Prirenor.UtilCommon.UtilCommons.IsEmpty(joinSearchDialog.Filter) == false)
            {
                xmlRender.StartElement("Filter");
                // Writing the filter as CDATA keeps characters such as less-than or ampersand in
                // the filter text from being read as markup.
                xmlRender.WriteCDATA(joinSearchDialog.Filter.ToString());
                xmlRender.EndElement();
            }
        }
    }
    /// <summary>
    /// Writes a Label as one empty element with four attributes. It calls no inherited render or
    /// attribute method, so nothing else from the base appears on it.
    /// </summary>
    public class XMLLabel : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// XMLLabel constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLLabel(PrireNor.Render.Controls.Label control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the Label control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            PrireNor.Render.Controls.Label m_label = ((PrireNor.Render.Controls.Label)(Control));
            xMLRender.StartElement("Label");
            // RenderId comes from the label's Id through Convert.ToString, so a null Id writes an
            // empty string.
            xMLRender.WriteAttribute("RenderId", System.Convert.ToString(m_label.Id));
            xMLRender.WriteAttribute("DisplayName", m_label.DisplayName);
            // Convert.ToString on a boolean gives "True" or "False" with a capital first letter,
            // not the lowercase form of XmlConvert. Many attributes in this file share that
            // format.
            xMLRender.WriteAttribute("LineBreak", System.Convert.ToString(m_label.LineBreak));
            xMLRender.WriteAttribute("ColSpan", System.Convert.ToString(m_label.ColSpan));
            xMLRender.EndElement();
        }
    }
    /// <summary>
    /// Wraps the inherited render in a Letter element and adds no attributes of its own.
    /// </summary>
    public class XMLLetter : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// XMLLetter constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLLetter(PrireNor.Render.Controls.Letter control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the XMLLetter in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            xMLRender.StartElement("Letter");
            base.Render(context);
            xMLRender.EndElement();
        }
    }
    /// <summary>
    /// Wraps the inherited render in a Link element. The RenderAttributes override adds a display
    /// form id when one is set.
    /// </summary>
    public class XMLLink : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// XMLLink constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLLink(PrireNor.Render.Controls.Link control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the Link control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            xMLRender.StartElement("Link");
            base.Render(context);
            xMLRender.EndElement();
        }
        
        /// <summary>
        /// XML attributes for the XMLLink
        /// </summary>
        /// <param name="context"></param>
        public override void RenderAttributes(PrireNor.Render.View.RenderContext context) {
            // The inherited attributes are written first, so idDisplayForm follows them on the
            // same Link element.
            base.RenderAttributes(context);
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            // The as cast gives null when Control is not a Link, and the null check below then
            // skips the extra attribute instead of throwing.
            PrireNor.Render.Controls.Link m_link = (Control as PrireNor.Render.Controls.Link);
            // Only a positive IdDisplayForm is written, so zero or a negative id leaves the
            // attribute out entirely.
            if (((m_link != null) 
                        && (m_link.IdDisplayForm > 0))) {
                xMLRender.WriteAttribute("idDisplayForm", m_link.IdDisplayForm.ToString());
            }
        }
    }
    /// <summary>
    /// Renders a Money control with the same sequence as XMLNumeric, under a Money element instead
    /// of Numeric. The Money cast checks the control type even though the local is not read
    /// afterwards.
    /// </summary>
    public class XMLMoney : PrireNor.Render.View.Xml.XMLNumeric {
        
        /// <summary>
        /// XMLMoney constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLMoney(PrireNor.Render.Controls.Money control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the Money control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext renderContext = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            PrireNor.Render.Controls.Money money = ((PrireNor.Render.Controls.Money)(Control));
            
            // Renders all base elements
            renderContext.StartElement("Money");
            
            // Render attributes 
            base.RenderAttributes(context);
            
            // Render control childs
            base.RenderActions(renderContext);
            // Actions, behaviours and validations follow the attributes in this fixed order,
            // inside the Money element and before it is closed.
            base.RenderBehaviours(renderContext);
            base.RenderValidations(renderContext);
            
            renderContext.EndElement();
        }
    }
    /// <summary>
    /// Renders a Numeric control as a Numeric element with attributes and the action, behaviour and
    /// validation children. It does not call the inherited Render.
    /// </summary>
    public class XMLNumeric : PrireNor.Render.View.Xml.XMLInput {
        
        /// <summary>
        /// XMLNumeric constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLNumeric(PrireNor.Render.Controls.Numeric control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the Numeric control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            xMLRender.StartElement("Numeric");
            
            // Render attributes
            base.RenderAttributes(context);
            
            // Render control childs
            base.RenderActions(xMLRender);
            // These three child writers run after every attribute write on Numeric, so no
            // attribute is written once child content has started.
            base.RenderBehaviours(xMLRender);
            base.RenderValidations(xMLRender);
            xMLRender.EndElement();
        }
        
        /// <summary>
        /// The value is formatted with Convert.ToString, which gives an empty string for null and
        /// uses the current culture's number format. For example, 1.5 may become "1,5" under a
        /// culture that uses a comma.
        /// </summary>
        public override string FormatValue(object valueToFormat)
        {
            return System.Convert.ToString(valueToFormat);
        }
    }
    /// <summary>
    /// Holds the renderers of one page and writes them all under a PrireNorResponse root element.
    /// Each renderer added through AddControl gets this page as its parent, and Render visits them
    /// in the order they were added.
    /// </summary>
    public class XMLPage : PrireNor.Render.View.Xml.XMLControl, PrireNor.Render.View.Xml.XMLControlContainer, PrireNor.Render.View.ControlRenderContainer {

        /// <summary>
        /// The child renderers, kept in insertion order. Render walks this list, so their order is
        /// the order of their elements in the output.
        /// </summary>
        private System.Collections.ArrayList m_controls = new System.Collections.ArrayList();

        public XMLPage(PrireNor.Render.Controls.BasicPage page) :
                base(page)
        {
        }

        /// <summary>
        /// Every renderer added here must be an XMLControl, because the cast throws for any other
        /// ControlRender, before the control is stored.
        /// </summary>
        public void AddControl(PrireNor.Render.View.ControlRender control)
        {
            XMLControl cRender = ((XMLControl)(control));
            // The parent page is set before the control is stored, so each renderer added this way
            // can reach this page while it renders.
            cRender.ParentPage = this;
            m_controls.Add(control);
        }

        public PrireNor.Render.Controls.BasicPage getPage()
        {
            // Gives back the page control this renderer was built for, cast back to BasicPage.
            return ((PrireNor.Render.Controls.BasicPage)(Control));
        }

        /// <summary>
        /// Exposes the list of child renderers. Assigning a new list replaces every child at once,
        /// and only AddControl sets ParentPage on a renderer.
        /// </summary>
        public System.Collections.ArrayList Controls
        {
            get
            {
                return m_controls;
            }
            set
            {
                m_controls = value;
            }
        }

        /// <summary>
        /// Render the complete XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context)
        {
            // Renders xml base

            PrireNor.Render.View.Xml.XMLRenderContext xmlRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));

            // Renders xml base elements
            xmlRender.StartElement("PrireNorResponse");

            // Renders each rendered control for this page
            foreach (PrireNor.Render.View.ControlRender control in Controls)
            {
                // Renders these control
                control.Render(context);
            }

            // close the web response
            xmlRender.EndElement();
        }
    }
    /// <summary>
    /// Renders a list control as a RadioButton element. It writes the list's settings as
    /// attributes, adds action, behaviour and validation children, and then writes one Item child
    /// per list value. The constructor accepts any Control, but Render requires a List.
    /// </summary>
    public class XMLRadio : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// XMLRadio constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLRadio(PrireNor.Render.Controls.Control control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the Radio control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            // Control must be a List, even though the constructor accepts any Control, because
            // this cast throws otherwise.
            PrireNor.Render.Controls.List xmlList = ((PrireNor.Render.Controls.List)(Control));
            xMLRender.StartElement("RadioButton");
            
            // Render Attributes
            base.RenderAttributes(context);
            object value = xmlList.Value;
            // An entity value is reduced to its id. For example, a selected entity whose getId
            // returns 12 writes Value="12", while a plain value is written as it is.
            if ((value is PrireNor.EntityManager.Entities.BaseEntity)) {
                value = ((PrireNor.EntityManager.Entities.BaseEntity)(value)).getId();
            }
            // The list settings are written through Convert.ToString, so booleans such as Reversed
            // and Vertical come out as "True" or "False".
            xMLRender.WriteAttribute("Size", System.Convert.ToString(xmlList.Size));
            xMLRender.WriteAttribute("Value", System.Convert.ToString(value));
            xMLRender.WriteAttribute("Reversed", System.Convert.ToString(xmlList.Reversed));
            xMLRender.WriteAttribute("Vertical", System.Convert.ToString(xmlList.Vertical));
            xMLRender.WriteAttribute("OrderAttrib", xmlList.OrderAttrib);
            xMLRender.WriteAttribute("SubmitOnChange", System.Convert.ToString(xmlList.SubmitOnChange));
            
            // Render control childs
            base.RenderActions(xMLRender);
            base.RenderBehaviours(xMLRender);
            base.RenderValidations(xMLRender);
            // The items are written last, after every attribute and the action, behaviour and
            // validation children, and just before RadioButton is closed.
            this.RenderRadioItem(xMLRender, xmlList);
            xMLRender.EndElement();
        }
        
        
        /// <summary>
        /// Render the items of the radio option
        /// </summary>
        /// <param name="renderContext"></param>
        /// <param name="list"></param>
        protected void RenderRadioItem(XMLRenderContext renderContext, PrireNor.Render.Controls.List list)
        {
            // A null ListValues writes no Item elements at all, and an empty collection does the
            // same.
            if (list.ListValues != null)
            {
                foreach (ItemValueTO item in list.ListValues)
                {
                    // This is an unboxing cast, so each item's Key must be a boxed int. A key of
                    // another type, such as a long or a string, throws InvalidCastException here.
                    int key = ((int)(item.Key));
                    
                    // Renders the item
                    renderContext.StartElement("Item");
                    // The key is formatted with the control's own data type. For example, key 3
                    // with an Int data type gives "3". A data type that XMLUtil does not handle
                    // gives null.
                    string value = PrireNor.Render.View.Xml.XMLUtil.FormatToXML(key, ((Prirenor.DA.Defs.EDataType)(((PrireNor.Render.Controls.Control)(list)).DataType)));
                    renderContext.WriteAttribute("Value", value);
                    // The item text is read from the DisplayAttrib attribute of the item and
                    // formatted with the data type of the first list column, so ListColumns must
                    // hold at least one entry.
                    string text = PrireNor.Render.View.Xml.XMLUtil.FormatToXML(item.GetValue(list.DisplayAttrib), ((PrireNor.Render.Controls.ListColumn)(list.ListColumns[0])).DataType);
                    renderContext.WriteAttribute("Text", text);
                    renderContext.EndElement();
                }
            }
        }
    }
    /// <summary>
    /// SearchList render
    /// </summary>
    public class XMLSearchList : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// XMLSearchList constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLSearchList(PrireNor.Render.Controls.SearchList control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the SearchList control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            // Wraps the inherited render in a SearchList element and adds nothing of its own.
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            xMLRender.StartElement("SearchList");
            base.Render(context);
            xMLRender.EndElement();
        }
    }
    /// <summary>
    /// Adds nothing to XMLContainer, so a tab renders exactly as its container base does.
    /// </summary>
    public class XMLTab : XMLContainer {
        
        /// <summary>
        /// XMLTab constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLTab(PrireNor.Render.Controls.Container control) : 
                base(control) {
        }
    }
    /// <summary>
    /// Renders a Text control as a Text element that carries the inherited attributes plus
    /// text-specific ones, followed by the action, behaviour and validation children.
    /// </summary>
    public class XMLText : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// XMLText constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLText(PrireNor.Render.Controls.Text control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the Text control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            PrireNor.Render.Controls.Text textField = ((PrireNor.Render.Controls.Text)(Control));
            xMLRender.StartElement("Text");
            
            // Render Attributes
            base.RenderAttributes(context);
            xMLRender.WriteAttribute("Retype", System.Convert.ToString(textField.Retype));
            xMLRender.WriteAttribute("Size", System.Convert.ToString(textField.Size));
            // Value goes through Convert.ToString, so a null value writes an empty string and a
            // non-string value is written in its current-culture text form.
            xMLRender.WriteAttribute("Value", System.Convert.ToString(textField.Value));
            xMLRender.WriteAttribute("MaxLength", System.Convert.ToString(textField.MaxLength));
            // RegExp is written as given, with no conversion, and the render context receives a
            // null reference when the control has no pattern.
            xMLRender.WriteAttribute("RegExp", textField.RegExp);
            
            // Render control childs
            base.RenderActions(xMLRender);
            base.RenderBehaviours(xMLRender);
            base.RenderValidations(xMLRender);
            xMLRender.EndElement();
        }
    }
    /// <summary>
    /// Renders an Upload control as an Upload element. RenderUpload writes the attributes and a
    /// Files list of already attached files, and then the action, behaviour and validation children
    /// follow.
    /// </summary>
    public class XMLUpload : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// XMLUpload constructor
       /// </summary>
        /// <param name="control"></param>
        public XMLUpload(PrireNor.Render.Controls.Upload control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the Upload control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            xMLRender.StartElement("Upload");
            // RenderUpload runs before the three child writers because it writes all of Upload's
            // attributes, and those must come before any child content.
            this.RenderUpload(context);
            
            // Render control childs
            base.RenderActions(xMLRender);
            base.RenderBehaviours(xMLRender);
            base.RenderValidations(xMLRender);
            xMLRender.EndElement();
        }
        
        /// <summary>
        /// XML that render the Upload
        /// </summary>
        /// <param name="context"></param>
        protected void RenderUpload(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xmlRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));

            // Base attributes
            base.RenderAttributes(xmlRender);
            // Control must be an Upload, because this cast throws for any other control type.
            PrireNor.Render.Controls.Upload upload = ((PrireNor.Render.Controls.Upload)(Control));
            xmlRender.WriteAttribute("AllowDelete", upload.AllowDelete.ToString());
            xmlRender.WriteAttribute("SendDocsButton", upload.SendDocsButton.ToString());
            // MaxFiles is written only as a positive count. For example, 5 gives "5", while 0 or a
            // negative number gives an empty attribute value, so the attribute is still present.
            xmlRender.WriteAttribute("MaxFiles", upload.MaxFiles > 0 ? upload.MaxFiles.ToString() : string.Empty);
            
            // ValidExtensions is written through its ToString and is left out entirely when null.
            if (upload.ValidExtensions != null) {
                xmlRender.WriteAttribute("ValidExtensions", upload.ValidExtensions.ToString());
            }

            // A null Value means no files are attached, and no Files element is written.
            if (upload.Value != null)
            {
                // A non-null Value must be an ArrayList, and in the loop below each of its items
                // must be a FileUploadRecord, because the cast and the foreach conversion both
                // throw for other types.
                System.Collections.ArrayList filesAtached = (System.Collections.ArrayList)(upload.Value);
                // If has files, render them
                if (filesAtached.Count > 0)
                {
                    // The Files element is opened only when at least one file exists, so an empty
                    // list writes nothing rather than an empty Files element.
                    xmlRender.StartElement("Files");
                    foreach (PrireNor.EntityManager.Entities.FileUploadRecord fileupload in filesAtached)
                    {
                        xmlRender.StartElement("File");
                        // Each File element carries only the value read through the fileName path,
                        // turned into a string.
                        xmlRender.WriteAttribute("FileName", fileupload.getXPath("fileName").ToString());
                        xmlRender.EndElement();
                    }

                    xmlRender.EndElement();
                }
            }
        }
    }
    /// <summary>
    /// Wraps the inherited render in a UserField element and adds nothing of its own.
    /// </summary>
    public class XMLUserField : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// XMLUserField constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLUserField(PrireNor.Render.Controls.UserField control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the UserField control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            xMLRender.StartElement("UserField");
            base.Render(context);
            xMLRender.EndElement();
        }
    }
    /// <summary>
    /// Static helpers that turn values into attribute text. One overload picks the format from a
    /// declared data type, and the other picks it from the runtime type of the value.
    /// </summary>
    public class XMLUtil {
        
        /// <summary>
        /// Convert the a value to a well formed xml string
        /// </summary>
        /// <param name="val"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static string FormatToXML(object val, Prirenor.DA.Defs.EDataType dataType) {
            // result starts as null and stays null when the data type matches none of the cases
            // below.
            string result = null;
            // A null value always gives an empty string, whatever the data type, so the DateTime
            // cast below never sees null.
            if ((val == null)) {
                result = "";
            }
            else {
                // Most listed data types use the value's own ToString. DateTime goes through
                // XmlConvert, and any data type not listed leaves the result null.
                switch (dataType) {
                    case  Prirenor.DA.Defs.EDataType.Char:
                    case  Prirenor.DA.Defs.EDataType.Decimal:
                    case  Prirenor.DA.Defs.EDataType.Double:
                    case  Prirenor.DA.Defs.EDataType.File:
                    case  Prirenor.DA.Defs.EDataType.Image:
                    case  Prirenor.DA.Defs.EDataType.Int:
                    case  Prirenor.DA.Defs.EDataType.LongText:
                    case  Prirenor.DA.Defs.EDataType.MultilineMemo:
                    case  Prirenor.DA.Defs.EDataType.Money:
                    case  Prirenor.DA.Defs.EDataType.Numeric:
                    case  Prirenor.DA.Defs.EDataType.Phone:
                    case  Prirenor.DA.Defs.EDataType.Text:
                        // For example, (5, Int) gives "5" and ("abc", Text) gives "abc". Decimal
                        // and Double values use their current-culture ToString here, not the
                        // invariant XML form.
                        result = val.ToString();
                        break;
                    case Prirenor.DA.Defs.EDataType.DateTime:
                        // With the DateTime data type, the value must be a boxed DateTime, because
                        // this unboxing cast throws for any other type, including a date held as a
                        // string.
                        result = System.Xml.XmlConvert.ToString((System.DateTime)val);
                        break;
                }
            }

            // The result is "" for null input, null for an unlisted data type, and otherwise the
            // formatted text.
            return result;
        }
        
        /// <summary>
        /// Picks the format from the value's runtime type. Integers, doubles, booleans and dates
        /// use XmlConvert's culture-independent forms, and everything else falls back to
        /// Convert.ToString.
        /// </summary>
        public static string FormatToXML(object val) {
            if ((val == null)) {
                // A null value gives an empty string rather than null.
                return "";
            }
            if ((val is System.Int16)) {
                return System.Xml.XmlConvert.ToString(((short)(val)));
            }
            if ((val is System.Int32)) {
                return System.Xml.XmlConvert.ToString(((int)(val)));
            }
            if ((val is System.Int64)) {
                return System.Xml.XmlConvert.ToString(((long)(val)));
            }
            // XmlConvert writes doubles with a dot and no culture formatting, for example 1.5 as
            // "1.5", and writes positive infinity as "INF".
            if ((val is System.Double)) {
                return System.Xml.XmlConvert.ToString(((double)(val)));
            }
            // XmlConvert gives lowercase "true" or "false", unlike Convert.ToString, which gives
            // "True" or "False".
            if ((val is System.Boolean)) {
                return System.Xml.XmlConvert.ToString(((bool)(val)));
            }
            // Dates are written in XmlConvert's standard XML date-time form, not in the current
            // culture's date format.
            if ((val is System.DateTime)) {
                return System.Xml.XmlConvert.ToString(((System.DateTime)(val)));
            }
            // Any other type, such as decimal or string, uses Convert.ToString and so follows the
            // current culture.
            return System.Convert.ToString(val);
        }
    }
    /// <summary>
    /// Renders a YesNo control as a YesNo element with its value and SubmitOnChange flag, followed
    /// by the action, behaviour and validation children.
    /// </summary>
    public class XMLYesNo : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// XMLYesNo constructor
        /// </summary>
        /// <param name="control"></param>
        public XMLYesNo(PrireNor.Render.Controls.YesNo control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the YesNo control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            PrireNor.Render.Controls.YesNo xmlList = ((PrireNor.Render.Controls.YesNo)(Control));
            xMLRender.StartElement("YesNo");
            base.RenderAttributes(context);
            // Value is written through Convert.ToString, so a boolean appears as "True" or
            // "False".
            xMLRender.WriteAttribute("Value", System.Convert.ToString(xmlList.Value));
            xMLRender.WriteAttribute("SubmitOnChange", System.Convert.ToString(xmlList.SubmitOnChange));
            base.RenderActions(xMLRender);
            base.RenderBehaviours(xMLRender);
            base.RenderValidations(xMLRender);
            xMLRender.EndElement();
        }
    }
}
namespace PrireNor.Render.View.Xml.QueryForm {
    /// <summary>
    /// QFXMLCheck
    /// </summary>
    public class QFXMLCheck : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// QFXMLCheck constructor
        /// </summary>
        /// <param name="control"></param>
        public QFXMLCheck(PrireNor.Render.Controls.Check control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the QFCheck control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            // The constructor takes a Check, but Render needs the control to be a QFCheck, because
            // this cast throws otherwise. QFXMLControlFactory passes a QFCheck.
            PrireNor.Render.Controls.QueryForm.QFCheck m_qfcheck = ((PrireNor.Render.Controls.QueryForm.QFCheck)(Control));
            xMLRender.StartElement("Check");
            
            // Render attributes
            base.RenderAttributes(context);
            xMLRender.WriteAttribute("Value", System.Convert.ToString(m_qfcheck.Value));
            xMLRender.WriteAttribute("SubmitOnChange", System.Convert.ToString(m_qfcheck.SubmitOnChange));
            // OutputOrder and OutputCheck are the query-form settings, written after the plain
            // check attributes and before any child content.
            xMLRender.WriteAttribute("OutputOrder", System.Convert.ToString(m_qfcheck.OutputOrder));
            xMLRender.WriteAttribute("OutputCheck", System.Convert.ToString(m_qfcheck.IsAllowedOutputCheck));
            
            // Render control childs
            base.RenderActions(xMLRender);
            base.RenderBehaviours(xMLRender);
            base.RenderValidations(xMLRender);
            xMLRender.EndElement();
        }
    }
    /// <summary>
    /// Renders a query-form list as a ComboBox element. RenderCombo writes the attributes and one
    /// Option child per list value, and then the action, behaviour and validation children follow.
    /// </summary>
    public class QFXMLComboBox : PrireNor.Render.View.Xml.XMLControl {

        /// <summary>
        /// QFXMLComboBox constructor
        /// </summary>
        /// <param name="control"></param>
        public QFXMLComboBox(PrireNor.Render.Controls.Control control) :
                base(control) {
        }

        /// <summary>
        /// Return the QFComboBox control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context)
        {
            PrireNor.Render.View.Xml.XMLRenderContext xmlRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            xmlRender.StartElement("ComboBox");
            // RenderCombo writes all of ComboBox's attributes and its Option children, so it runs
            // right after StartElement.
            this.RenderCombo(context);

            // Render control childs
            base.RenderActions(xmlRender);
            base.RenderBehaviours(xmlRender);
            base.RenderValidations(xmlRender);
            xmlRender.EndElement();
        }

        /// <summary>
        /// Renders the complete combo
        /// </summary>
        /// <param name="context"></param>
        protected void RenderCombo(PrireNor.Render.View.RenderContext context)
        {
            PrireNor.Render.View.Xml.XMLRenderContext renderContext = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            // The same control is read through three types: QFList here, QFControl below, and List
            // for the data types. Control must therefore be a QFList.
            PrireNor.Render.Controls.QueryForm.QFList xmlList = ((PrireNor.Render.Controls.QueryForm.QFList)(Control));

            // Renders list attributes
            base.RenderAttributes(context);
            renderContext.WriteAttribute("Size", System.Convert.ToString(xmlList.Size));
            renderContext.WriteAttribute("OrderAttrib", xmlList.OrderAttrib);
            renderContext.WriteAttribute("SubmitOnChange", System.Convert.ToString(xmlList.SubmitOnChange));

            // The QFControl view supplies the query-form OutputOrder and OutputCheck settings,
            // written after the list attributes.
            PrireNor.Render.Controls.QueryForm.QFControl xmlList2 = ((PrireNor.Render.Controls.QueryForm.QFControl)(Control));
            renderContext.WriteAttribute("OutputOrder", System.Convert.ToString(xmlList2.OutputOrder));
            renderContext.WriteAttribute("OutputCheck", System.Convert.ToString(xmlList2.IsAllowedOutputCheck));

            // Renders the items of the list
            if (xmlList.ListValues != null) {
                foreach (ItemValueTO item in xmlList.ListValues) {
                    // Convert.ToInt32 accepts any convertible key. For example, the string "7"
                    // gives 7 and a null key gives 0, and a key that cannot be converted throws.
                    int key = System.Convert.ToInt32(item.Key);
                    // Renders list options
                    renderContext.StartElement("Option");
                    // The integer key is formatted with the control's data type, for example "7"
                    // for Int. A data type XMLUtil does not list gives null.
                    string value = PrireNor.Render.View.Xml.XMLUtil.FormatToXML(key, ((Prirenor.DA.Defs.EDataType)(((PrireNor.Render.Controls.Control)(xmlList)).DataType)));
                    renderContext.WriteAttribute("Value", value);

                    // The option text comes from the item's DisplayAttrib value, formatted with
                    // the list's DisplayDataType.
                    string text = PrireNor.Render.View.Xml.XMLUtil.FormatToXML(item.GetValue(xmlList.DisplayAttrib), ((Prirenor.DA.Defs.EDataType)(((PrireNor.Render.Controls.List)(xmlList)).DisplayDataType)));
                    renderContext.WriteAttribute("Text", text);

                    // AdditionalText is written only when an AdditionalAttrib is configured, and
                    // it uses its own AdditionalDataType.
                    if (xmlList.AdditionalAttrib != null)
                    {
                        string additionalText = PrireNor.Render.View.Xml.XMLUtil.FormatToXML(item.GetValue(xmlList.AdditionalAttrib), ((Prirenor.DA.Defs.EDataType)(((PrireNor.Render.Controls.List)(xmlList)).AdditionalDataType)));
                        renderContext.WriteAttribute("AdditionalText", additionalText);
                    }

                    // BusinessKeyValue is written only when a BusinessAttribute is configured, and
                    // it is formatted with BusinessAttributeDataType.
                    if (xmlList.BusinessAttribute != null)
                    {
                        string businessKeyValue = PrireNor.Render.View.Xml.XMLUtil.FormatToXML(item.GetValue(xmlList.BusinessAttribute), ((Prirenor.DA.Defs.EDataType)(((PrireNor.Render.Controls.List)(xmlList)).BusinessAttributeDataType)));
                        renderContext.WriteAttribute("BusinessKeyValue", businessKeyValue);
                    }

                    // Each Option is closed before the next item starts, so the options sit side
                    // by side under ComboBox.
                    renderContext.EndElement();
                }
            }
        }
    }
    /// <summary>
    /// Chooses the query-form XML renderer that fits a control's runtime type.
    /// </summary>
    public class QFXMLControlFactory {
        
        
        /// <summary>
        /// Returns null when nothing matches, including a list whose RenderType is neither ComboBox
        /// nor RadioButton, so callers must check the result for null.
        /// </summary>
        public static PrireNor.Render.View.ControlRender GetControl(PrireNor.Render.Controls.GenericControl control) {
            PrireNor.Render.Controls.GenericControl real_control;
            // A QFInternalField is unwrapped, and the renderer is chosen for its InternalControl
            // instead of the wrapper.
            if ((control is PrireNor.Render.Controls.QueryForm.QFInternalField)) {
                real_control = ((PrireNor.Render.Controls.QueryForm.QFInternalField)(control)).InternalControl;
            }
            else {
                real_control = control;
            }
            // The List test runs first, so any List is rendered as a combo or radio list according
            // to its RenderType, before any of the type tests below.
            if ((real_control is PrireNor.Render.Controls.List)) {
                PrireNor.Render.Controls.List list = ((PrireNor.Render.Controls.List)(real_control));
                PrireNor.Render.View.Xml.XMLControl render = null;
                // Only ComboBox and RadioButton produce a renderer. Any other RenderType leaves
                // render null, and that null is returned.
                switch (list.RenderType) {
                    case PrireNor.Render.Controls.EComboType.ComboBox:
                        render = new PrireNor.Render.View.Xml.QueryForm.QFXMLComboBox(((PrireNor.Render.Controls.Control)(real_control)));
                        break;
                    case PrireNor.Render.Controls.EComboType.RadioButton:
                        render = new PrireNor.Render.View.Xml.QueryForm.QFXMLRadio(((PrireNor.Render.Controls.Control)(real_control)));
                        break;
                }
                return render;
            }
            else {
                // The remaining tests run in this fixed order, and the first type that matches
                // decides the renderer.
                if ((real_control is PrireNor.Render.Controls.QueryForm.QFDate)) {
                    return new PrireNor.Render.View.Xml.QueryForm.QFXMLDate(((PrireNor.Render.Controls.QueryForm.QFDate)(real_control)));
                }
                else {
                    if ((real_control is PrireNor.Render.Controls.QueryForm.QFText)) {
                        return new PrireNor.Render.View.Xml.QueryForm.QFXMLText(((PrireNor.Render.Controls.QueryForm.QFText)(real_control)));
                    }
                    else {
                        if ((real_control is PrireNor.Render.Controls.QueryForm.QFJoinSearchDialog)) {
                            return new PrireNor.Render.View.Xml.QueryForm.QFXMLJoinSearchDialog(((PrireNor.Render.Controls.QueryForm.QFJoinSearchDialog)(real_control)));
                        }
                        else {
                            if ((real_control is PrireNor.Render.Controls.QueryForm.QFCheck)) {
                                return new PrireNor.Render.View.Xml.QueryForm.QFXMLCheck(((PrireNor.Render.Controls.QueryForm.QFCheck)(real_control)));
                            }
                            else {
                                if ((real_control is PrireNor.Render.Controls.QueryForm.QFMoney)) {
                                    return new PrireNor.Render.View.Xml.QueryForm.QFXMLMoney(((PrireNor.Render.Controls.QueryForm.QFMoney)(real_control)));
                                }
                                else {
                                    if ((real_control is PrireNor.Render.Controls.QueryForm.QFNumeric)) {
                                        return new PrireNor.Render.View.Xml.QueryForm.QFXMLNumeric(((PrireNor.Render.Controls.QueryForm.QFNumeric)(real_control)));
                                    }
                                    else {
                                        if ((real_control is PrireNor.Render.Controls.QueryForm.QFYesNo)) {
                                            return new PrireNor.Render.View.Xml.QueryForm.QFXMLYesNo(((PrireNor.Render.Controls.QueryForm.QFYesNo)(real_control)));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached when the control matches none of the types above, so an unsupported control
            // gets no renderer.
            return null;
        }
    }
    /// <summary>
    /// Renders a query-form date as a Date element with its format, range and output settings.
    /// FormatValue writes values as XML dates.
    /// </summary>
    public class QFXMLDate : PrireNor.Render.View.Xml.XMLInput {
        
        /// <summary>
        /// QFXMLDate constructor
        /// </summary>
        /// <param name="control"></param>
        public QFXMLDate(PrireNor.Render.Controls.QueryForm.QFDate control) : 
                base(control) {
        }
        
        /// <summary>
        /// Render the Date control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            PrireNor.Render.Controls.QueryForm.QFDate m_qfdate = ((PrireNor.Render.Controls.QueryForm.QFDate)(Control));
            xMLRender.StartElement("Date");
            base.RenderAttributes(context);
            // DateFormat is written as given, and RangeType comes through Convert.ToString, which
            // gives the enum's member name for an enum value.
            xMLRender.WriteAttribute("DateFormat", m_qfdate.DateFormat);
            xMLRender.WriteAttribute("RangeType", System.Convert.ToString(m_qfdate.RangeType));
            xMLRender.WriteAttribute("OutputOrder", System.Convert.ToString(m_qfdate.OutputOrder));
            xMLRender.WriteAttribute("OutputCheck", System.Convert.ToString(m_qfdate.IsAllowedOutputCheck));           
            base.RenderActions(xMLRender);
            base.RenderBehaviours(xMLRender);
            base.RenderValidations(xMLRender);
            xMLRender.EndElement();
        }	
        
        public override string FormatValue(object valueToFormat)
        {
            // The value must be null or a boxed DateTime. Null gives "", a DateTime gives
            // XmlConvert's date text, and any other type throws on the DateTime cast inside
            // FormatToXML.
            return PrireNor.Render.View.Xml.XMLUtil.FormatToXML(valueToFormat, Prirenor.DA.Defs.EDataType.DateTime);
        }
    }
    /// <summary>
    /// Takes an InputControl in its constructor but keeps no reference to it and derives from no
    /// renderer base.
    /// </summary>
    public class QFXMLInput {
        
        /// <summary>
        /// QFXMLInput constructor
        /// </summary>
        /// <param name="control"></param>
        public QFXMLInput(PrireNor.Render.Controls.InputControl control) {
        }
    }
    /// <summary>
    /// Renders a query-form join search dialog as a SearchDialog element. Its RenderAttributes
    /// override adds the related entity, the output settings and a DisplayForm child.
    /// </summary>
    public class QFXMLJoinSearchDialog : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// QFXMLJoinSearchDialog constructor
        /// </summary>
        /// <param name="control"></param>
        public QFXMLJoinSearchDialog(PrireNor.Render.Controls.QueryForm.QFJoinSearchDialog control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the QFJoinSearchDialog control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            xMLRender.StartElement("SearchDialog");
            base.Render(context);
            xMLRender.EndElement();
        }
        
        /// <summary>
        /// The base attributes are written before the query-form ones, all on the SearchDialog
        /// element opened in Render.
        /// </summary>
        public override void RenderAttributes(PrireNor.Render.View.RenderContext context) {
            base.RenderAttributes(context);
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            PrireNor.Render.Controls.QueryForm.QFJoinSearchDialog m_qfJoinSearchDialog = ((PrireNor.Render.Controls.QueryForm.QFJoinSearchDialog)(Control));
            // Render custom attributes
            xMLRender.WriteAttribute("IdRelatedEntity", System.Convert.ToString(m_qfJoinSearchDialog.IdRelatedEntity));
            // The query-form output settings follow the related entity id. The non-query dialog's
            // display, order, value and filter attributes are not written here.
            xMLRender.WriteAttribute("OutputOrder", System.Convert.ToString(m_qfJoinSearchDialog.OutputOrder));
            xMLRender.WriteAttribute("OutputCheck", System.Convert.ToString(m_qfJoinSearchDialog.IsAllowedOutputCheck));
            // As in the non-query dialog, DisplayForm is always written as a child element that
            // carries the form id.
            xMLRender.StartElement("DisplayForm");
            xMLRender.WriteAttribute("IdDisplayForm", System.Convert.ToString(m_qfJoinSearchDialog.IdDisplayForm));
            xMLRender.EndElement();
        }
    }
    /// <summary>
    /// Renders a query-form money control as a Money element with the inherited attributes and the
    /// three child lists, but without the OutputOrder and OutputCheck attributes that other
    /// query-form renderers write.
    /// </summary>
    public class QFXMLMoney : PrireNor.Render.View.Xml.XMLControl {
        
        public QFXMLMoney(PrireNor.Render.Controls.QueryForm.QFMoney control) : 
                base(control) {
        }
        
        /// <summary>
        /// The QFMoney cast checks the control's type, although nothing is read from the local
        /// afterwards.
        /// </summary>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext renderContext = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            PrireNor.Render.Controls.QueryForm.QFMoney money = ((PrireNor.Render.Controls.QueryForm.QFMoney)(Control));
            
            // Renders all base elements
            renderContext.StartElement("Money");
            
            // Render attributes 
            base.RenderAttributes(context);
            
            // Render control childs
            base.RenderActions(renderContext);
            base.RenderBehaviours(renderContext);
            base.RenderValidations(renderContext);
            
            renderContext.EndElement();
        }
    }
    /// <summary>
    /// Renders a query-form number as a Numeric element with range and output settings. The
    /// constructor takes a Numeric, but Render needs a QFNumeric.
    /// </summary>
    public class QFXMLNumeric : PrireNor.Render.View.Xml.XMLInput {
        
        /// <summary>
        /// QFXMLNumeric constructor
        /// </summary>
        /// <param name="control"></param>
        public QFXMLNumeric(PrireNor.Render.Controls.Numeric control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the QFNumeric control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            // Control must be a QFNumeric, because this cast throws for a plain Numeric even
            // though the constructor accepts one.
            PrireNor.Render.Controls.QueryForm.QFNumeric m_qfnumeric = ((PrireNor.Render.Controls.QueryForm.QFNumeric)(Control));
            xMLRender.StartElement("Numeric");
            base.RenderAttributes(context);
            // RangeType, OutputOrder and OutputCheck follow the inherited attributes on the same
            // element.
            xMLRender.WriteAttribute("RangeType", System.Convert.ToString(m_qfnumeric.RangeType));
            xMLRender.WriteAttribute("OutputOrder", System.Convert.ToString(m_qfnumeric.OutputOrder));
            xMLRender.WriteAttribute("OutputCheck", System.Convert.ToString(m_qfnumeric.IsAllowedOutputCheck));
            base.RenderActions(xMLRender);
            base.RenderBehaviours(xMLRender);
            base.RenderValidations(xMLRender);
            xMLRender.EndElement();
        }
        
        /// <summary>
        /// Numbers are written with Convert.ToString, so the text follows the current culture, and
        /// null gives an empty string.
        /// </summary>
        public override string FormatValue(object valueToFormat)
        {
            return System.Convert.ToString(valueToFormat);
        }
    }
    /// <summary>
    /// Renders a query-form list as a RadioButton element with the list settings, the query-form
    /// output settings, the child lists and one Item per list value. Unlike XMLRadio, an entity
    /// value is written through Convert.ToString without being reduced to its id.
    /// </summary>
    public class QFXMLRadio : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// QFXMLRadio constructor
        /// </summary>
        /// <param name="control"></param>
        public QFXMLRadio(PrireNor.Render.Controls.Control control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the QFRadio control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            // Control must be both a List and a QFControl, because Render reads it through both
            // casts.
            PrireNor.Render.Controls.List krlList = ((PrireNor.Render.Controls.List)(Control));
            xMLRender.StartElement("RadioButton");
            base.RenderAttributes(context);
            xMLRender.WriteAttribute("Size", System.Convert.ToString(krlList.Size));
            // The raw value goes through Convert.ToString, so an entity value is written as its
            // ToString text and a null value as an empty string.
            xMLRender.WriteAttribute("Value", System.Convert.ToString(krlList.Value));
            xMLRender.WriteAttribute("Reversed", System.Convert.ToString(krlList.Reversed));
            xMLRender.WriteAttribute("Vertical", System.Convert.ToString(krlList.Vertical));
            xMLRender.WriteAttribute("OrderAttrib", krlList.OrderAttrib);
            xMLRender.WriteAttribute("SubmitOnChange", System.Convert.ToString(krlList.SubmitOnChange));
            
            // Renders QFControl
            PrireNor.Render.Controls.QueryForm.QFControl krlList2 = ((PrireNor.Render.Controls.QueryForm.QFControl)(Control));
            // The query-form output settings come after the list attributes and before the action,
            // behaviour and validation children.
            xMLRender.WriteAttribute("OutputOrder", System.Convert.ToString(krlList2.OutputOrder));
            xMLRender.WriteAttribute("OutputCheck", System.Convert.ToString(krlList2.IsAllowedOutputCheck));
            base.RenderActions(xMLRender);
            base.RenderBehaviours(xMLRender);
            base.RenderValidations(xMLRender);
            // The items are written last, just before RadioButton is closed. The method is
            // virtual, so a subclass can change how the items are written.
            this.renderRadioItem(xMLRender, krlList);
            xMLRender.EndElement();
        }
		
        /// <summary>
        /// Renders each item of the radio button
        /// </summary>
        /// <param name="renderContext">XMLRenderContext to start the elements</param>
        /// <param name="list"></param>
        protected virtual void renderRadioItem(XMLRenderContext renderContext, PrireNor.Render.Controls.List list)
        {
            // A null ListValues writes no Item elements, and so does an empty collection.
            if (list.ListValues != null)
            {
                foreach (ItemValueTO item in list.ListValues)
                {
                    // The key is turned into a string here, unlike XMLRadio, which requires an int
                    // key, so any key type is accepted. A null key throws on ToString.
                    string key = item.Key.ToString();

                    // Renders the item
                    renderContext.StartElement("Item");
                    // The string key goes through the data-type formatter. For the listed types it
                    // comes back unchanged, for example "7", while a DateTime data type throws
                    // because the key is a string.
                    string value = PrireNor.Render.View.Xml.XMLUtil.FormatToXML(key, ((Prirenor.DA.Defs.EDataType)(((PrireNor.Render.Controls.Control)(list)).DataType)));
                    renderContext.WriteAttribute("Value", value);
                    // The item text is formatted with the list's DisplayDataType, where XMLRadio
                    // uses the first list column's data type.
                    string text = PrireNor.Render.View.Xml.XMLUtil.FormatToXML(item.GetValue(list.DisplayAttrib), ((Prirenor.DA.Defs.EDataType)(list.DisplayDataType)));
                    renderContext.WriteAttribute("Text", text);
                    renderContext.EndElement();
                }
            }
        }
    }
    /// <summary>
    /// Renders a query-form text control as a Text element with the plain text attributes plus the
    /// search type and output settings.
    /// </summary>
    public class QFXMLText : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// QFXMLText constructor
        /// </summary>
        /// <param name="control"></param>
        public QFXMLText(PrireNor.Render.Controls.QueryForm.QFText control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the QFText control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            // The control is read as a plain Text here and as a QFText below, so it must be a
            // QFText for both casts to succeed.
            PrireNor.Render.Controls.Text textField = ((PrireNor.Render.Controls.Text)(Control));
            xMLRender.StartElement("Text");
            
            // Render Attributes
            base.RenderAttributes(context);
            xMLRender.WriteAttribute("Retype", System.Convert.ToString(textField.Retype));
            xMLRender.WriteAttribute("Size", System.Convert.ToString(textField.Size));
            xMLRender.WriteAttribute("Value", System.Convert.ToString(textField.Value));
            xMLRender.WriteAttribute("MaxLength", System.Convert.ToString(textField.MaxLength));
            xMLRender.WriteAttribute("RegExp", textField.RegExp);
            PrireNor.Render.Controls.QueryForm.QFText qfTextField = ((PrireNor.Render.Controls.QueryForm.QFText)(Control));
            // SearchType, OutputOrder and OutputCheck are the query-form additions, written after
            // the plain text attributes and before any child content.
            xMLRender.WriteAttribute("SearchType", System.Convert.ToString(qfTextField.SearchType));
            xMLRender.WriteAttribute("OutputOrder", System.Convert.ToString(qfTextField.OutputOrder));
            xMLRender.WriteAttribute("OutputCheck", System.Convert.ToString(qfTextField.IsAllowedOutputCheck));
            
            // Render control childs
            base.RenderActions(xMLRender);
            base.RenderBehaviours(xMLRender);
            base.RenderValidations(xMLRender);
            xMLRender.EndElement();
        }
    }
    /// <summary>
    /// Renders a query-form yes/no control as a YesNo element with the same attributes and children
    /// as XMLYesNo and no query-form output settings.
    /// </summary>
    public class QFXMLYesNo : PrireNor.Render.View.Xml.XMLControl {
        
        /// <summary>
        /// QFXMLYesNo constructor
        /// </summary>
        /// <param name="control"></param>
        public QFXMLYesNo(PrireNor.Render.Controls.QueryForm.QFYesNo control) : 
                base(control) {
        }
        
        /// <summary>
        /// Return the QFYesNo control in XML
        /// </summary>
        /// <param name="context"></param>
        public override void Render(PrireNor.Render.View.RenderContext context) {
            PrireNor.Render.View.Xml.XMLRenderContext xMLRender = ((PrireNor.Render.View.Xml.XMLRenderContext)(context));
            // The control is read as a plain YesNo, so only Value and SubmitOnChange are added to
            // the inherited attributes.
            PrireNor.Render.Controls.YesNo xmlList = ((PrireNor.Render.Controls.YesNo)(Control));
            xMLRender.StartElement("YesNo");
            base.RenderAttributes(context);
            xMLRender.WriteAttribute("Value", System.Convert.ToString(xmlList.Value));
            xMLRender.WriteAttribute("SubmitOnChange", System.Convert.ToString(xmlList.SubmitOnChange));
            base.RenderActions(xMLRender);
            base.RenderBehaviours(xMLRender);
            base.RenderValidations(xMLRender);
            xMLRender.EndElement();
        }
    }
}
namespace PrireNor.Render.View {
    /// <summary>
    /// Enums (dynamic implemented) :NEWCASE, NEXT, ASYNCHRETRY, SAVE, SETGRIDPAGE, ADDGRID, RETURNADDGRID, RETURNADDGRIDFROMPOPUP, RETURNEDITGRID, RETURNEDITGRIDFROMPOPUP, SAVEGRID, SAVEGRIDFROMPOPUP, RECOVERMODEL, SAVEGRIDWITHOUTRETURN, EDITGRID, REMOVEGRID, SHOWGRIDFILTER, APPLYFILTER, SORTGRID, LINK, RETURNLINK, RETURNLINKFROMPOPUP, SAVELINK, SAVELINKFROMPOPUP, SAVEWIZARD, NEXTWIZARDFORM, PREVIOUSWIZARDFORM, GETCHILDENTITIES, DOJOINSEARCH, JOINSEARCHSUBMIT, SHOWPRINTABLEVERSION, LOADTASK, SUBMITONCHANGE, REASSIGN, VERIFYASYNCH, LOADPARENT,RETURNTOCHILD.
    /// </summary>
    public enum Actions : int {
        
        /// <summary>
        /// Every member has an explicit value, numbered 0 to 36 in declaration order. Casting to or
        /// from int goes through these numbers, so renumbering a member changes the meaning of any
        /// integer already stored.
        /// </summary>
        NEWCASE = 0,
        
        NEXT = 1,
        
        ASYNCHRETRY = 2,
        
        SAVE = 3,
        
        SETGRIDPAGE = 4,
        
        ADDGRID = 5,
        
        RETURNADDGRID = 6,
        
        RETURNADDGRIDFROMPOPUP = 7,
        
        RETURNEDITGRID = 8,
        
        RETURNEDITGRIDFROMPOPUP = 9,
        
        SAVEGRID = 10,
        
        SAVEGRIDFROMPOPUP = 11,
        
        RECOVERMODEL = 12,
        
        SAVEGRIDWITHOUTRETURN = 13,
        
        EDITGRID = 14,
        
        REMOVEGRID = 15,
        
        SHOWGRIDFILTER = 16,
        
        APPLYFILTER = 17,
        
        SORTGRID = 18,
        
        LINK = 19,
        
        RETURNLINK = 20,
        
        RETURNLINKFROMPOPUP = 21,
        
        SAVELINK = 22,
        
        SAVELINKFROMPOPUP = 23,
        
        SAVEWIZARD = 24,
        
        NEXTWIZARDFORM = 25,
        
        PREVIOUSWIZARDFORM = 26,
        
        GETCHILDENTITIES = 27,
        
        DOJOINSEARCH = 28,
        
        JOINSEARCHSUBMIT = 29,
        
        SHOWPRINTABLEVERSION = 30,
        
        LOADTASK = 31,
        
        SUBMITONCHANGE = 32,
        
        REASSIGN = 33,
        
        VERIFYASYNCH = 34,
        
        LOADPARENT = 35,
        
        /// <summary>
        /// RETURNTOCHILD holds the highest value, 36. A new member needs a number that is not
        /// already in use, or two actions would share the same integer.
        /// </summary>
        RETURNTOCHILD = 36
    }
}
