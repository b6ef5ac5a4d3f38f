/*
 * Declares the callbacks a main window receives when model data changes. Each On* member reports
 * an item with a FileEventType, and the Resolve* members ask the view to pick one of several
 * conflicting versions.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.User;
using System;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface IMainView
    {
        void OnModelInfoEvent(ModelInfo modelInfo, FileEventType fileEventType);
        void OnDiagramFileEvent(Collaboration diagram, FileEventType fileEventType);
        void OnDiagramLockChanged(Collaboration diagram);
        /// <summary>
        /// saveCopy is passed by ref, so the view can overwrite the caller's variable. If the view
        /// leaves it alone, the caller keeps the value it passed in.
        /// </summary>
        void OnDiagramFileDeleted(Collaboration diagram, ref bool saveCopy);
        void OnDiagramConflictedCopyCreated(Collaboration originalDiagram, Collaboration conflictedCopy);
        /// <summary>
        /// saveCopyValues is an out array, so every implementation must assign it before returning,
        /// even when it simply returns one diagram. The signature does not fix its length.
        /// </summary>
        Collaboration ResolveDiagramConflict(Collaboration[] diagrams, out bool[] saveCopyValues);
        void OnExtendedAttributeEvent(ExtendedAttribute<ElementType> extendedAttribute, FileEventType fileEventType);
        ExtendedAttribute<ElementType> ResolveExtendedAttributeConflict(ExtendedAttribute<ElementType>[] extendedAttributes, out bool[] saveCopyValues);
        void OnExtendedAttributeOrderEvent(ExtendedAttributeOrder<ElementType> extendedAttributeOrder, FileEventType fileEventType);
        void OnParticipantsEvent(ElementCollection<Resource> performers, FileEventType fileEventType);
        void OnCustomArtifactTypeEvent(CustomArtifactType customArtifactType, FileEventType fileEventType);
        /// <summary>
        /// Takes only a user name, not a FileEventType like the other On* callbacks.
        /// </summary>
        void OnUserCommentsEvent(string userName);
        void OnCategoriesEvent(List<Category> categories, FileEventType fileEventType);
        /// <summary>
        /// Returns a yes/no answer for one diagram Guid, which lets the view refuse a newer
        /// version.
        /// </summary>
        bool CanLoadNewDiagramVersion(Guid diagramId);
    }
}
