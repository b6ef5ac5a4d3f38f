/*
 * Routes the collaboration manager's notifications and conflict questions to the main view through
 * two OnMainViewThread overloads. Each Invoke method wraps its view call in a lambda; the helper
 * drops it when no main view is set, sends it through _synchonizeMainView when InvokeRequired
 * holds, and otherwise runs it in place. Methods with ref arguments copy them into locals around
 * the call, because a lambda cannot capture a ref parameter.
 */
using System;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.BusinessLogic.CollaborationMode
{
    /// <summary>
    /// The calls of the collaboration manager into the main view. Watcher events arrive on other threads, so
    /// each call is marshalled to the view's thread when the view asks for it (as InvokeOnCommandExecuted does).
    /// </summary>
    partial class CollaborationManager
    {
        /// <summary>
        /// Read from the element manager on every use, so a view attached or detached later is seen
        /// by the next call.
        /// </summary>
        private IMainView MainView
        {
            get { return _elementManager.MainView; }
        }

        /// <summary>
        /// With no main view the call is dropped without notice; otherwise it goes through
        /// _synchonizeMainView.Invoke or runs directly on the current thread, as InvokeRequired
        /// decides.
        /// </summary>
        private void OnMainViewThread(Action call)
        {
            if (MainView == null) return;
            if (InvokeRequired)
            {
                _synchonizeMainView.Invoke(call, null);
            }
            else
            {
                call();
            }
        }

        /// <summary>
        /// Same routing as the void overload, but returns the view's answer; with no main view it
        /// returns default(T), e.g. false from InvokeCanLoadNewDiagramVersion and null from the
        /// conflict resolvers.
        /// </summary>
        private T OnMainViewThread<T>(Func<T> call)
        {
            if (MainView == null) return default(T);
            if (InvokeRequired)
            {
                // Invoke hands the delegate's result back as object, so it is cast to T here.
                return (T)_synchonizeMainView.Invoke(call, null);
            }
            return call();
        }

        private void InvokeOnModelInfoEvent(ModelInfo modelInfo, FileEventType fileEventType)
        {
            OnMainViewThread(() => MainView.OnModelInfoEvent(modelInfo, fileEventType));
        }

        private void InvokeOnDiagramFileEvent(Collaboration diagram, FileEventType fileEventType)
        {
            OnMainViewThread(() => MainView.OnDiagramFileEvent(diagram, fileEventType));
        }

        private void InvokeOnDiagramLockChanged(Collaboration diagram)
        {
            OnMainViewThread(() => MainView.OnDiagramLockChanged(diagram));
        }

        /// <summary>
        /// saveCopy is copied into a local that the view may change, then copied back; with no main
        /// view the caller's value comes back unchanged.
        /// </summary>
        private void InvokeOnDiagramFileDeleted(Collaboration diagram, ref bool saveCopy)
        {
            bool copy = saveCopy;
            OnMainViewThread(() => MainView.OnDiagramFileDeleted(diagram, ref copy));
            saveCopy = copy;
        }

        private void InvokeOnDiagramConflictedCopyCreated(Collaboration originalDiagram, Collaboration conflictedCopy)
        {
            OnMainViewThread(() => MainView.OnDiagramConflictedCopyCreated(originalDiagram, conflictedCopy));
        }

        /// <summary>
        /// The view picks the diagram to keep; saveCopyValues tells, per diagram, whether to keep a copy.
        /// </summary>
        private Collaboration InvokeResolveDiagramConflict(Collaboration firstDiagram, Collaboration secondDiagram, ref bool[] saveCopyValues)
        {
            // The view's out argument is bound to a local copy; if the view sets it to null, or no
            // view is set, the caller keeps its array. E.g. passing {false, false} and getting
            // {true, false} replaces it, while a null answer leaves {false, false}.
            bool[] values = saveCopyValues;
            Collaboration result = OnMainViewThread(() => MainView.ResolveDiagramConflict(new[] { firstDiagram, secondDiagram }, out values));
            if (values != null) saveCopyValues = values;
            return result;
        }

        private bool InvokeCanLoadNewDiagramVersion(Guid diagramId)
        {
            return OnMainViewThread(() => MainView.CanLoadNewDiagramVersion(diagramId));
        }

        private void InvokeOnExtendedAttributeEvent(ExtendedAttribute<ElementType> extendedAttribute, FileEventType fileEventType)
        {
            OnMainViewThread(() => MainView.OnExtendedAttributeEvent(extendedAttribute, fileEventType));
        }

        /// <summary>
        /// Same pattern as InvokeResolveDiagramConflict, for two clashing extended attributes: a
        /// null answer from the view keeps the caller's saveCopyValues array.
        /// </summary>
        private ExtendedAttribute<ElementType> InvokeResolveExtendedAttributeConflict(ExtendedAttribute<ElementType> firstAttribute, ExtendedAttribute<ElementType> secondAttribute, ref bool[] saveCopyValues)
        {
            bool[] values = saveCopyValues;
            ExtendedAttribute<ElementType> result = OnMainViewThread(() => MainView.ResolveExtendedAttributeConflict(new[] { firstAttribute, secondAttribute }, out values));
            if (values != null) saveCopyValues = values;
            return result;
        }

        private void InvokeOnExtendedAttributeOrderEvent(ExtendedAttributeOrder<ElementType> extendedAttributeOrder, FileEventType fileEventType)
        {
            OnMainViewThread(() => MainView.OnExtendedAttributeOrderEvent(extendedAttributeOrder, fileEventType));
        }

        /// <summary>
        /// Resources is read inside the lambda, so the view gets the collection as it is when the
        /// call runs on its thread.
        /// </summary>
        private void InvokeOnParticipantsEvent(FileEventType fileEventType)
        {
            OnMainViewThread(() => MainView.OnParticipantsEvent(_elementManager.DiagramModel.Resources, fileEventType));
        }

        private void InvokeOnCustomArtifactTypeEvent(CustomArtifactType customArtifactType, FileEventType fileEventType)
        {
            OnMainViewThread(() => MainView.OnCustomArtifactTypeEvent(customArtifactType, fileEventType));
        }

        private void InvokeOnCommentsEvent(string diagramId)
        {
            OnMainViewThread(() => MainView.OnUserCommentsEvent(diagramId));
        }

        /// <summary>
        /// CommentCategories is likewise read inside the lambda, at the time the call runs.
        /// </summary>
        private void InvokeOnCategoriesEvent(FileEventType fileEventType)
        {
            OnMainViewThread(() => MainView.OnCategoriesEvent(_elementManager.DiagramModel.CommentCategories, fileEventType));
        }
    }
}
