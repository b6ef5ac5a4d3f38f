/*
 * Int-backed metadata type codes, used for example by the obsolete IResourceCatalog lookups and
 * DataTable localization methods. Every member has an explicit, non-consecutive value, so the
 * numbers matter and the declaration order does not.
 */
namespace PrireNor.Defs
{
	/// <summary> Recibe el tipo de metadato
	/// </summary>
	/// 
	public enum eMetadataType : int
	{
		PHASE					= 6,
		TASK					= 8,
		TRANSITION				= 10,
		APPLICATION			= 42,
		AREA					= 43,
		ATTRIB					= 44,
		CATEGORY				= 48,
		ENTITY					= 50,
		FACT					= 51,
		FORM					= 52,
		FUNCTIONALAREA			= 53,
		LOCATION				= 58,
		ORGPOSITION				= 61,
		QUERYFORM				= 62,
		RENDER					= 63,
		RENDERGROUP				= 65,
		RENDERTAB				= 66,
		ROLE					= 67,
		SKILL					= 69,
		WFCLASS					= 70,
		USERPROPERTY			= 153,
		CUSTOMIZEDRESULTCOLUMN	= 164,
		CASEPATH				= 205,
		BAUSERGROUP				= 207,
		DWMEASURE				= 275,
		DWEVALUATIONTYPE		= 276,
		DWREPORT				= 277,
		DWMEASUREQUALIFIER		= 278,
		BASCOPEITEMDEF			= 280,
		BADEFINITION			= 288,		
		DWKPI					= 294,				
		DWKPICONTEXT			= 295,		
		BAPOLICY				= 296,
		DWUSERSEMAPHORE			= 329,
		DWDIMENSION				= 355,		
		BAVCONTEXT				= 365,
        BAPOLICYITEM            = 368,
		/// <summary>
		/// Declared after larger values; this has no effect because each value is assigned
		/// explicitly.
		/// </summary>
		RENDERVALIDATION		= 151,
        RENDEREX                = 64
	}
}
