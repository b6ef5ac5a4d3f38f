/*
 * Extends the id/value pair with a metadata data type. The constructor runs the base parameterless
 * constructor, then sets Id and Value through the inherited properties.
 */
using System;
using PrireNor.Defs;

namespace PrireNor.ContentManager {
	public class CECMIdNameTypeTO : CECMIdValueTO {
    	private Defs.CECMMetadataType.ECMMetadataType _Type;

		public CECMIdNameTypeTO(String Id, String Value, Defs.CECMMetadataType.ECMMetadataType ECMType) {
			this.Id = Id;
			this.Value = Value;
			_Type = ECMType;

		}
    	public Defs.CECMMetadataType.ECMMetadataType DataType {
    	  get {
    	    return _Type;
    	  }
    	  set {
    	    _Type = value;
    	  }
    	}
    }
}
