/*
 * Per-entity data rights; a default instance has every flag false, granting nothing.
 */
using System;

namespace PrireNor.Defs
{
    [Serializable]
	public struct EntityPermissions
	{
		public bool bCanViewData;
		public bool bCanCreateRecords;
		public bool bCanDeleteRecords;
		public bool bCanModifyRecords;
	}
}
