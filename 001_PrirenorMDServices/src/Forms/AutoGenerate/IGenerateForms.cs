using System;

namespace Prirenor.MD.Services.Forms.AutoGenerate
{
    /// <summary>
    /// API already defined for old UI application
    /// </summary>
    public interface IGenerateForms
    {
        /// <summary>
        /// Provides the json to generate forms, using the entity passed as parameter.
        /// </summary>
        /// <param name="guidentity">The identifier of the entity that will be used to generate the forms.</param>
        /// <param name="editable">Specifies if the form will be editable(edit) or not(new).</param>
        /// <returns>Returns the json as a string, here there are all the elements needed to generating a form, attributes, tabs, etc</returns>

        string Generate(Guid guidentity, bool editable = false, string optionForm = "edit", EAuthenticationType authenticationType = EAuthenticationType.None);
    }

    /// <summary>
    /// Tells which kind of form is being generated.
    /// </summary>
    internal enum EGenerateFormType
    {
        /// <summary>
        /// A form for an ordinary entity.
        /// </summary>
        Entity,
        /// <summary>
        /// A user administration form.
        /// </summary>
        AdminUser,
        /// <summary>
        /// A user preferences form.
        /// </summary>
        UserPreferences
    }
}
