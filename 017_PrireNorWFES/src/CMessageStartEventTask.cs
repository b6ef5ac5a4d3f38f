/*
 * A start task variant that adds no behaviour of its own.
 */
using PrireNor.Log;
using PrireNor.Defs;

namespace PrireNor.WFES
{
	public class CMessageStartEventTask : CStartTask
	{
		#region Constructors | Constructores

        public CMessageStartEventTask()
            : base() { }

		#endregion

	}
}
