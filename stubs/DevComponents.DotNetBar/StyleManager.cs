// Stand-in for DotNetBar's StyleManager component (DevComponents DotNetBar is not served by any
// registry): it holds the global style and colour tint the modeler picks; the stand-in controls
// draw plainly whatever is chosen.
using System.ComponentModel;
using System.Drawing;

namespace DevComponents.DotNetBar
{
    public enum eStyle { Office2007Blue, Office2007Silver, Office2007Black, Office2007VistaGlass, Office2010Silver, Office2010Blue, Office2010Black, Windows7Blue, VisualStudio2010Blue, Metro }

    public class StyleManager : Component
    {
        public StyleManager()
        {
        }

        public StyleManager(IContainer container)
        {
            if (container != null) container.Add(this);
        }

        public eStyle ManagerStyle { get; set; }

        public Color ManagerColorTint { get; set; }
    }
}
