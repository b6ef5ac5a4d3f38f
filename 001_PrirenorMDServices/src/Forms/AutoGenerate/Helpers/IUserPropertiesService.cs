using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.BusinessEntities.Organization;
using Prirenor.UtilCommon.JSON;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Helpers
{
    /// <summary>
    /// A service to get user attribute, it will return especific infomation for element in New and Edit forms
    /// </summary>
    internal interface IUserPropertiesService
    {
        /// <summary>
        /// returns attributes correspond to basic Tab
        /// </summary>
        IEnumerable<UserAttributes> GetAttributesBasicTab();

        /// <summary>
        /// returns attribute correspond to orgnanization element 
        /// </summary>
        UserAttributes GetAttributeOrganization();

        /// <summary>
        /// returns attribute correspond to configuration tab
        /// </summary>
        IEnumerable<UserAttributes> GetAttributesConfigurationTab();

        /// <summary>
        /// returns attribute correspond to Additional Infomation Tab
        /// </summary>
        IEnumerable<UserAttributes> GetAttributesAdditionalInfoTab();

        /// <summary>
        /// returns attribute correspond to Location element
        /// </summary>
        UserAttributes GetAttributeLocation();

        /// <summary>
        /// Returns the attributes list for a bizgai or Windows authentication dropdown list, with the default options.
        /// </summary>
        IEnumerable<Prirenor.MD.BusinessEntities.Entities.Attribute> GetAttributeUserAuthentication();

        /// <summary>
        /// returns attribute correspond to Position element
        /// </summary>
        Tuple<IEnumerable<Organization>, int, int, Guid, string> GetAttributePosition();

        /// <summary>
        /// returns attribute correspond to Additional Infomation Tab 
        /// </summary>
        IEnumerable<UserAttributes> GetFactsAttributeAdittionalInformation();

        /// <summary>
        /// Return attribute correspond to User preferences
        /// </summary>
        IEnumerable<UserAttributes> GetAttributesUserPreferences();
        /// <summary>
        /// Returns the attributes for the additional information tab of the user preferences form.
        /// </summary>
        IEnumerable<UserAttributes> GetAttributesUserPreferencesAdditionalInfoTab();

        /// <summary>
        /// returns attribute correspond to User preferences
        /// </summary>
        IEnumerable<UserAttributes> GetFactsAttributeUserPreferences();

        /// <summary>
        /// Returns the wrapped metadata Attributes.OrganizationalPosition
        /// </summary>
        Prirenor.BusinessEntities.Entities.Entity GetOrganizationPositions();

        /// <summary>
        /// Builds the JSON for required actions. Each xpath selects a condition or command inside
        /// the entity given by its id string.
        /// </summary>
        JSONObject GetActionsRequired(string guidEntity, string xpathCondition, string xpathCommand);
        /// <summary>
        /// Builds the JSON for validations. The xpath arguments name the condition and the element
        /// to validate.
        /// </summary>
        JSONObject GetValidations(string guidEntity, string xpathCondition, string xpathValidateElement);
        /// <summary>
        /// Builds the JSON for email actions. The flag selects the Prirenor authentication case.
        /// </summary>
        JSONObject GetActionsEmail(string guidEntity, bool isPrirenorAuthentication);
        /// <summary>
        /// Builds the JSON for organization actions. The argument object and container id are
        /// passed into the result.
        /// </summary>
        JSONObject GetActionsOrganizations(string guidEntity, string xpathCondition, string guidRelatedEntity, JSONObject argument, string guidcontainer);
        /// <summary>
        /// Builds the JSON for user domain actions, with a main command and an additional command
        /// xpath.
        /// </summary>
        JSONObject GetActionsUserDomain(string guidEntity, string xpathCondition, string xpathCommand, string xpathAditionlCommand);
        /// <summary>
        /// Builds the JSON that makes expired fields read-only under the given condition.
        /// </summary>
        JSONObject GetActionsReadOnlyExpired(string guidEntity, string xpathCondition);
        /// <summary>
        /// Builds the JSON for the password container, using the command xpath and the given
        /// domain.
        /// </summary>
        JSONObject GetActionsUserPasswordContainer(string guidEntity, string xpathCommand, string prirenorDomain);
        /// <summary>
        /// Builds the JSON for password actions on the entity.
        /// </summary>
        JSONObject GetActionsPassword(string guidEntity);
        /// <summary>
        /// Builds the JSON that enforces password rules on the entity.
        /// </summary>
        JSONObject GetEnforcePassword(string guidEntity);
        /// <summary>
        /// Maps each integer key to its list of integer and text pairs for localized user
        /// properties.
        /// </summary>
        Dictionary<int, List<Tuple<int, string>>> GetLocalizedUserProperties();
        /// <summary>
        /// Returns the authentication options as a Hashtable.
        /// </summary>
        Hashtable LoadAuthenticationOptions();
    }
}
