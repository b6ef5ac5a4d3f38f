/*
 * Holds a mapping function's id and name. MapDataBuilder parses Name as a FunctionOperation member
 * and matches Id against MapFunctionField.Id.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping
{
	/// <summary>
	/// Functions class
	/// </summary>
	public class Functions
	{
		private int _id;
		private string _name;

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

		public string Name 
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}


		public Functions(int id, string name)
		{
			this.Id = id;
			this.Name = name;
		}
	}
}
