/*
 * Reads and saves the ad hoc diagram of a process and keeps the process's tasks in step with it.
 * GetProcessDiagram loads the diagram and moves any Duration value into DurationInMinutes,
 * multiplied by 60. CreateOrUpdateDiagram takes that diagram, or a new one if none exists, and
 * diffs its saved elements against the incoming ones. It then replaces the elements and canvas,
 * and saves the diagram and updates tasks inside one engine change set. If the change set fails,
 * the diagram repository and the process's tasks are purged.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LiveProcessDiagramService : ILiveProcessDiagramService
    {
        private readonly ILiveProcessSingleChildrenRepository<AdhocDiagram> diagramRepository;
        private readonly ILiveProcessTaskService taskService;
        private readonly ILiveProcessEngineClient liveProcessEngineClient;

        public LiveProcessDiagramService(ILiveProcessSingleChildrenRepository<AdhocDiagram> diagramRepository,
                                         ILiveProcessTaskService taskService,
                                         ILiveProcessEngineClient liveProcessEngineClient)
        {
            this.diagramRepository = diagramRepository;
            this.taskService = taskService;
            this.liveProcessEngineClient = liveProcessEngineClient;
        }

        public AdhocDiagram GetProcessDiagram(Guid processId)
        {
            var diagram = diagramRepository.Get(processId);

            // Only elements with a Duration and no DurationInMinutes are converted, so Duration 2
            // becomes DurationInMinutes 120 and Duration is cleared; a null diagram or element
            // list passes through unchanged.
            diagram?.Elements?.ForEach(e =>
            {
                if (e.DurationInMinutes == null && e.Duration != null)
                {
                    e.DurationInMinutes = e.Duration * 60;
                    e.Duration = null;
                }
            });

            return diagram;
        }

        public void CreateOrUpdateDiagram(ICredential credential, AdhocProcessDiagramVO diagramVO)
        {
            // Never null here, because a missing diagram is replaced by a new one whose ParentId
            // is the process id; the Guid casts below depend on that.
            var diagram = GetDiagramForUpdate(diagramVO.ProcessId);
            var savedElements = diagram.Elements;

            var elementsChanged = GetElementsDiff(savedElements, diagramVO.Elements);

            diagram.Elements = diagramVO.Elements;

            diagram.Canvas = diagramVO.Canvas ?? new AdhocCanvasDiagram();


            // The action saves the diagram, removes tasks for elements no longer in the list and
            // updates tasks for the changed elements. On failure, the diagram repository and this
            // process's tasks are purged.
            liveProcessEngineClient.ExecuteChangeSet(action: () =>
            {
                diagramRepository.Save(diagram);
                taskService.RemoveDeletedTasks(credential, (Guid) diagram.ParentId, diagramVO.Elements);
                taskService.UpdateProcessTasks(credential, (Guid) diagram!.ParentId, elementsChanged);
            }, success: null, fail: () =>
            {
                var processId = (Guid) diagram.ParentId;

                diagramRepository.PurgeAll();
                taskService.Purge(processId);
            });
        }

        /// <summary>
        /// Returns the elements that are new, and the elements whose JSON differs from the saved
        /// element with the same Id. A changed element also pulls in its successors and
        /// predecessors. For example, if saved A has Name x and the incoming A has y and successor
        /// B, the result is A, then B. New elements come without their neighbours. An element
        /// already in the result is not added or expanded again.
        /// </summary>
        private List<AdhocDiagramElement> GetElementsDiff(List<AdhocDiagramElement> elementsSaved, List<AdhocDiagramElement> newElements)
        {
            var result = new List<AdhocDiagramElement>();

            foreach (var item in newElements)
            {
                if (result.Any(newElement => newElement.Id.Equals(item.Id)) == false && elementsSaved.Any(element => element.Id.Equals(item.Id)) == false)
                {
                    result.Add(item);
                }
                else if (JsonConvert.SerializeObject(elementsSaved.FirstOrDefault(elemetSaved => elemetSaved.Id.Equals(item.Id))) != JsonConvert.SerializeObject(item)
                        && result.Any(newElement => newElement.Id.Equals(item.Id)) == false)
                {
                    result.Add(item);
                    result = GetRelatedElements(item.Successors, item.Predecessors, newElements, result);
                }
            }

            return result;
        }

        private List<AdhocDiagramElement> GetRelatedElements(List<Guid> successors, List<Guid> predeccessors,
                                                             List<AdhocDiagramElement> newElements, List<AdhocDiagramElement> result)
        {
            foreach (var item in successors)
            {
                AddRelatedElement(newElements, result, item);
            }

            foreach (var item in predeccessors)
            {
                AddRelatedElement(newElements, result, item);
            }

            return result;
        }

        /// <summary>
        /// Adds the element with this Id from the new list, skipping ids that are absent or already
        /// in the result.
        /// </summary>
        private static void AddRelatedElement(List<AdhocDiagramElement> newElements, List<AdhocDiagramElement> result, Guid item)
        {
            var element = newElements.FirstOrDefault(element => element.Id.Equals(item));

            if (element != null && result.Any(element => element.Id == item) == false)
            {
                result.Add(element);
            }
        }

        private AdhocDiagram GetDiagramForUpdate(Guid processId)
        {
            var diagram = GetProcessDiagram(processId);

            if (diagram == null)
            {
                // The fresh diagram is unsaved, gets a new Id and a catalog name built from the
                // process id, and has DeployOnParent false.
                diagram = new AdhocDiagram()
                {
                    Id = Guid.NewGuid(),
                    ParentId = processId,
                    CatalogName = $"Diagram_{processId}",
                    DeployOnParent = false
                };
            }

            return diagram;
        }
    }
}
