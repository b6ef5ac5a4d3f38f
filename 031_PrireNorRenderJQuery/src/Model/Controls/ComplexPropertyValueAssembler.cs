// Required namespaces
using System;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Defs.Validations;
using Prirenor.BusinessEntities.Forms;

namespace PrireNor.Render.JQuery.Model.Controls
{
    public class ComplexPropertyValueAssembler
    {
        // Log
        static RenderTrace _log = new RenderTrace(typeof(ComplexPropertyValueAssembler));

        /// <summary>
        /// Generates an instance of a Render Control button, based on a determined type
        /// </summary>
        /// <param name="buttonType">Button Type</param>
        /// <returns></returns>
        public static RenderControl GetDefaultButton(ButtonType buttonType)
        {
            // Each supported ButtonType sets a caption resource key, a list of actions in run
            // order and a fixed id. The id passes through Guid.Parse and ToString, so it comes out
            // in lowercase hyphenated form.
            _log.LogParameters("GetDefaultButton",buttonType);
            string caption = null;
            string[] actions = null;
            string buttonGuid = null;
            switch (buttonType)
            {
                case ButtonType.BACK:
                    actions = new string[] { "back", "routing" };
                    caption = "render-form-button-back";
                    buttonGuid = Guid.Parse("E5A925A2-73F5-4E1B-AB84-3BB603AF09D6").ToString();
                    break;
                case ButtonType.NEXT:
                    actions = new string[] { "validate", "submitData", "next", "routing" };
                    caption = "render-form-button-next";
                    buttonGuid = Guid.Parse("BA81C7AF-0D83-4139-879D-B040F0F81BD7").ToString();
                    break;
                // SAVE and SAVERECORD share the same id and caption. SAVERECORD also adds
                // "validate", placed after submitData and refresh.
                case ButtonType.SAVE:
                    actions = new string[] { "submitData" ,"refresh"};
                    caption = "render-form-button-save";
                    buttonGuid = Guid.Parse("EC0A5A02-0F81-44A7-8D64-AC090A01D61B").ToString();
                    break;
                case ButtonType.CANCEL:
                    actions = new string[] { "cancel" };
                    caption = "render-form-button-cancel";
                    buttonGuid = Guid.Parse("746F222D-1F14-49D6-817F-939D038133DE").ToString();
                    break;
                case ButtonType.CREATE:
                    actions = new string[] { "validate", "createnewcase" };
                    caption = "render-form-button-create";
                    buttonGuid = Guid.Parse("69847A8C-2F07-49CC-94B8-2E53B0E4C798").ToString();
                    break;
                // CLOSE runs the same "cancel" action as CANCEL but uses the dialog-box caption
                // key and its own id.
                case ButtonType.CLOSE:
                    actions = new string[] { "cancel" };
                    caption = "render-form-dialog-box-close";
                    buttonGuid = Guid.Parse("A4FDA409-02A1-481C-BDF6-44B300E8A553").ToString();
                    break;
                case ButtonType.SAVERECORD:
                    actions = new string[] { "submitData", "refresh", "validate" };
                    caption = "render-form-button-save";
                    buttonGuid = Guid.Parse("EC0A5A02-0F81-44A7-8D64-AC090A01D61B").ToString();
                    break;
                default:
                    // Any ButtonType without a case here throws, so a new enum member needs its
                    // own case.
                    throw new Exception("Invalid button type");
            }

            // The button has no definition, so it starts without properties and gets only the two
            // added below.
            RenderControl controlButton = new RenderControl(buttonGuid,RenderType.Button, null);           
                        
            // Every case that does not throw sets both caption and actions, so both properties are
            // always added.
            if (caption != null)
            {
                controlButton.AddProperty("caption", MetadataPropertyType.STRING, caption);
            }
            if (actions != null)
            {
                // JavaScriptSerializer turns the array into a JSON array text, e.g. CANCEL gives
                // ["cancel"], stored as a JSON-typed property.
                var js = new System.Web.Script.Serialization.JavaScriptSerializer();
                controlButton.AddProperty("actions", MetadataPropertyType.JSON, js.Serialize(actions));

            }
            
            return controlButton;
        }
    }
}
