using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs.SystemEntities
{
    /// <summary>
    /// Class for implement an SystemEntity
    /// </summary>
    public class AreaItem : ISystemEntity
    {
        /// <summary>
        /// The wrapped area record; the Id property reads and writes straight through to it.
        /// </summary>
        private Area _area;
        /// <summary>
        /// Gets or sets the value of Area
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Area Area
        {
            get { return _area; }
            set { _area = value; }
        }

        /// <summary>
        /// Gets or sets the value of Id
        /// </summary>
        public int Id
        {
            // Id is the area's idArea, so setting it changes the wrapped record itself, and a null
            // area throws here.
            get { return _area.idArea; }
            set { _area.idArea = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="area">area</param>
        public AreaItem(Area area)
        {
            _area = area;
        }
    }
}
