using System;
using Prirenor.Catalog.Exceptions;

namespace Prirenor.Catalog.Interfaces.ValidatorServices
{
    /// <summary>
    /// Validator interface
    /// </summary>
    public interface IValidator
    {
        /// <summary>
        /// Validates  given object
        /// </summary>
        /// <param name="content">The object to validate</param>
        /// <param name="type">The object type to validate </param>
        /// <returns>Validation result</returns>        
        bool IsValid(string content, Objects type, out string message);
    }

    /// <summary>
    /// ValidatorServices interface
    /// </summary>
    public interface IValidatorServices
    {
        /// <summary>
        /// Validate given object
        /// </summary>
        /// <param name="content">Content of the object. Eg.: for a process object, it contains the process content</param>
        /// <param name="type">Type of the object. Eg.: Process</param>
        /// <returns>Checks if a content can be deserialized for a object type</returns>
        bool IsValid(string content, Objects type, out string message);

        /// <summary>
        /// Registers a validator for a type
        /// </summary>
        /// <param name="type">Type related to the related validator</param>
        /// <param name="validator">Validator</param>
        void Register(Objects type, IValidator validator);

        /// <summary>
        /// Gets the validator according the type of the object
        /// </summary>
        /// <param name="type">Object type</param>
        /// <returns>Validator</returns>
        IValidator GetValidator(Objects type);
    }
}
