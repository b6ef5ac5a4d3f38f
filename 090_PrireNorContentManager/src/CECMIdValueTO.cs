/*
 * Plain mutable holder for a string id and value. The parameterless constructor leaves both null,
 * and the properties store whatever is assigned without checks.
 */
using System;
using PrireNor.Defs;

namespace PrireNor.ContentManager {
	public class CECMIdValueTO {

		private String _Id;
    	private String _Value;

		public CECMIdValueTO(String Id, String Value) {
			this._Id = Id;
			this._Value = Value;
		}

		public CECMIdValueTO()
		{
		}
    	public String Id {
    	  get {
    	    return _Id;
    	  }
    	  set {
    	    _Id = value;
    	  }
    	}
    	public String Value {
    	  get {
    	    return _Value;
    	  }
    	  set {
    	    _Value = value;
    	  }
    	}

    }
}
