using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs
{
    /// <summary>
    /// Class for the value object for the union between business entity and lob
    /// </summary>
    public class CBAUserGroupConditionDepIdUserPropertyVO : IValueObject
    {
        /// <summary>
        /// Holds the loaded record wrapper; a null wrapper here makes Serialize throw when it reads
        /// SystemEntity.Id.
        /// </summary>
        private ISystemEntity _systemEntity;
        /// <summary>
        /// Gets or sets the value of SystemEntity
        /// </summary>
        public ISystemEntity SystemEntity
        {
            get { return _systemEntity; }
            set { _systemEntity = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="systemEntity">System entity</param>
        public CBAUserGroupConditionDepIdUserPropertyVO(ISystemEntity systemEntity)
        {
            // The wrapper is stored as given with no null check, so Serialize depends on the
            // caller passing a loaded entity.
            _systemEntity = systemEntity;
        }
    }
}
