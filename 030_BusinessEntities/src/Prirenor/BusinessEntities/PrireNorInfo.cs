using System.Data.Linq;
using System.Data.Linq.Mapping;
using Prirenor.BusinessEntities.Processes;

namespace Prirenor.BusinessEntities
{
	#region BIZAGIINFO

	/// <summary>
	/// Maps one row of BIZAGIINFO; the key column BAInfo holds a name of PrireNorInfoKey, so Info
	/// and Key are two views of the same value.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name = "BIZAGIINFO")]
	public class PrireNorInfo
	{

		#region Declarations

		private string _info;

		private string _value;

		private PrireNorInfoKey _key;

		#endregion

		/// <summary>
		/// New rows start as the Build entry, with both fields set so they agree before any setter
		/// runs.
		/// </summary>
		public PrireNorInfo()
		{
			_info = "Build";
			_key = PrireNorInfoKey.Build;
		}

		#region Properties

		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "BAInfo", IsPrimaryKey = true, CanBeNull = false)]
		public string Info
		{
			get
			{
				return this._info;
			}
			// Parsing runs before the assignment, so a name unknown to PrireNorInfoKey throws and
			// leaves both fields unchanged; a null value throws as well.
			set
			{
				this._key = (PrireNorInfoKey)System.Enum.Parse(typeof(PrireNorInfoKey), value);
				this._info = value;
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Name = "BAValue")]
		public string Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		public PrireNorInfoKey Key
		{
			get
			{
				return this._key;
			}
			// Writes the enum name back to Info so the key column always matches Key.
			set
			{
				this._key = value;
				this._info = value.ToString();
			}
		}

		#endregion

	}

	#endregion
}
