/*
 * Pairs a source field with a destination field. MapDataBuilder turns each Mapping into one Link,
 * resolving FromField against the source side and ToField against the destination side or the
 * function list.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping
{
	/// <summary>
	/// XMLMapping.
	/// </summary>
	public class Mapping
	{
		private IMapField _fromField;
		private IMapField _toField;

		public IMapField FromField
		{
			get
			{
				return _fromField;
			}
			set
			{
				_fromField = value;
			}
		}

		public IMapField ToField
		{
			get
			{
				return _toField;
			}
			set
			{
				_toField = value;
			}
		}

		public Mapping(IMapField fromField, IMapField toField)
		{
			FromField =  fromField;
			ToField = toField;
		}
	}
}
