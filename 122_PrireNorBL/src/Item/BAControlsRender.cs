using Prirenor.BusinessEntities.Forms;

namespace PrireNor.BL.Item
{
    /// <summary>
    /// The render kinds of the business-application controls (049's CMagicForm compares a field's
    /// render type, SPropertyForm.iType, with them).
    /// </summary>
    public class BAControlsRender
    {
        public enum RendersIDs
        {
            /// <summary>A nested form (030's RenderType.Form).</summary>
            forms = RenderType.Form,
            /// <summary>An associated entity (030's RenderType.Association).</summary>
            associatedEntity = RenderType.Association,
            associatedEntityList = 1000,
            associatedEntitySelector = 1001
        }
    }
}
