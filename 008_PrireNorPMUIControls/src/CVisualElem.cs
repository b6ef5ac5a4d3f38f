using System.Drawing;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Resources;
using PrireNor.PM.Resources.General;

namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// Representa un elemento visual que se despliega en el treeview del diagrama para escoger el elemento actual
    /// </summary>
    public class CVisualElem
    {
        #region Attributes

        private string m_sDisplayName;
        private Image m_DisplayIcon;
        private ElementType customPropertyType;

        #endregion Attributes

        #region Constructors
            /// <summary>
            /// CVisualElem
            /// </summary>
            /// <param name="sName"></param>
        public CVisualElem( string sName, Image icon, ElementType eDocElem )
        {
            m_sDisplayName = sName;
            m_DisplayIcon = icon;
            customPropertyType = eDocElem;
        }

            #endregion Constructors

        #region Properties

        public string DisplayName
        {
            get { return m_sDisplayName; }
        }

        public Image DisplayIcon
        {
            get { return m_DisplayIcon; }
        }

        public ElementType CustomPropertyType
        {
            get { return customPropertyType; }
        }

        #endregion Properties
    }

    /// <summary>
    /// This class is used to handle CVisualElem instance for testing purposes
    /// </summary>
    public abstract class CVisualElemManager
    {
        /// <summary>
        /// Returns a instance of a CVisual element with default values
        /// </summary>
        /// <param name="elementType"></param>
        /// <returns></returns>
        public static CVisualElem GetVisualElement(ElementType elementType)
        {
            ElementDescriptor element = new ElementDescriptor(elementType);
            Image icon = null;
            string name = elementType.ToString();

            try
            {
                // Either call may throw for an element type without a shape; the type name and a
                // default icon are kept then.
                icon = ShapeTypeUtil.Load24(element);
                name = ShapeTypeUtil.LocalizeName(element);
            }
            catch { }
            // A 16x16 image is the fallback even though a 24-pixel icon is loaded normally.
            if (icon == null)
                icon = Resources.UI.Controls.Images.PNG_16x16;

            return new CVisualElem(name, icon, elementType);
        }
    }
}
