/*
 * Serializable attribute action that adds nothing to AttributeAction beyond a parameterless
 * constructor.
 */
using System;
namespace PrireNor.PAL.historylog
{
	[Serializable]
    	public class PropertyAction : AttributeAction
    	{
    		public PropertyAction()
    		{
    		}
    	}
    }
