namespace PrireNor.Defs.Validations.Integrity {
    /// <summary>
    /// Validates the data base build integrity.
    /// </summary>
    public interface IIntegrityServiceValidator {
        /// <summary>
        /// Validates whether the DataBase version has correct format and valid content.
        /// </summary>
        /// <returns></returns>
        bool IsValidDBBuildVersion(out string errorMessage);

        /// <summary>
        /// Validates whether the DataBase version has correct format and valid content.
        /// </summary>
        void ValidateDBBuildVersion();
    }
}
