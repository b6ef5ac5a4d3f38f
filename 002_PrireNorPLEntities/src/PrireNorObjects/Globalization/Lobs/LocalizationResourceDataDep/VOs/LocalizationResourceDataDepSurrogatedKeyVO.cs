namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceDataDep.VOs
{
    using System;
    using PrireNor.PL.Entities.Interfaces;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceDataDep.ManagerVO;

    /// <summary>
    /// Value Object Business Entity : LocalizationResourceDataDepSurrogatedKeyVO
    /// </summary>
    public class LocalizationResourceDataDepSurrogatedKeyVO : IValueObject
    {
        #region Builders

        /// <summary>
        /// Constructor
        /// </summary>
        public LocalizationResourceDataDepSurrogatedKeyVO() { }

        #endregion
    }
}
