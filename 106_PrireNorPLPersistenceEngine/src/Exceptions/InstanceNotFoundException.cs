/*
 * Reports a missing record; both constructors build the message from the id and the table, e.g. id
 * 7 in Users gives "Record (7) not found in table [Users]".
 */
using System;

namespace PrireNor.PL.PersistenceEngine.Exceptions
{
	public class InstanceNotFoundException : PersistenceManagerException
	{
		public InstanceNotFoundException (string table, object id)
			: base(string.Format("Record ({0}) not found in table [{1}]", id, table))
		{
	}

		public InstanceNotFoundException (string table, object id, Exception innerException)
			: base(string.Format("Record ({0}) not found in table [{1}]", id, table), innerException)
		{
		}

	}
}
