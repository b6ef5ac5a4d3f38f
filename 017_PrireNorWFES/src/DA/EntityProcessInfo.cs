/*
 * Holds one entity-to-workflow-class binding row; the attribute id may be null.
 */
namespace PrireNor.WFES.DA
{
	internal class EntityProcessInfo
	{
		public int IdEntity;

		public int? IdAttribute;

        public int IdWfClass;

        public int IdEntityPV;
	}
}
