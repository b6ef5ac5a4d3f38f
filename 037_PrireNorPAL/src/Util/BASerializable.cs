using System.Collections;
using PrireNor.PAL.BeanUtils;

namespace PrireNor.PAL.Util
{
	/// <summary>
	/// This interface is implemented by serializable classes that need to read
	/// their state from a custom inputStream.
	/// </summary>
	public interface BASerializable {
	
		/// <summary>Reads an object's state from a custom input stream.</summary>
	    void deserialize(BAObjectInputStream ois, Hashtable serializeContext);

	}
}
