/*
 * Builds an ApplicationRelational row from a typed Application. The application's and its entity's
 * numeric ids are resolved through IRelationGuidId. The row is stamped with the current local
 * time, fixed organization and allocation defaults, and the custom column GUID that the caller
 * looked up.
 */
using System;
using Prirenor.Metadata.ProcessEngine.Applications;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories.Entities.Relational;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories.Mappers
{
   internal class ApplicationsMapper
   {
      /// <summary>
      /// Same values, 1 and 7, that ApplicationRelational.MapFromCatalog assigns, so both mapping
      /// paths write equal defaults.
      /// </summary>
      private const int DEFAULT_ID_ORG = 1;
      private const int DEFAULT_ID_ALLOC_PRINCIPLE = 7;

      /// <summary>
      /// IdApplication reads Id.Value, so the Application must carry an Id. Deleted is not set and
      /// keeps its default of false.
      /// </summary>
      public ApplicationRelational BuildDataRelational(Application applicationCatalog, IRelationGuidId relationGuidId, Guid? customColumn)
      {
         var relationalApplication = new ApplicationRelational
         {
            AppName = applicationCatalog.CatalogName,
            AppDisplayName = applicationCatalog.DisplayName,
            AppDescription = applicationCatalog.Description,
            GuidApplication = GetGuidApplication(applicationCatalog),
            DplyApplication = GetDplyApplication(applicationCatalog),
            IdEntityPV = relationGuidId.GetId(applicationCatalog.Entity, TableType.Entity),
            IdApplication = relationGuidId.GetId(applicationCatalog.Id.Value, TableType.Application),
            AppCreationDate = DateTime.Now,
            IdOrg = DEFAULT_ID_ORG,
            IdAllocPrinciple = DEFAULT_ID_ALLOC_PRINCIPLE,
            GuidCustomizedResult = customColumn,
            IsSystem = applicationCatalog.IsSystem,
         };

         return relationalApplication;
      }

      /// <summary>
      /// A null Id yields Guid.Empty.
      /// </summary>
      private Guid GetGuidApplication(Application applicationCatalog)
      {
         Guid resultGuid = new Guid();

         if (applicationCatalog.Id.HasValue)
         {
            resultGuid = applicationCatalog.Id.Value;
         }

         return resultGuid;
      }

      /// <summary>
      /// A null MetadataState yields 0.
      /// </summary>
      private short GetDplyApplication(Application applicationCatalog)
      {
         short dply = 0;

         if (applicationCatalog.MetadataState.HasValue)
         {
            dply = applicationCatalog.MetadataState.Value;
         }

         return dply;
      }
   }
}
