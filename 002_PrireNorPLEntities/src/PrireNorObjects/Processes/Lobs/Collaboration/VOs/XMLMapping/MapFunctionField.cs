/*
 * IMapField that points at a function output. MapDataBuilder finds the function whose Id equals
 * Id, reads the integer before "RI" in Prefix as a 1-based output position, and renames that
 * output to OutFunction.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping
{
	/// <summary>
	/// MapFunctionField.
	/// </summary>
	public class MapFunctionField : IMapField
	{
		private string _prefix;
		private string _outFunction;
		private int _id;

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

		public string OutFunction 
		{ 
			get 
			{
				return _outFunction;
			}
			set 
			{
				_outFunction = value;
			}	
		}

		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		public MapFunctionField(string prefix, string outFunction, int id)
		{
			this.Prefix = prefix;
			this.OutFunction = outFunction;
			this.Id = id;
		}
	}
}
