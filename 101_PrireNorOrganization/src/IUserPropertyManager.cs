using System;
using System.Collections.Generic;
using Prirenor.Metadata.Entities.UserProperties;
using Prirenor.DA.Defs;
using PrireNor.EntityManager;

namespace PrireNor.Organization
{
    /// <summary>
    /// Area has the value 0 and each following member counts up by one, so reordering or inserting
    /// members changes the values of those after it.
    /// </summary>
    internal enum UserPropertyTypes
    {
        /// <summary>
        /// Area is the first member and is pinned to 0.
        /// </summary>
        Area = 0,
        Role,
        Skill,
        Position,
        Organization,
        UserGroup,
        Location,
    }

    /// <summary>
    /// interface defintion for user property manager.
    /// <remarks>
    /// User property implements the manager interface for remove, creation and others  
    /// intents related with the maintenance and operation with user properties.  
    /// </remarks>
    /// </summary>
    public interface IUserPropertyManager
    {
        /// <summary>
        /// Removes the user property fact.
        /// </summary>
        /// <param name="guidFact">The unique identifier fact.</param>
        /// <returns></returns>
        bool RemoveUserPropertyFact(Guid guidFact);

        /// <summary>
        /// Creates the user property fact.
        /// </summary>
        /// <param name="userProperty">The user property.</param>
        /// <param name="guidRelatedEntity">The unique identifier related entity.</param>
        /// <returns></returns>
        CFactMD CreateUserPropertyFact(UserProperty userProperty, Guid guidRelatedEntity);

        /// <summary>
        /// Checks the name of the user property.
        /// </summary>
        /// <param name="userProperty">The user property.</param>
        /// <param name="guidRelatedEntity">The unique identifier related entity.</param>
        /// <returns></returns>
        string CheckUserPropertyName(UserProperty userProperty, Guid guidRelatedEntity);

        /// <summary>
        /// Creates the user property attribute.
        /// </summary>
        /// <param name="userPropertyName">Name of the user property.</param>
        /// <param name="guidRelatedEntity">The unique identifier related entity.</param>
        /// <returns></returns>
        CAttributeMD CreateUserPropertyAttribute(string userPropertyName, Guid guidRelatedEntity);

        /// <summary>
        /// Creates the user property simple datatype.
        /// </summary>
        /// <param name="userProperty">The user property.</param>
        /// <param name="simpleDataInfo">The simple data information.</param>
        /// <returns></returns>
        CAttributeMD CreateUserPropertySimpleDatatype(UserProperty userProperty,
            KeyValuePair<EDataType, int> simpleDataInfo);

        /// <summary>
        /// Removes the user property attribute.
        /// </summary>
        /// <param name="guidAttribute">The unique identifier attribute.</param>
        /// <returns></returns>
        bool RemoveUserPropertyAttribute(Guid guidAttribute);

        /// <summary>
        /// Gets the user property.
        /// </summary>
        /// <param name="guidUserProperty">The unique identifier user property.</param>
        /// <returns><see cref="CUserProperty"/></returns>
        CUserProperty GetUserProperty(Guid? guidUserProperty);
    }
}
