/*
 * Declares whole-model persistence for TDiagramModel with TElementType keys. The helper managers
 * for custom artifact types, extended attributes and users are supplied through settable
 * properties.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface IModelPersistenceManager<TDiagramModel, TElementType>
        where TDiagramModel : IDiagramModel
        where TElementType : IComparable
    {
        ApplicationType ApplicationType { get; set; }
        ICustomArtifactTypeManager CustomArtifactTypeManager { get; set; }
        IExtendedAttributePersistenceManager<TElementType> ExtendedAttributePersistenceManager { get; set; }
        IUserManager UserManager { get; set; }
        int SupportedPersistenceVersion { get; }

        void DeleteTempFiles(TDiagramModel model);
        /// <summary>
        /// Load both takes and returns TDiagramModel, and the signature allows these to be
        /// different instances. Callers should keep the returned value.
        /// </summary>
        TDiagramModel Load(TDiagramModel model);
        ModelInfo LoadModelInfo(TDiagramModel model);
        void Persist(TDiagramModel model);
        /// <summary>
        /// This overload takes an explicit version number. SupportedPersistenceVersion is get-only,
        /// so callers can compare against it but cannot change it.
        /// </summary>
        void Persist(TDiagramModel model, int persistenceVersion);
    }
}
