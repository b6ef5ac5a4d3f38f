/*
 * Maps record identifiers between integer and Guid forms for applications, workflow classes,
 * workflows, entities and scope definitions, with the two directions as overloads.
 */
using System;


namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers.Resolvers
{
    public interface IERResolver
    {
        Guid GetApplicationId(int id);
        /// <summary>
        /// The Guid? overloads take a nullable Guid, so callers may pass null.
        /// </summary>
        int GetApplicationId(Guid? id);
        Guid GetWorkflowClassId(int id);
        int GetWorkflowClassId(Guid? id);

        Guid GetWorkflowId(int id);
        int GetWorkflowId(Guid? id);
        Guid GetEntityId(int id);
        int GetEntityId(Guid? id);

        int GetApplicationEntity(int idApp);

        /// <summary>
        /// Definitions resolve in one direction only, from integer to Guid.
        /// </summary>
        Guid GetDefinitionId(int idDefinition);

        int GetScopeDefinitionId(Guid idScopeDef);
        Guid GetScopeDefinitionId(int idScopeDef);
    }
}
