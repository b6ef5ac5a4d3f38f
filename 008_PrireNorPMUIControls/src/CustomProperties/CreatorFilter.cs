/*
 * Hides the horizontal scrollbar inside Infragistics formatted link elements. After their children
 * are built, it finds the scrollable area descendant and uses reflection to set that element's
 * non-public HorizScrollbarVisible property to false.
 */
using Infragistics.Win;
using Infragistics.Win.FormattedLinkLabel;
using System.Reflection;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
    public class CreatorFilter : IUIElementCreationFilter
    {

        #region IUIElementCreationFilter Members

        public void AfterCreateChildElements(Infragistics.Win.UIElement parent)
        {
            if (parent is FormattedLinkEmbeddableUIElement)
            {
                ScrollableAreaUIElement aux = parent.GetDescendant(typeof(ScrollableAreaUIElement)) as ScrollableAreaUIElement;
                if (aux != null)
                {
                    //Get the Property
                    PropertyInfo pi = typeof(ScrollableAreaUIElement).GetProperty("HorizScrollbarVisible",
                        BindingFlags.NonPublic | BindingFlags.Instance);

                    // If no such non-public instance property exists, pi is null and the element
                    // is left as it was.
                    if (pi != null)
                    {
                        //Set the Property
                        pi.SetValue(aux, false, null);
                    }
                }
            }
        }

        public bool BeforeCreateChildElements(Infragistics.Win.UIElement parent)
        {
            // Returning false lets the default child creation run, so AfterCreateChildElements
            // still receives the standard children.
            return false;
        }

        #endregion
    }
}
