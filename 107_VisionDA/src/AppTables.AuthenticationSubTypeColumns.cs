/*
 * Adds to the metadata group's AuthenticationSubTypeDbSchema a nested TableColumns class. Its five
 * readonly string fields each hold one column name of that table, exactly as written in the
 * literal, including its casing.
 */
using Vision.DA.AppTablesSchema;

namespace Vision.DA
{
	/// <summary>
	/// Contains all table schema classes.
	/// </summary>
	public partial class AppTables
	{
		public partial class MetadataDbSchema : ITableGroup
		{
			public partial class AuthenticationSubTypeDbSchema : AppTableWithSinglePk
			{
				public class TableColumns
				{
					public readonly string IdAuthenticationSubType = "idAuthenticationSubType";
					public readonly string AuthenticationSubtypeName = "authenticationSubtypeName";
					public readonly string IdAuthenticationtype = "idAuthenticationtype";
					public readonly string GuidAuthSubType = "guidAuthSubType";
					public readonly string DplyAuthSubType = "dplyAuthSubType";
				}
			}
		}
	}
}
