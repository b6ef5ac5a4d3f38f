using Prirenor.Injection.Attributes;

namespace PrireNor.Defs.Validations.Integrity
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CIntegrityServiceValidator : IIntegrityServiceValidator
    {
        #region Methods

        /// <summary>
        /// Determines whether [is valid DB build version] [the specified error message].
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// 	<c>true</c> if [is valid DB build version] [the specified error message]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsValidDBBuildVersion(out string errorMessage)
        {
            // Delegates to CDatabaseVersions, which fills errorMessage when the version is not
            // supported.
            return CDatabaseVersions.IsDbVersionSupported(out errorMessage);
        }

        /// <summary>
        /// Validates the DB build version.
        /// </summary>
        /// <returns>if not throws  CDatabaseVersionException.</returns>
        public void ValidateDBBuildVersion()
        {
            string errorMessage;
            if (!IsValidDBBuildVersion(out errorMessage))
            {
                // Thrown with error number e435 and the message from the version check.
                throw new CDatabaseVersionException(
                    BaseApplicationException.ENumberError.e435,
                    errorMessage);
            }
        }
        #endregion
    }
}
