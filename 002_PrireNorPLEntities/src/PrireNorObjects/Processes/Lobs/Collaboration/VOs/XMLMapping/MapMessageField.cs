/*
 * IMapField that names a message property. MapDataBuilder matches PropertyName only against the
 * direct children of the message table's root, so nested names are not found. MapDataBuilder does
 * not read Prefix or PvName.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping
{
	/// <summary>
	/// MapMessageField.
	/// </summary>
	public class MapMessageField : IMapField
	{
		private string _prefix;
		private string _propertyName;
		private string _pvName;

        public string Prefix 
		{ 
			get
			{
				return _prefix;
			}
			set
			{
				_prefix = value;
			}
		}

		public string PropertyName 
		{ 
			get
			{
				return _propertyName;
			}
			set
			{
				_propertyName = value;
			}
		}

		public string PvName 
		{ 
			get
			{
				return _pvName;
			}
			set
			{
				_pvName = value;
			}
		}

		public MapMessageField(string prefix, string propertyName, string pvName)
		{
			Prefix = prefix;
			PropertyName = propertyName;
			PvName =  pvName;
		}

	}
}
