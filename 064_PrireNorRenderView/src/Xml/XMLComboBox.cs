/*
 * Renders a List control as a ComboBox element. RenderCombo writes the layout and list attributes
 * and one Option child for each list item, and Render then appends the actions, behaviours and
 * validations sections before it closes the element. RenderCombo is protected so that
 * XMLComboInput can reuse it under its own element name. The constructor accepts any Control, but
 * RenderCombo casts it to List.
 */
using System;
using System.Collections.Generic;
using PrireNor.Render.Controls;

using PrireNor.EntityManager.Entities;
using Prirenor.BusinessEntities;
using Prirenor.DA.Defs;
using PrireNor.Render.Model;


namespace PrireNor.Render.View.Xml
{
    public class XMLComboBox : XMLControl
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="XMLComboBox"/> class.
        /// </summary>
        /// <param name="control">The control.</param>
        public XMLComboBox(Control control)
            : base(control)
        {

        }
        #endregion
  
        #region Methods
        /// <summary>
        /// Renders the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Render(RenderContext context)
        {
            XMLRenderContext renderContext = (XMLRenderContext)context;

            renderContext.StartElement("ComboBox");

            // RenderCombo has to run first, since it writes every attribute of the open ComboBox
            // element before the later calls add child content.
            RenderCombo(context);
            this.RenderActions(renderContext);
            this.RenderBehaviours(renderContext);
            this.RenderValidations(renderContext);

            renderContext.EndElement();
        }

        /// <summary>
        /// Renders the combo.
        /// </summary>
        /// <param name="context">The context.</param>
        protected void RenderCombo(RenderContext context)
        {
            XMLRenderContext renderContext = (XMLRenderContext)context;
            // Casting to List fails with InvalidCastException for any other control type.
            List list = (List)this.Control;

            // Every ComboBox attribute, the base ones included, is written here before the first
            // Option child, because the writer takes no attributes once child content has started.
            base.RenderAttributes(context);

            renderContext.WriteAttribute("Size", Convert.ToString(list.Size));
            object idValue = list.Value;
            // An entity value is replaced by its getId() result, so the attribute holds the
            // selected id rather than the entity's string form.
            if (idValue is BaseEntity)
                idValue = ((BaseEntity)idValue).getId();
            renderContext.WriteAttribute("Value", Convert.ToString(idValue));
            renderContext.WriteAttribute("OrderAttrib", list.OrderAttrib);
            renderContext.WriteAttribute("SubmitOnChange", Convert.ToString(list.SubmitOnChange));

            // When ListValues is null the element gets no Option children.
            if (list.ListValues != null)
            {
                foreach (ItemValueTO item in list.ListValues)
                {
                    // Each item key is cast to int and then formatted according to the list's
                    // DataType to give the Option's Value attribute.
                    int idValueOfItem = (int)item.Key;
                    renderContext.StartElement("Option");

                    string formatOfValue = XMLUtil.FormatToXML(idValueOfItem, (EDataType)list.DataType);
                    renderContext.WriteAttribute("Value", formatOfValue);

                    // Text is the item's value under DisplayAttrib, formatted according to
                    // DisplayDataType.
                    string itemText = XMLUtil.FormatToXML(item.GetValue(list.DisplayAttrib), (EDataType)list.DisplayDataType);
                    renderContext.WriteAttribute("Text", itemText);

                    //Check if we need to render additional data
                    if (list.AdditionalAttrib != null)
                    {
                        // AdditionalText and BusinessKeyValue appear only when the matching
                        // attribute name is set, and a blank formatted result is still dropped by
                        // WriteAttribute.
                        string additionalText = XMLUtil.FormatToXML(item.GetValue(list.AdditionalAttrib), (EDataType)list.AdditionalDataType);
                        renderContext.WriteAttribute("AdditionalText", additionalText);
                    }

                    //Check if we need to render the key value attrib
                    if (list.BusinessAttribute != null)
                    {
                        string businessValue = XMLUtil.FormatToXML(item.GetValue(list.BusinessAttribute), (EDataType)list.BusinessAttributeDataType);
                        renderContext.WriteAttribute("BusinessKeyValue", businessValue);
                    }

                    // Closes this Option; the ComboBox element itself is closed by the caller.
                    renderContext.EndElement();
                }
            }
        }
        #endregion
    }
}
