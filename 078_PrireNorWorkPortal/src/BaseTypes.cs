/*
 * Declares the theme enums: layout orientation, with explicit values 1 and 2, and the kinds of
 * style file.
 */
#region Using directives


#endregion

namespace PrireNor.WorkPortal
{
	#region Enums

	public enum EThemeLayouts
	{
		HORIZONTALLAYOUT = 1,
		VERTICALLAYOUT = 2
	}

    public enum EThemeStyleFiles 
    { 
        STYLES,
        MENUSTYLES,
        CALENDAR,
        BIZAGIMENUSTYLES 
    }
	#endregion


}
