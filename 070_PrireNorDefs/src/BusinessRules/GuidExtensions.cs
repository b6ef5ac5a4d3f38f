namespace PrireNor.Defs.BusinessRules
{
    using System;

    /// <summary>
    /// Guid extensions class
    /// </summary>
    public static class GuidExtensions
    {
        /// <summary>
        /// Determines whether the guid is null or empty.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns>bool</returns>
        public static Boolean IsNullOrEmpty(this Guid? guid)
        {
            // Null and Guid.Empty both count as empty, so a null value returns true and no
            // exception is thrown.
            if (guid != null)
            {
                if (guid == Guid.Empty)
                    return true;

                return false;
            }

            return true;            
        }

        /// <summary>
        /// Determines whether the guid is null or empty.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns>bool</returns>
        public static Boolean IsNullOrEmpty(this Guid guid)
        {            
            // A non-nullable Guid can only be empty when it equals Guid.Empty.
            return guid == System.Guid.Empty;
        }
    }
}
