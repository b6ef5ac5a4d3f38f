/*
 * Returns the interop manager for a mode; this base version ignores the mode and always builds a
 * new XPDL22InteropManager.
 */
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL;

namespace PrireNor.PM.Persistence.Interop
{
	public class InteropFactory
	{
		public virtual IInteropManager CreateInterop(InteropMode interopMode)
        {
			InteropMode i = interopMode;
			return new XPDL22InteropManager();
        }
    }
}
