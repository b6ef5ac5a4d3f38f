/*
 * Creates the render control for a quick-actions button from a caption, a list of action names and
 * an identifier. Each property is added only when its input is present. When a rule GUID is given,
 * it replaces idRender as the control id and is also attached as a rule property with a matching
 * flag. The hidden type property is always added last.
 */
using System.Web.Script.Serialization;
using PrireNor.Defs.Validations;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Trace;
using Prirenor.DA.Defs;
using System;
using Prirenor.BusinessEntities.Forms;

namespace PrireNor.Render.JQuery.Model.Controls
{
    /// <summary>
    /// Builds quick action button controls
    /// </summary>
    public class QuickActionButtonControlAssembler
    {
        private static RenderTrace _log = new RenderTrace(typeof(ComplexPropertyValueAssembler));


        public static RenderControl GetButtonToRule(string caption, string[] actions, string idRender, Guid? guidRuleButtonRule) {
            // Example: with guidRuleButtonRule set, the control id is that GUID's string form and
            // idRender is ignored; with it null, idRender is used.
            RenderControl control = guidRuleButtonRule != null ? new RenderControl(guidRuleButtonRule.ToString(), RenderType.QuickActions, null) : new RenderControl(idRender, RenderType.QuickActions, null);            if (caption != null)
            {
                control.AddProperty("caption", MetadataPropertyType.STRING, caption);
            }
            if (actions != null)
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // The whole actions array is stored as one JSON array string, e.g. { "save",
                // "close" } becomes ["save","close"].
                control.AddProperty("actions", MetadataPropertyType.LIST, serializer.Serialize(actions));
            }



            if (guidRuleButtonRule != null)
            {
                control.AddProperty("buttonRule", MetadataPropertyType.RULE, guidRuleButtonRule.ToString(), true);
                control.AddProperty("hasRule", MetadataPropertyType.BOOLEAN, "true");
            }

            control.AddProperty("type", MetadataPropertyType.Hidden, "quickactions");
            return control;
        }

    }

}
