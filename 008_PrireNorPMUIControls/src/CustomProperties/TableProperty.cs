using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.Resources.UI.Controls;

namespace PrireNor.PM.UI.Controls.CustomProperties
{
	/// <summary>
	/// Class Custom Property Grid
	/// </summary>
    public partial class TableProperty : System.Windows.Forms.UserControl
    {
        
    }
}
