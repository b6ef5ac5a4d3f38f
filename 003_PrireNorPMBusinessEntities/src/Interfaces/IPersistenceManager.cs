/*
 * Extends whole-model persistence with per-item operations. Comments, diagrams and their lock
 * info, extended attributes and their ordering, resources, categories, user info and several
 * settings groups can each be loaded or persisted on their own, and diagrams and attributes can be
 * removed by Guid. Every member takes the model as its first argument, so one manager instance can
 * serve different models.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.User;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface IPersistenceManager<TDiagramModel, TElementType> : IModelPersistenceManager<TDiagramModel, TElementType>
        where TDiagramModel : IDiagramModel where TElementType : IComparable
    {
        /// <summary>
        /// The model-only overload returns nothing, while the per-user overload returns a
        /// CommentCollection. PersistComments has the same split.
        /// </summary>
        void LoadComments(TDiagramModel model);
        CommentCollection LoadComments(TDiagramModel model, string userName);
        /// <summary>
        /// A diagram can be loaded by Guid or by file name. LoadDiagramLockInfo and RemoveDiagram
        /// address it by Guid only.
        /// </summary>
        Collaboration LoadDiagram(TDiagramModel model, Guid diagramId);
        Collaboration LoadDiagram(TDiagramModel model, string diagramFileName);
        LockInfo LoadDiagramLockInfo(TDiagramModel model, Guid diagramId);
        ExtendedAttribute<TElementType> LoadExtendedAttribute(TDiagramModel model, Guid extendedAttributeId);
        /// <summary>
        /// Ordering is loaded for one element-type item at a time, not for the model as a whole.
        /// </summary>
        ExtendedAttributeOrder<TElementType> LoadExtendedAttributeOrder(TDiagramModel model, AttributeElementTypeItem<TElementType> elementTypeItem);
        ExtendedAttributeCollection<TElementType> LoadExtendedAttributes(TDiagramModel model);
        List<Resource> LoadResources(TDiagramModel model);
        List<Category> LoadCategories(TDiagramModel model);
        UserInfo LoadUserInfo(TDiagramModel model, string userName);
        void PersistComments(TDiagramModel model);
        void PersistComments(TDiagramModel model, string userName);
        /// <summary>
        /// PersistCurtomArtifactType must be called and implemented under exactly this spelling.
        /// </summary>
        void PersistCurtomArtifactType(TDiagramModel model, CustomArtifactType customArtifactType);
        void PersistDiagram(TDiagramModel model, Collaboration diagram);
        void PersistDiagramLockInfo(TDiagramModel model, Collaboration diagram);
        void PersistDocumentationSettings(TDiagramModel model);
        void PersistExtendedAttribute(TDiagramModel model, ExtendedAttribute<TElementType> attribute);
        void PersistExtendedAttributeOrder(TDiagramModel model, ExtendedAttributeOrder<TElementType> extendedAttributeOrder);
        void PersistExtendedAttributes(TDiagramModel model);
        void PersistPerformers(TDiagramModel model);
        void PersistCategories(TDiagramModel model);
        void PersistPrintingPreferences(TDiagramModel model);
        void PersistUserInfo(TDiagramModel model);
        void PersistUserPreferences(TDiagramModel model);
        void PersistModelInfo(TDiagramModel model);
        void RemoveDiagram(TDiagramModel model, Guid diagramId);
        void RemoveExtendedAttribute(TDiagramModel model, Guid attributeId);
    }
}
